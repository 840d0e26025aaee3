/*
 * Shows the system's backend slots and IP outputs in two tabbed grids and keeps both current over
 * the app's shared socket. Navigating to the page subscribes OnResponseRecieve, sends a backend
 * list request and starts a 5-second timer that repeats it. Navigating away disposes the timer and
 * unsubscribes. A successful backend list reply refills the unit grid and then asks for the IP
 * group list, whose reply refills the link grid with six placeholder rows added, so one refresh is
 * a chain of two requests. The selected tab sets App.CurrentOutputType, which the remove path and
 * the next visit to the page read; a confirmed remove sends RemoveSlot, and its reply triggers a
 * reload.
 */
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Xml.Serialization;
using System.Windows.Navigation;
using TDXGui.TDXControls;
using TDXGui.DataModel;
using System.Threading;
using System.Windows.Data;
using System.ComponentModel;
using MessageBoxControl;
using System.Windows.Media;
using System.Collections.Generic;
using System;
using TDXGui.Dialogs;
using System.Windows.Browser;

namespace TDXGui.NavigationPages
{
    /// <summary>
    /// Backend content page
    /// </summary>
    public partial class BackendsPage : BaseNavigationPage
    {
        #region Private data

        /// <summary>
        /// Source of the localized strings, looked up by key, for message box titles, texts and
        /// button labels.
        /// </summary>
        private PrineriaResources _triaxresources = new PrineriaResources();
        /// <summary>
        /// Created on each navigation to the page and disposed on leaving it; being a
        /// System.Threading.Timer, its callback runs on a thread-pool thread, not the UI thread.
        /// </summary>
        private Timer CheckUpdatesTimer;
        /// <summary>
        /// Identifiers of the row chosen for removal. RemoveButtonUnit_Click copies them in and the
        /// confirm handler reads them, then resets them to these initial values whatever the answer
        /// was.
        /// </summary>
        private string _unit = "-1";
        private string _slot = "-1";
        private string _link = "-1";
        /// <summary>
        /// "65535" is the same Ipix value that LinkDataGrid_LoadingRow treats as a row without an
        /// output.
        /// </summary>
        private string _ipix = "65535";

        #endregion


        #region Public methods

        public BackendsPage()
        {
            InitializeComponent();

            // Setup GUI differences
            if (((App)App.Current).Resources["Variant"].ToString() == "TDH")
            {
                // In the TDH variant only the backend tab stays reachable, so the IP output tab is
                // hidden and the backend tab gets a variant-specific style.
                this.TabItemIPOUT.Visibility = Visibility.Collapsed;

                TabItemBE.Style = App.Current.Resources["PrineriaTabItemStyleTDH"] as Style;
            }
        }

        #endregion


        #region Private methods

        /// <summary>
        /// Starts the automatic updates timer 
        /// </summary>
        private void StartUpdatesTimer()
        {
            // Instantiate the timer (setting up the callback to be called later) 
            CheckUpdatesTimer = new Timer(RequestUpdates);
            // Then start the timer after 5 sec with a timer tick of 5 sec
            CheckUpdatesTimer.Change(5000, 5000);
        }

        /// <summary>
        /// Eventhandler for the timer event, only starts the request routine, doesn't process the reply, back
        /// used for non-blocking socket actions
        /// </summary>
        /// <param name="state">The state.</param>
        private void RequestUpdates(object state)
        {
            // If an update proccess is not already running on the socket send a nev request
            if (!((App)App.Current).CurrentSocket.IsUpdateting)
            {
                // Build the request and send to the server
                TDXRequest request = new TDXRequest();
                // The IsUpdateting check keeps timer ticks from stacking requests while the socket
                // is busy. The reply is handled by OnResponseRecieve, which also chains the IP
                // group list request.
                request.CMD = DataModel.Commands.LoadBackendList;
                ((App)App.Current).CurrentSocket.SendRequest(request);
            }
        }

