/*
 * Lists the CA modules reported over the app's current socket in a data grid and lets the user
 * open setup, view a log or remove a module. Arriving on the page subscribes to socket responses,
 * requests the module list and starts a timer that repeats the request; leaving unsubscribes and
 * disposes the timer. Replies are dispatched by command: list replies are deserialized from XML
 * into the grid, and a RemoveSlot reply triggers an immediate list reload. Removal is two-step:
 * the row's button records the unit and slot, and the confirmation callback sends them.
 */
namespace TDXGui.NavigationPages
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Documents;
    using System.Windows.Ink;
    using System.Windows.Media.Animation;
    using System.Windows.Navigation;
    using System.Xml.Serialization;

    using TDXGui;
    using TDXGui.DataModel;
    using TDXGui.Dialogs;

    using MessageBoxControl;

    public partial class CAModulesPage : BaseNavigationPage
    {
        #region MemberVariables

        private PrineriaResources _triaxresources = new PrineriaResources();
        /// <summary>
        /// Hold the unit and slot of the module awaiting removal between the remove click and the
        /// dialog closing; "-1" marks that nothing is pending.
        /// </summary>
        private string _unit = "-1";
        private string _slot = "-1";
        /// <summary>
        /// Recreated on each arrival at the page and disposed on leaving.
        /// </summary>
        private System.Threading.Timer CheckStatusTimer;
        #endregion


        #region Constructor

        public CAModulesPage()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Navigation overrides

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {

            TDXRequest request = new TDXRequest();
            request.CMD = Commands.LoadCAModulesList;
            ((App)App.Current).CurrentSocket.OnResponseRecieve +=  new TDXSocket.OnResponseRecieveEventHandler(OnResponseRecieve);
            ((App)App.Current).CurrentSocket.SendRequest(request);
            // The timer's first tick comes 500 ms later, so a second list request follows this one
            // shortly.
            StartRequestStatusTimer();
        }

        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            ((App)App.Current).CurrentSocket.OnResponseRecieve -= new TDXSocket.OnResponseRecieveEventHandler(OnResponseRecieve);
            StopRequestStatusTimer();
        }

        #endregion

        #region Event handling

        private void StartRequestStatusTimer()
        {
           // A timer built with only a callback does not fire until Change sets its due time and
           // period.
           CheckStatusTimer = new System.Threading.Timer(
                new TimerCallback(RequestStatus));
            // Start timer with start delay of 500ms, and then 
            // execute every 6000 ms.
           CheckStatusTimer.Change(500, 6000);
        }

        private void StopRequestStatusTimer()
        {
            if (CheckStatusTimer != null) CheckStatusTimer.Dispose();
        }

        /// <summary>
        /// Runs on a thread-pool thread for every tick; it only sends, and the reply arrives
        /// through OnResponseRecieve.
        /// </summary>
        private void RequestStatus(Object state)
        {
            TDXRequest request = new TDXRequest();
            request.CMD = Commands.LoadCAModulesList;
            ((App)App.Current).CurrentSocket.SendRequest(request, false);
        }

        #endregion

        #region Events handling

        void OnResponseRecieve(object sender, TDXResponse response)
        {

            // Any nonzero error code shows a dialog and stops, so a failed list reply leaves the
            // grid showing its previous contents.
            if (response.Error.Code !=0)
            {
                var errorMessage = "Error in command " + response.CMD.ToString() + "\r\r" + response.Error.ErrorMessage;
                PrineriaMessageBox dialog = new PrineriaMessageBox(_triaxresources.Get("ErrorDialog_Title"), errorMessage, MessageBoxButtons.OK, MessageBoxIcon.Error);
                dialog.Show();
                return;
            }

            if (response.CMD == Commands.LoadCAModulesList)
            {

                // The result text is the XML form of a CAModulesList; XmlSerializer throws
                // InvalidOperationException if it does not match.
                StringReader reader = new StringReader(response.Result);
                XmlSerializer serializer = new XmlSerializer(typeof(CAModulesList));
                CAModulesList cammodules = (CAModulesList)serializer.Deserialize(reader);
                PagedCollectionView view = new PagedCollectionView(cammodules.CAModules);
                // Grouping by Unit is added only when the app's Variant resource reads exactly
                // "TDX"; otherwise rows stay flat.
                if (((App)App.Current).Resources["Variant"].ToString() == "TDX") view.GroupDescriptions.Add(new PropertyGroupDescription("Unit"));
                // Every refresh replaces the whole view, so the grid rebinds to a fresh collection
                // each time.
                UnitCAModulesDataGrid.ItemsSource = view;
            }
            else if (response.CMD == Commands.RemoveSlot)
            {
                // Reloads right after a successful removal instead of waiting up to six seconds
                // for the next timer tick.
                TDXRequest request = new TDXRequest();
                request.CMD = Commands.LoadCAModulesList;
                ((App)App.Current).CurrentSocket.SendRequest(request, false);
            }
        }

        private void SetupButtonUnit_Click(object sender, RoutedEventArgs e)
        {
            // First copy the CAM module of the clicked row to the Current in App; a click on a
            // row's button need not select that row.
            ((App)App.Current).CurrentCAModule = (CAModule)((Button)sender).DataContext;
            // Then navigte to the CA-Modules config
            this.NavigationService.Navigate(new Uri("CA-Modules setup", UriKind.Relative));
        }

        private void LogButtonUnit_Click(object sender, RoutedEventArgs e)
        {
            // First show log
            StatusLogWindow dialog = new StatusLogWindow((CAModule)((Button)sender).DataContext);
            // The log window receives the module bound to the clicked row's button.
            dialog.Show();
        }

        private void RemoveButtonUnit_Click(object sender, RoutedEventArgs e)
        {
            // Check if the user is sure of wanting to remove the CA module
            List<string> strings = new List<string>();
            strings.Add(_triaxresources.Get("Neutral_Yes"));
            strings.Add(_triaxresources.Get("Neutral_No"));
            PrineriaMessageBox confirmRemove = new PrineriaMessageBox(_triaxresources.Get("ConfirmRemoveCAMTitleMessageBox"), _triaxresources.Get("ConfirmRemoveCAMMessageMessageBox"), MessageBoxButtons.YesNo, strings, MessageBoxIcon.Question);
            confirmRemove.OnMessageBoxClosed += new PrineriaMessageBox.MessageBoxClosedDelegate(ConfirmRemoveMsgBox_OnMessageBoxClosed);
            confirmRemove.Show();
            ((App)App.Current).CurrentCAModule = (CAModule)((Button)sender).DataContext;
            // Captured from the clicked row so the closed handler removes that module, whatever
            // row the grid has selected.
            _unit = ((App)App.Current).CurrentCAModule.Unit;
            _slot = ((App)App.Current).CurrentCAModule.Slot;
        }

        void ConfirmRemoveMsgBox_OnMessageBoxClosed(MessageBoxResult result)
        {
            if (result == MessageBoxResult.Yes)
            {
                // Then send the remove request
                ((App)App.Current).CurrentCAModule = (CAModule)UnitCAModulesDataGrid.SelectedItem;
                TDXRequest tdxRequest = new TDXRequest();
                tdxRequest.CMD = Commands.RemoveSlot;

                // Values come from the fields set in RemoveButtonUnit_Click, not from the
                // CurrentCAModule assigned just above.
                tdxRequest.Params.Add(new Param { Identify = "Unit", Value = _unit });
                tdxRequest.Params.Add(new Param { Identify = "HWtype", Value = "CAM" });
                tdxRequest.Params.Add(new Param { Identify = "Slot", Value = _slot });
                ((App)App.Current).CurrentSocket.SendRequest(tdxRequest);
            }
            // Reset whatever the answer, so no later dialog close can act on a stale unit and
            // slot.
            _unit = "-1";
            _slot = "-1";
        }

        #endregion
    }
}
