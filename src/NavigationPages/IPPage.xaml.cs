/*
 * Lists IP outputs grouped by Link in a data grid, loaded over the app's shared socket, and lets
 * the user open setup for a selected output or remove it. On arrival the page subscribes to socket
 * responses and asks for the group list. The reply is deserialized from XML and grouped and sorted
 * by Link. Two extra entries for Links 1 and 2 each get the first unused Order within their Link.
 * A confirmed removal sends a RemoveSlot request, and its reply, like any reply other than the
 * list itself, triggers a fresh list request.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using TDXGui.DataModel;
using MessageBoxControl;
using System.Windows.Data;
using System.Windows.Media;
using System.Xml.Serialization;
using System.IO;
using System.Linq;

namespace TDXGui.NavigationPages
{
    public partial class IPPage : BaseNavigationPage
    {
        /// <summary>
        /// Resource lookup that supplies the title and message text of the remove confirmation.
        /// </summary>
        private PrineriaResources _triaxresources;

        /// <summary>
        /// Link and Order of the output chosen for removal, held from the remove click until the
        /// confirmation closes; "-1" means nothing is pending.
        /// </summary>
        string _link = "-1";
        string _order = "-1";

        /// <summary>
        /// Constructor
        /// </summary>
        public IPPage()
        {
            InitializeComponent();
            _triaxresources = new PrineriaResources();
        }

        /// <summary>
        /// Subscribes to responses and requests the IP group list
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // The handler is attached before the request goes out, so the reply has a listener
            // when it arrives.
            TDXRequest request = new TDXRequest {CMD = Commands.LoadIPGroupList};
            ((App)Application.Current).CurrentSocket.OnResponseRecieve += new TDXGui.TDXSocket.OnResponseRecieveEventHandler(OnResponseRecieve);
            ((App)Application.Current).CurrentSocket.SendRequest(request); 
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            // A new delegate instance still detaches the handler, because delegates compare equal
            // by target and method; a handler left attached would keep answering replies with new
            // list requests after the page is gone.
            base.OnNavigatedFrom(e);
            ((App)Application.Current).CurrentSocket.OnResponseRecieve -= new TDXGui.TDXSocket.OnResponseRecieveEventHandler(OnResponseRecieve);
        }

        /// <summary>
        /// Dispatches by command: a successful list reply rebuilds the grid, a failed one is
        /// ignored, and every other reply, RemoveSlot included, asks for the list again so the grid
        /// reflects the change.
        /// </summary>
        private void OnResponseRecieve(object sender, TDXResponse response) 
        {
            if (response.CMD == Commands.LoadIPGroupList)
            {
                if (response.Error.Code == ErrorCode.None)
	            {
                    try
                    {
                        StringReader sr = new StringReader(response.Result);

                        XmlSerializer ser1 = new XmlSerializer(typeof(IPOutputList));
                        IPOutputList list = (IPOutputList)ser1.Deserialize(sr);

                        // Groups rows under Link headers; the same view is searched by GroupNamed
                        // below and then bound to the grid.
                        PagedCollectionView collectionView = new PagedCollectionView(list.IPOutputs);
                        collectionView.GroupDescriptions.Add(new PropertyGroupDescription("Link"));
                        collectionView.SortDescriptions.Add(new System.ComponentModel.SortDescription("Link", System.ComponentModel.ListSortDirection.Ascending));

                        // Two extra entries, for Links 1 and 2, are built with fixed Unit and Ipix
                        // values.
                        IPOutput ipoutput1 = new IPOutput();
                        ipoutput1.Unit = "1";
                        ipoutput1.Ipix = "65535";
                        ipoutput1.Link = "1";
                        // Each placeholder takes the free slot of its own Link's group; a Link
                        // with no outputs has no group and starts at slot 1.
                        if (GroupNamed(collectionView, ipoutput1.Link) != null)
                        {
                            ipoutput1.Order = Find_First_Free_Group_Number(GroupNamed(collectionView, ipoutput1.Link)).ToString();
                        }
                        else
                        {
                            ipoutput1.Order = "1";
                        }

                        IPOutput ipoutput2 = new IPOutput();
                        ipoutput2.Unit = "1";
                        ipoutput2.Ipix = "65535";
                        ipoutput2.Link = "2";
                        if (GroupNamed(collectionView, ipoutput2.Link) != null)
                        {
                            ipoutput2.Order = Find_First_Free_Group_Number(GroupNamed(collectionView, ipoutput2.Link)).ToString();
                        }
                        else
                        {
                            ipoutput2.Order = "1";
                        }

                        // They are added only after the groups were searched, so their own Order
                        // values play no part in the free-slot lookup.
                        list.IPOutputs.Add(ipoutput1);
                        list.IPOutputs.Add(ipoutput2);

                        LinkDataGrid.ItemsSource = collectionView;
                    }
                    catch (Exception ex)
                    {
                        // The grid's source is assigned last, so a parse or view failure shows its
                        // message and leaves the previous rows in place.
                        MessageBox.Show(ex.Message);
                    }
	            }
            }
            else if (response.CMD == Commands.RemoveSlot)
            {
                TDXRequest request = new TDXRequest { CMD = Commands.LoadIPGroupList };
                ((App)Application.Current).CurrentSocket.SendRequest(request); 
            }
            else
            {
                TDXRequest request = new TDXRequest { CMD = Commands.LoadIPGroupList };
                ((App)Application.Current).CurrentSocket.SendRequest(request);
            }
        }

        /// <summary>
        /// Returns the smallest positive number not used as an Order in the group, comparing as
        /// strings. For Orders "1", "2" and "4" the loop tries 1 and 2, finds both, and returns 3;
        /// an empty group gives 1.
        /// </summary>
        private int Find_First_Free_Group_Number(CollectionViewGroup group)
        {
            int number = 0;
            bool Found;
            
            do
            {
                Found = false;
                number++;
                foreach (IPOutput output in group.Items)
                {
                    if (output.Order == number.ToString())
                    {
                        Found = true;
                        break;
                    }
                }
            } while (Found);

            return number;
        }

        private void SetupButtonUnit_Click(object sender, RoutedEventArgs e)
        {
            ((App)Application.Current).CurrentOutputType = "IP";
            ((App)Application.Current).CurrentIPOutput = (IPOutput)LinkDataGrid.SelectedItem;
            // The selection reaches the setup page through App state rather than through the URI.
            NavigationService.Navigate(new Uri("IP outputs setup", UriKind.Relative)); 
        }

        private void RemoveButtonUnit_Click(object sender, RoutedEventArgs e)
        {
            // The confirmation only registers a callback, so the selected row's Link and Order are
            // stored below for ConfirmRemoveMsgBox_OnMessageBoxClosed to build the request from.
            PrineriaMessageBox confirmDeleteOutputRemove = new PrineriaMessageBox(_triaxresources.Get("ConfirmRemoveIPGroupTitleMessageBox"),
                                                                                _triaxresources.Get("ConfirmRemoveIPGroupMessageMessageBox"),
                                                                               MessageBoxButtons.YesNo, MessageBoxIcon.Alert);
            confirmDeleteOutputRemove.OnMessageBoxClosed += new PrineriaMessageBox.MessageBoxClosedDelegate(ConfirmRemoveMsgBox_OnMessageBoxClosed);
            confirmDeleteOutputRemove.Show();
            ((App)Application.Current).CurrentIPOutput = (IPOutput)LinkDataGrid.SelectedItem;
            _link = ((App)Application.Current).CurrentIPOutput.Link;
            _order = ((App)Application.Current).CurrentIPOutput.Order;
        }

        private void ConfirmRemoveMsgBox_OnMessageBoxClosed(MessageBoxResult result)
        {
            if (result == MessageBoxResult.Yes)
            {
                TDXRequest request = new TDXRequest();
                request.CMD = Commands.RemoveSlot;
                // The stored Link value is sent under the Unit key and the Order under Slot.
                request.Params.Add(new Param() { Identify = "Unit", Value = _link  });
                request.Params.Add(new Param() { Identify = "HWtype", Value = "IP" });
                request.Params.Add(new Param() { Identify = "Slot", Value = _order });
                ((App)Application.Current).CurrentSocket.SendRequest(request);
            }
            // Both fields are reset on Yes and on No, so a later close cannot reuse an old
            // selection.
            _link = "-1";
            _order = "-1";
        }
		
		/// <summary>
		/// Rows with a null Type lose their last-column cell and get the second background brush;
		/// other rows get the first brush.
		/// </summary>
		private void LinkDataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
		{
			var data = (IPOutput)e.Row.DataContext;
			if (data.Type == null)
			{
				LinkDataGrid.Columns.Last().GetCellContent(e.Row).Visibility = Visibility.Collapsed;
				e.Row.Background = (Brush)Application.Current.Resources["PrineriaDataGridBackGround2SolidColorBrush"];
			}
			else
			{
				// Rows are recycled, so a real row shows the cell that a placeholder hid.
				LinkDataGrid.Columns.Last().GetCellContent(e.Row).Visibility = Visibility.Visible;
				e.Row.Background = (Brush)Application.Current.Resources["PrineriaDataGridBackGround1SolidColorBrush"];
			}
        }
    }
}