        /// <summary>
        /// Handles the Click event of the SetupButton controls
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void SetupButtonUnit_Click(object sender, RoutedEventArgs e)
        {
            // One button serves both tabs; the tab selected at click time decides which grid's
            // selection is used and which setup page opens.
            if (TabItemBE.IsSelected)
            {
                ((App)App.Current).CurrentBackEndSlot = (BackEndSlot)UnitDataGrid.SelectedItem;
                // Backend rows whose installed hardware is an IP output module open the IP setup
                // page instead of the generic backend setup page.
                if (((App)App.Current).CurrentBackEndSlot.HWInstall == "IPOUT-MODULE")
                    NavigationService.Navigate(new Uri("IP setup", UriKind.Relative));
                else
                NavigationService.Navigate(new Uri("Backends setup", UriKind.Relative));
            }
            else
            {
                // Editing IP outputs is blocked with a warning until App.IsNetworkSwitched is
                // true. The return leaves CurrentIPOutput and the current page unchanged.
                if (((App)App.Current).IsNetworkSwitched == false)
                {
                    PrineriaMessageBox msg = new PrineriaMessageBox(_triaxresources.Get("NetworkSwitchDialog_Title"), _triaxresources.Get("NetworkSwitchDialog_Message"), MessageBoxControl.MessageBoxButtons.Ok, MessageBoxIcon.Warning);
                    msg.Show();
                    return;
                }

                ((App)App.Current).CurrentIPOutput = (IPOutput)LinkDataGrid.SelectedItem;
                // The selected output is stored in App.CurrentIPOutput before navigating, and the
                // target page is reached only through that shared state.
                NavigationService.Navigate(new Uri("IP outputs setup", UriKind.Relative));
            }
        }

        /// <summary>
        /// Handles the remove button click
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void RemoveButtonUnit_Click(object sender, RoutedEventArgs e)
        {
            // Custom labels for the two buttons of the OkCancel box, taken from the localized Yes
            // and No strings.
            List<string> buttons = new List<string>();
            buttons.Add(_triaxresources.Get("Neutral_Yes"));
            buttons.Add(_triaxresources.Get("Neutral_No"));
            PrineriaMessageBox msg = null;
            // CurrentOutputType, set when a tab is selected, picks the IP stream wording or the
            // backend wording.
            if (((App)App.Current).CurrentOutputType == "IP")
                msg = new PrineriaMessageBox(_triaxresources.Get("ConfirmRemoveIPStreamTitleMessageBox"), _triaxresources.Get("ConfirmRemoveIPStreamMessageMessageBox"), MessageBoxControl.MessageBoxButtons.OkCancel, buttons, MessageBoxIcon.Question);
            else
                msg = new PrineriaMessageBox(_triaxresources.Get("ConfirmRemoveBackendTitleMessageBox"), _triaxresources.Get("ConfirmRemoveBackendMessageMessageBox"), MessageBoxControl.MessageBoxButtons.OkCancel, buttons, MessageBoxIcon.Question);
            // The user's answer reaches ConfirmRemoveMsgBox_OnMessageBoxClosed, which is where the
            // removal request is actually sent.
            msg.OnMessageBoxClosed += new PrineriaMessageBox.MessageBoxClosedDelegate(ConfirmRemoveMsgBox_OnMessageBoxClosed);
            msg.Show();

            // The selected row's identifiers are copied into the page fields so that the confirm
            // handler builds its request from the row that was selected when the button was
            // pressed.
            if (((App)App.Current).CurrentOutputType == "IP")
            {
                ((App)App.Current).CurrentIPOutput = (IPOutput)LinkDataGrid.SelectedItem;
                _unit = ((App)App.Current).CurrentIPOutput.Unit;
                _link = ((App)App.Current).CurrentIPOutput.Link;
                _ipix = ((App)App.Current).CurrentIPOutput.Ipix;
            }
            else
            {
                ((App)App.Current).CurrentBackEndSlot = (BackEndSlot)UnitDataGrid.SelectedItem;
                // For a backend only Unit and Slot are copied; _link and _ipix keep their reset
                // values. The IP branch likewise leaves _slot at "-1".
                _unit = ((App)App.Current).CurrentBackEndSlot.Unit;
                _slot = ((App)App.Current).CurrentBackEndSlot.Slot;
            }           
        }

