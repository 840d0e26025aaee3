/*
 * Shows a unit's status list, grouped by group, in a child window. The constructor attaches a
 * handler to the App's shared socket and sends a UnitStatus request for the given unit. The
 * handler turns the XML reply into a grouped view for the grid, and OnClosed detaches the handler
 * again.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Xml.Serialization;
using MessageBoxControl;
using TDXGui.DataModel;

namespace TDXGui.Dialogs
{
    public partial class UnitSystemInfoWindow : ChildWindow
    {
        private PrineriaResources _triaxresources = new PrineriaResources();
        public UnitSystemInfoWindow(string unit)
        {
            InitializeComponent();
            this.Title = _triaxresources.Get("UnitSystemInfoWindow_ServiceListTitel");
            ((App)App.Current).CurrentSocket.OnResponseRecieve += new TDXSocket.OnResponseRecieveEventHandler(CurrentSocket_OnResponseRecieve);
            // The handler is attached above, before this request is sent, so it is in place when
            // the reply arrives.
            TDXRequest request = new TDXRequest();
            request.CMD = Commands.UnitStatus;
            request.Params.Add(new Param { Identify = "Unit", Value = unit });
            ((App)Application.Current).CurrentSocket.SendRequest(request);
        }


        private void CurrentSocket_OnResponseRecieve(object sender, TDXResponse response)
        {
            // The socket is shared, so this runs for every response while the window is open; an
            // error on any command, not only UnitStatus, shows a message box.
            if (response.Error.Code != ErrorCode.None)
            {
                PrineriaMessageBox dlg = new PrineriaMessageBox("Error in request", response.Error.ErrorMessage, MessageBoxButtons.Ok, MessageBoxIcon.Error);
                dlg.Show();
                return;
            }
            if (response.CMD == Commands.UnitStatus)
            {
                if (response.Error.Code == ErrorCode.None)
                {
                    try
                    {
                        // Result holds the UnitStatusList as XML; a parse failure is caught below
                        // and shown as a message instead of propagating.
                        StringReader textReader = new StringReader(response.Result);
                        XmlSerializer myDeserializer = new XmlSerializer(typeof(UnitStatusList));
                        DataModel.UnitStatusList UnitStatusListResult = (DataModel.UnitStatusList)myDeserializer.Deserialize(textReader);

                        // Grouping on the Group property makes the grid show the rows under group
                        // headers.
                        PagedCollectionView view = new PagedCollectionView(UnitStatusListResult.StatusList);
                        view.GroupDescriptions.Add(new PropertyGroupDescription("Group"));
                        // Set the output in the DataGrid
                        UnitStatusDatagrid.ItemsSource = view;
                    }
                    catch (Exception ex)
                    {

                        PrineriaMessageBox dlg = new PrineriaMessageBox("Error in message", ex.Message, MessageBoxButtons.Ok, MessageBoxIcon.Error);
                        dlg.Show();
                    }
                }
            }
        }


        protected override void OnClosed(EventArgs e)
        {
            // Removing a new delegate for the same method and instance detaches the handler added
            // in the constructor, since delegates compare by target and method; without it the
            // closed window would keep reacting to socket responses.
            base.OnClosed(e);
            ((App)App.Current).CurrentSocket.OnResponseRecieve -= new TDXSocket.OnResponseRecieveEventHandler(CurrentSocket_OnResponseRecieve);
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