        /// <summary>
        /// Called when [confirm remove message box_ on message box closed].
        /// </summary>
        /// <param name="result">The result.</param>
        private void ConfirmRemoveMsgBox_OnMessageBoxClosed(MessageBoxResult result)
        {
            // Any result other than Yes sends nothing, but the fields are still reset below.
            if (result == MessageBoxResult.Yes)
            {
                ((App)App.Current).CurrentBackEndSlot = (BackEndSlot)UnitDataGrid.SelectedItem;

                // RemoveSlot covers both kinds of row; the HWtype value "IP-OUT" or "BE" and the
                // matching identifier params tell them apart. Example: a backend in unit 2, slot 4
                // gives Unit=2, HWtype=BE, Slot=4.
                TDXRequest request = new TDXRequest();
                request.CMD = DataModel.Commands.RemoveSlot;
                if (((App)App.Current).CurrentOutputType == "IP")
                {
                    request.Params.Add(new Param() { Identify = "Unit", Value = this._unit });
                    request.Params.Add(new Param() { Identify = "HWtype", Value = "IP-OUT" });
                    request.Params.Add(new Param() { Identify = "Link", Value = this._link });
                    request.Params.Add(new Param() { Identify = "Ipix", Value = this._ipix });
                }
                else
                {
                    request.Params.Add(new Param() { Identify = "Unit", Value = this._unit });
                    request.Params.Add(new Param() { Identify = "HWtype", Value = "BE" });
                    request.Params.Add(new Param() { Identify = "Slot", Value = this._slot });
                }
                ((App)App.Current).CurrentSocket.SendRequest(request);
            }
            // Resetting after every answer returns the fields to their initial values, so a later
            // removal starts from the defaults rather than from a previous row.
            _unit = "-1";
            _slot = "-1";
            _link = "-1";
            _ipix = "65535";

        }

        /// <summary>
        /// Handles log reading
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void LogButtonUnit_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Open log window
            StatusLogWindow log = new StatusLogWindow((BackEndSlot)UnitDataGrid.SelectedItem);
            // The log window receives the row currently selected in the unit grid.
            log.Show();
        }

        /// <summary>
        /// Highlights rows with an output and shows their log button
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.DataGridRowEventArgs"/> instance containing the event data.</param>
        private void UnitDataGrid_LoadingRow(object sender, System.Windows.Controls.DataGridRowEventArgs e)
        {
            // Rows are styled per bound BackEndSlot, and every branch assigns each property it
            // touches. Columns 5 and 6 are addressed by index and their cell content is cast to
            // Button, so the XAML column order must match.
            BackEndSlot source = (BackEndSlot)e.Row.DataContext;
            // Output "1" marks a slot with an output: it gets the second background brush and its
            // column 6 button shown. Below, an IPOUT-MODULE row in slot "4" has both buttons
            // disabled, while slots "3" and "6" keep them enabled.
            if (source.Output == "1")
            {
                e.Row.Background = (SolidColorBrush)App.Current.Resources["PrineriaDataGridBackGround2SolidColorBrush"];
                UnitDataGrid.Columns[6].GetCellContent(e.Row).Visibility = Visibility.Visible;
            }
            else
            {
                e.Row.Background = (SolidColorBrush)App.Current.Resources["PrineriaDataGridBackGround1SolidColorBrush"];
                UnitDataGrid.Columns[6].GetCellContent(e.Row).Visibility = Visibility.Collapsed;
            }
            // If ipoutput the un-removable slots, disable important buttuns; a recycled row
            // showing another slot gets them back.
            if (source.HWInstall == "IPOUT-MODULE" &&
                (source.Slot != "3" && source.Slot != "6"))
            {
                ((Button)this.UnitDataGrid.Columns[5].GetCellContent(e.Row)).IsEnabled = false;
                ((Button)this.UnitDataGrid.Columns[6].GetCellContent(e.Row)).IsEnabled = false;
            }
            else
            {
                ((Button)this.UnitDataGrid.Columns[5].GetCellContent(e.Row)).IsEnabled = true;
                ((Button)this.UnitDataGrid.Columns[6].GetCellContent(e.Row)).IsEnabled = true;
            }
        }

        /// <summary>
        /// Runs when the tab selection changes; records the output type in App state and gives the
        /// selected tab header the wider share.
        /// </summary>
        private void BETabItem_updated(object sender, SelectionChangedEventArgs e)
        {
            // The null check and the positive width skip selection changes that arrive before the
            // tab controller exists or before the layout root has a width. At a zero width the
            // sums below would give -4.
            if (BETabController != null && LayoutRoot.ActualWidth > 0.0)
            {
                if (TabItemBE.IsSelected)
                {
                    ((App)App.Current).CurrentOutputType = "BE";

                    // The selected tab gets 53% and the other 47%, each minus 4: with a 1000-pixel
                    // root that is 526 and 466.
                    TabItemBE.Width = (LayoutRoot.ActualWidth * 0.53) - 4.0;
                    TabItemIPOUT.Width = (LayoutRoot.ActualWidth * 0.47) - 4.0;
                }
                else if (TabItemIPOUT.IsSelected)
                {
                    ((App)App.Current).CurrentOutputType = "IP";

                    TabItemBE.Width = (LayoutRoot.ActualWidth * 0.47) - 4.0;
                    TabItemIPOUT.Width = (LayoutRoot.ActualWidth * 0.53) - 4.0;
                }
            }
        }

        /// <summary>
        /// Link rows are styled the same way, keyed on Ipix; the placeholder rows added in
        /// OnResponseRecieve also carry "65535", so they get the first background and have column 4
        /// hidden.
        /// </summary>
        private void LinkDataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            IPOutput source = (IPOutput)e.Row.DataContext;
            if (source.Ipix != "65535")
            {
                e.Row.Background = (SolidColorBrush)App.Current.Resources["PrineriaDataGridBackGround2SolidColorBrush"];
                LinkDataGrid.Columns[4].GetCellContent(e.Row).Visibility = Visibility.Visible;
            }
            else
            {
                e.Row.Background = (SolidColorBrush)App.Current.Resources["PrineriaDataGridBackGround1SolidColorBrush"];
                LinkDataGrid.Columns[4].GetCellContent(e.Row).Visibility = Visibility.Collapsed;
            }
        }

        #endregion


        #region Overrides

        /// <summary>
        /// Called when [navigated to].
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.Navigation.NavigationEventArgs"/> instance containing the event data.</param>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // Restores the tab from CurrentOutputType; any value other than "IP" selects the
            // backend tab.
            if (((App)App.Current).CurrentOutputType == "IP")
            {
                TabItemBE.IsSelected = false;
                TabItemIPOUT.IsSelected = true;
            }
            else
            {
                TabItemBE.IsSelected = true;
                TabItemIPOUT.IsSelected = false;
            }
            // Build the request and send to the server
            TDXRequest request = new TDXRequest();
            // The handler is subscribed before the request is sent, so the reply to this first
            // load is not missed. The timer then repeats the load from 5 seconds after this point.
            request.CMD = DataModel.Commands.LoadBackendList;

            ((App)App.Current).CurrentSocket.OnResponseRecieve += new TDXSocket.OnResponseRecieveEventHandler(OnResponseRecieve);
            ((App)App.Current).CurrentSocket.SendRequest(request);

            // Send a request for a remote backend list every 5 sec.
            StartUpdatesTimer();
        }

        /// <summary>
        /// Called when [navigated from].
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.Navigation.NavigationEventArgs"/> instance containing the event data.</param>
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);

            // The null check covers leaving without a timer having been created. Unsubscribing
            // with a fresh delegate works because delegate removal matches on target and method.
            if (CheckUpdatesTimer != null)
                CheckUpdatesTimer.Dispose();  // Disable the timer

            ((App)App.Current).CurrentSocket.OnResponseRecieve -= new TDXSocket.OnResponseRecieveEventHandler(OnResponseRecieve);
        }

        /// <summary>
        /// Called when [response recieve].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="response">The response.</param>
        private void OnResponseRecieve(object sender, TDXResponse response)
        {
            // Replies are routed by CMD: three commands have branches, and any other command
            // triggers a backend list reload.
            if (response.CMD == DataModel.Commands.LoadBackendList)
            {
                // Only error code 0 is parsed; on any other code the grid keeps its old rows and
                // no IP group list is requested.
                if (response.Error.Code == 0)
                {
                    try
                    {
                        double offset = 0;
                        StringReader xml = new StringReader(response.Result);
                        XmlSerializer serializer = new XmlSerializer(typeof(BackendsList));
                        // The XML result is deserialized into BackendsList, and the grid shows its
                        // SlotsRemovedEmpty collection, grouped by Unit only in the TDX variant.
                        BackendsList backendsList = (BackendsList)serializer.Deserialize(xml);
                        PagedCollectionView view = new PagedCollectionView(backendsList.SlotsRemovedEmpty);
                        if (((App)App.Current).Resources["Variant"].ToString() == "TDX")
                            view.GroupDescriptions.Add(new PropertyGroupDescription("Unit"));

                        // The scroll offset is saved before ItemsSource is replaced and reapplied
                        // after UpdateLayout, so the periodic refresh does not jump the grid back
                        // to the top.
                        offset = this.UnitDataGrid.getScrollPosition();
                        UnitDataGrid.ItemsSource = view;
                        UnitDataGrid.UpdateLayout();
                        this.UnitDataGrid.setScrollPosition(offset);

                        // Build the request and send to the server
                        TDXRequest request = new TDXRequest();
                        // Each successful backend list reply chains an IP group list request, so
                        // one timer tick refreshes both grids.
                        request.CMD = DataModel.Commands.LoadIPGroupList;
                        ((App)App.Current).CurrentSocket.SendRequest(request);
                    }
                    catch (Exception e)
                    {
                        // Any parsing or binding failure is shown as its message text, and the
                        // chained IP request is then skipped.
                        MessageBox.Show(e.Message);
                    }
                }
            }
            else if (response.CMD == DataModel.Commands.RemoveSlot)
            {
                // Build the request and send to the server
                TDXRequest request = new TDXRequest();
                // After a removal reply the backend list is reloaded, whatever the reply's error
                // code.
                request.CMD = DataModel.Commands.LoadBackendList;
                ((App)App.Current).CurrentSocket.SendRequest(request);
            }
            else if (response.CMD == DataModel.Commands.LoadIPGroupList)
            {
                // Non-zero error codes leave the link grid with its previous rows.
                if (response.Error.Code == 0)
                {
                    try
                    {
                        double offset = 0;
                        StringReader xml = new StringReader(response.Result);
                        XmlSerializer serializer = new XmlSerializer(typeof(IPOutputList));
                        IPOutputList outputList = (IPOutputList)serializer.Deserialize(xml);

                        // Rows are grouped by Location and sorted by Location, then Dummy, then
                        // IP.
                        PagedCollectionView view = new PagedCollectionView(outputList.IPOutputs);
                        view.GroupDescriptions.Add(new PropertyGroupDescription("Location"));
                        view.SortDescriptions.Add(new SortDescription("Location", ListSortDirection.Ascending));
                        view.SortDescriptions.Add(new SortDescription("Dummy", ListSortDirection.Ascending));
                        view.SortDescriptions.Add(new SortDescription("IP", ListSortDirection.Ascending));

                        // Create dummy groups
                        IPOutput obj0_0 = new IPOutput();
                        // Six placeholder rows are built, one for each Unit 1 to 3 and Link 1 to
                        // 2, with Ipix "65535", a blank IP and Dummy set. Their Location is not
                        // assigned here; it comes from IPOutput itself.
                        obj0_0.Unit = "1";
                        obj0_0.Ipix = "65535";
                        obj0_0.Link = "1";
                        obj0_0.IP = " ";
                        obj0_0.Dummy = "Dummy";
                        // If the view already has a group for this placeholder's Location, Order
                        // becomes the lowest number still free in that group; otherwise it is "1".
                        if (GroupNamed(view, obj0_0.Location) != null)
                            obj0_0.Order = Find_First_Free_Group_Number(GroupNamed(view, obj0_0.Location)).ToString();
                        else
                            obj0_0.Order = "1";

                        IPOutput obj0_1 = new IPOutput();
                        obj0_1.Unit = "1";
                        obj0_1.Ipix = "65535";
                        obj0_1.Link = "2";
                        obj0_1.IP = " ";
                        obj0_1.Dummy = "Dummy";
                        if (GroupNamed(view, obj0_1.Location) != null)
                            obj0_1.Order = Find_First_Free_Group_Number(GroupNamed(view, obj0_1.Location)).ToString();
                        else
                            obj0_1.Order = "1";

                        // All six placeholders are numbered before any is added, so each Order is
                        // computed against the server's rows only, and two placeholders in the
                        // same group receive the same Order.
                        IPOutput obj1_0 = new IPOutput();
                        obj1_0.Unit = "2";
                        obj1_0.Ipix = "65535";
                        obj1_0.Link = "1";
                        obj1_0.IP = " ";
                        obj1_0.Dummy = "Dummy";
                        if (GroupNamed(view, obj1_0.Location) != null)                        
                            obj1_0.Order = Find_First_Free_Group_Number(GroupNamed(view, obj1_0.Location)).ToString();                        
                        else
                            obj1_0.Order = "1";
                        
                        IPOutput obj1_1 = new IPOutput();
                        obj1_1.Unit = "2";
                        obj1_1.Ipix = "65535";
                        obj1_1.Link = "2";
                        obj1_1.IP = " ";
                        obj1_1.Dummy = "Dummy";
                        if (GroupNamed(view, obj1_1.Location) != null)                       
                            obj1_1.Order = Find_First_Free_Group_Number(GroupNamed(view, obj1_1.Location)).ToString();                        
                        else
                            obj1_1.Order = "1";
                        
                        IPOutput obj2_0 = new IPOutput();
                        obj2_0.Unit = "3";
                        obj2_0.Ipix = "65535";
                        obj2_0.Link = "1";
                        obj2_0.IP = " ";
                        obj2_0.Dummy = "Dummy";
                        if (GroupNamed(view, obj2_0.Location) != null)                        
                            obj2_0.Order = Find_First_Free_Group_Number(GroupNamed(view, obj2_0.Location)).ToString();                        
                        else
                            obj2_0.Order = "1";
                        
                        IPOutput obj2_1 = new IPOutput();
                        obj2_1.Unit = "3";
                        obj2_1.Ipix = "65535";
                        obj2_1.Link = "2";
                        obj2_1.IP = " ";
                        obj2_1.Dummy = "Dummy";
                        if (GroupNamed(view, obj2_1.Location) != null)                        
                            obj2_1.Order = Find_First_Free_Group_Number(GroupNamed(view, obj2_1.Location)).ToString();                        
                        else
                            obj2_1.Order = "1";

                        // The placeholders are appended to the list that the view was built over,
                        // after the view was created.
                        outputList.IPOutputs.Add(obj0_0);
                        outputList.IPOutputs.Add(obj0_1);
                        outputList.IPOutputs.Add(obj1_0);
                        outputList.IPOutputs.Add(obj1_1);
                        outputList.IPOutputs.Add(obj2_0);
                        outputList.IPOutputs.Add(obj2_1);

                        // Same scroll preservation as for the unit grid.
                        offset = this.LinkDataGrid.getScrollPosition();
                        LinkDataGrid.ItemsSource = view;
                        LinkDataGrid.UpdateLayout();
                        this.LinkDataGrid.setScrollPosition(offset);
                    }
                    catch (Exception e)
                    {
                        // Any failure is shown as its message text, and the link grid keeps its
                        // previous source.
                        MessageBox.Show(e.Message);
                    }
                }
            }
            else
            {
                // Build the request and send to the server
                TDXRequest request = new TDXRequest();
                // Replies to any other command are answered with a backend list reload.
                request.CMD = DataModel.Commands.LoadBackendList;
                ((App)App.Current).CurrentSocket.SendRequest(request);
            }
        }

        /// <summary>
        /// Returns the lowest positive integer that no item's Order string equals, rescanning the
        /// whole group for each candidate. Example: Orders "1", "2", "4" give 1 taken, 2 taken,
        /// then 3. An empty group gives 1.
        /// </summary>
        private int Find_First_Free_Group_Number(CollectionViewGroup group)
        {
            int number = 0;
            bool found = false;
            do
            {
                found = false;
                number++;
                
                // Each of the group's items is cast to IPOutput, so a group holding any other item
                // type would throw here.
                foreach (IPOutput ipoutput in group.Items)
                {
                    
                    // The comparison is by string, so an Order of "01" does not count as 1.
                    if (ipoutput.Order == number.ToString())
                    {
                        found = true;
                        break;
                    }
                }
            } while (found);

           return number;
        }

        #endregion
    }
}
