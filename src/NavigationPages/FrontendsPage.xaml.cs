/*
 * Shows front-end slots and IP inputs in two grids, filled from XML replies that arrive on the
 * app's shared socket. On navigation the page subscribes to socket replies, requests the front-end
 * list and starts a five-second poll. Each successful front-end reply rebinds the slot grid and
 * then asks for the IP input list, whose reply rebinds the IP grid with six placeholder rows
 * added. Removal runs from the remove button, through a confirmation dialog, to a RemoveSlot
 * request whose reply triggers a reload. The App object shares CurrentInputType,
 * CurrentFrontEndSlot and CurrentIPInput across pages; the tab handler and the button handlers set
 * them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using System.Xml.Serialization;
using TDXGui.DataModel;
using TDXGui;
using System.Threading;
using MessageBoxControl;
using System.Windows.Data;
using System.ComponentModel;

namespace TDXGui.NavigationPages
{
    public partial class FrontendsPage : BaseNavigationPage
    {
        /// <summary>
        /// Created in StartUpdatesTimer and disposed in OnNavigatedFrom; its callback is
        /// RequestUpdates.
        /// </summary>
        private System.Threading.Timer CheckUpdatesTimer;
        /// <summary>
        /// Looks up the dialog titles, messages and button captions by key.
        /// </summary>
        private PrineriaResources _triaxresources = new PrineriaResources();

        /// <summary>
        /// These four fields hold the target of a pending removal between RemoveButtonUnit_Click
        /// and ConfirmRemoveMsgBox_OnMessageBoxClosed. The close handler writes these starting
        /// values back whatever the dialog result.
        /// </summary>
        private string _unit = "-1";
        private string _slot = "-1";
        private string _link = "-1";
        private string _ipix = "65535";


        public FrontendsPage()
        {
            InitializeComponent();

            //IP-in not enabled in TDH
            if (Application.Current.Resources["Variant"].ToString() == "TDH")
            {
                this.TabItemIP.Visibility = System.Windows.Visibility.Collapsed;
                // With the IP tab hidden, the front-end tab takes the style set aside for this
                // variant.
                this.TabItemFE.Style = Application.Current.Resources["PrineriaTabItemStyleTDH"] as Style;
            }
        }

       

        /// <summary>
        /// Selects the tab that matches the input type stored on the App, so the page reopens on
        /// the tab last chosen. The reply handler is attached before the first list request is
        /// sent, so that request's reply is handled by this page.
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            if (((App)App.Current).CurrentInputType == "IP")
            {
                this.TabItemFE.IsSelected = false;
                this.TabItemIP.IsSelected = true;
            }
            else
            {
                this.TabItemFE.IsSelected = true;
                this.TabItemIP.IsSelected = false;
            }

            TDXRequest dataRequest = new TDXRequest();
            dataRequest.CMD = Commands.LoadFrontendsList;

            ((App)App.Current).CurrentSocket.OnResponseRecieve += new TDXSocket.OnResponseRecieveEventHandler(OnResponseRecieve);
            ((App)App.Current).CurrentSocket.SendRequest(dataRequest);

            // The poll starts after the first request, and the response chain below refreshes both
            // grids on each tick.
            StartUpdatesTimer();
        }

        /// <summary>
        /// Removing a newly built delegate still detaches the handler added in OnNavigatedTo,
        /// because delegates compare equal when their target and method match.
        /// </summary>
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);

            if (CheckUpdatesTimer != null)
            {
                CheckUpdatesTimer.Dispose();
            }

            ((App)App.Current).CurrentSocket.OnResponseRecieve -= new TDXSocket.OnResponseRecieveEventHandler(OnResponseRecieve);
        }

        /// <summary>
        /// Handles every socket reply while the page is attached. A successful LoadFrontendsList
        /// reply rebinds the slot grid and requests LoadIPInputsList. A successful LoadIPInputsList
        /// reply rebinds the IP grid. A RemoveSlot reply, or a reply to any other command, requests
        /// the front-end list again. Error codes on the two list replies are ignored, and
        /// exceptions while parsing or binding are shown in a message box.
        /// </summary>
        private void OnResponseRecieve(Object sender, TDXResponse response)
        {
            if (response.CMD == Commands.LoadFrontendsList)
            {
                if (response.Error.Code == ErrorCode.None)
                {
                    try
                    {
                        double currentScrollPosition = 0;

                        // The reply's Result holds XML that is deserialized into the list type.
                        StringReader reader = new StringReader(response.Result);
                        XmlSerializer xmlSerializer = new XmlSerializer(typeof(FrontendsList));
                        FrontendsList FE_List = (FrontendsList)xmlSerializer.Deserialize(reader);

                        // The grid is bound to SlotsRemovedEmpty and not to the full slot list.
                        PagedCollectionView view = new PagedCollectionView(FE_List.SlotsRemovedEmpty);

                        if (Application.Current.Resources["Variant"].ToString() == "TDX")
                        {
                            // Slot rows are grouped by Unit only in the TDX variant.
                            view.GroupDescriptions.Add(new PropertyGroupDescription("Unit"));
                        }

                      

                        // The scroll position is read before ItemsSource is swapped and set again
                        // after UpdateLayout, so the five-second refresh does not jump the grid
                        // back to the top.
                        currentScrollPosition = this.UnitDataGrid.getScrollPosition();
                        UnitDataGrid.ItemsSource = view;
                        this.UnitDataGrid.UpdateLayout();
                        this.UnitDataGrid.setScrollPosition(currentScrollPosition);

                        //Now retrieve the list of IP inputs
                        TDXRequest dataRequest = new TDXRequest();
                        // The IP list is requested only after the front-end list has been parsed
                        // and bound, so a failed front-end reply also leaves the IP grid
                        // unchanged.
                        dataRequest.CMD = Commands.LoadIPInputsList;

                        ((App)App.Current).CurrentSocket.SendRequest(dataRequest);
                    }
                    catch (Exception ex)
                    {
                        System.Windows.MessageBox.Show(ex.Message);
                    }
                }
            }
            else if (response.CMD == Commands.RemoveSlot)
            {
                // The reload is sent whatever error code the removal reply carries.
                TDXRequest dataRequest = new TDXRequest();
                dataRequest.CMD = Commands.LoadFrontendsList;
                
                ((App)App.Current).CurrentSocket.SendRequest(dataRequest);
            }
            else if (response.CMD == Commands.LoadIPInputsList)
            {
                if (response.Error.Code == ErrorCode.None)
                {
                    try
                    {
                        double moveValue = 0;

                        StringReader reader = new StringReader(response.Result);
                        XmlSerializer xmlSerializer = new XmlSerializer(typeof(IpInputList));
                        IpInputList IPinputList = (IpInputList)xmlSerializer.Deserialize(reader);

                        PagedCollectionView view = new PagedCollectionView(IPinputList.Inputs);

                        //Enable IP input grouping
                        view.GroupDescriptions.Add(new PropertyGroupDescription("Location"));

                        //Sort the IP-input groups
                        view.SortDescriptions.Add(new SortDescription("Location", ListSortDirection.Ascending));
                        // Within each Location, rows sort by Dummy before IP. The placeholders
                        // carry "Dummy" in that field.
                        view.SortDescriptions.Add(new SortDescription("Dummy", ListSortDirection.Ascending));
                        view.SortDescriptions.Add(new SortDescription("IP", ListSortDirection.Ascending));

                        // Saved here and restored after the new view is bound.
                        moveValue = this.IPUnitDataGrid.getScrollPosition();

                        //Compose the available IP input lines
                        IPInput dummyInput1, dummyInput2, dummyInput3, dummyInput4, dummyInput5, dummyInput6;

                        // Six placeholder rows are added, one per Unit and Link pair from 1/1 to
                        // 3/2. Each takes its Order from the group of its own Location. The Ipix
                        // value 65535 is the marker that IPUnitDataGrid_LoadingRow uses to style
                        // these rows.
                        dummyInput1 = new IPInput();
                        dummyInput1.Unit = "1";
                        dummyInput1.Link = "1";
                        dummyInput1.Ipix = "65535";
                        dummyInput1.Dummy = "Dummy";
                        // A Location with no rows yet has no group, and its placeholder gets Order
                        // "1".
                        if (GroupNamed(view, dummyInput1.Location) != null)
                        {
                            // The group is looked up in the view before any placeholder is added
                            // to Inputs, so the free number counts only the received rows of that
                            // Location. For example, a group holding Orders "1", "2" and "4" gives
                            // the placeholder Order "3".
                            dummyInput1.Order = Find_First_Free_Group_Number(GroupNamed(view, dummyInput1.Location)).ToString();
                        }
                        else
                        {
                            dummyInput1.Order = "1";
                        }


                        dummyInput2 = new IPInput();
                        dummyInput2.Unit = "1";
                        dummyInput2.Link = "2";
                        dummyInput2.Ipix = "65535";
                        dummyInput2.Dummy = "Dummy";
                        if (GroupNamed(view, dummyInput2.Location) != null)
                        {
                            dummyInput2.Order = Find_First_Free_Group_Number(GroupNamed(view, dummyInput2.Location)).ToString();
                        }
                        else
                        {
                            dummyInput2.Order = "1";
                        }

                        dummyInput3 = new IPInput();
                        dummyInput3.Unit = "2";
                        dummyInput3.Link = "1";
                        dummyInput3.Ipix = "65535";
                        dummyInput3.Dummy = "Dummy";
                        if (GroupNamed(view, dummyInput3.Location) != null)
                        {
                            dummyInput3.Order = Find_First_Free_Group_Number(GroupNamed(view, dummyInput3.Location)).ToString();
                        }
                        else
                        {
                            dummyInput3.Order = "1";
                        }

                        dummyInput4 = new IPInput();
                        dummyInput4.Unit = "2";
                        dummyInput4.Link = "2";
                        dummyInput4.Ipix = "65535";
                        dummyInput4.Dummy = "Dummy";
                        if (GroupNamed(view, dummyInput4.Location) != null)
                        {
                            dummyInput4.Order = Find_First_Free_Group_Number(GroupNamed(view, dummyInput4.Location)).ToString();
                        }
                        else
                        {
                            dummyInput4.Order = "1";
                        }

                        dummyInput5 = new IPInput();
                        dummyInput5.Unit = "3";
                        dummyInput5.Link = "1";
                        dummyInput5.Ipix = "65535";
                        dummyInput5.Dummy = "Dummy";
                        if (GroupNamed(view, dummyInput5.Location) != null)
                        {
                            dummyInput5.Order = Find_First_Free_Group_Number(GroupNamed(view, dummyInput5.Location)).ToString();
                        }
                        else
                        {
                            dummyInput5.Order = "1";
                        }

                        dummyInput6 = new IPInput();
                        dummyInput6.Unit = "3";
                        dummyInput6.Link = "2";
                        dummyInput6.Ipix = "65535";
                        dummyInput6.Dummy = "Dummy";
                        if (GroupNamed(view, dummyInput6.Location) != null)
                        {
                            dummyInput6.Order = Find_First_Free_Group_Number(GroupNamed(view, dummyInput6.Location)).ToString();
                        }
                        else
                        {
                            dummyInput6.Order = "1";
                        }

                        // The placeholders are added only after all six Orders have been computed,
                        // so no placeholder's Order is chosen around another placeholder.
                        IPinputList.Inputs.Add(dummyInput1);
                        IPinputList.Inputs.Add(dummyInput2);
                        IPinputList.Inputs.Add(dummyInput3);
                        IPinputList.Inputs.Add(dummyInput4);
                        IPinputList.Inputs.Add(dummyInput5);
                        IPinputList.Inputs.Add(dummyInput6);

                        this.IPUnitDataGrid.ItemsSource = view;
                        this.IPUnitDataGrid.UpdateLayout();
                        // Restores the position read before rebinding, as for the slot grid.
                        this.IPUnitDataGrid.setScrollPosition(moveValue);
                    }
                    catch (Exception ex)
                    {
                        System.Windows.MessageBox.Show(ex.Message);
                    }
                }
            }
            else
            {
                TDXRequest dataRequest = new TDXRequest();
                dataRequest.CMD = Commands.LoadFrontendsList;

                ((App)App.Current).CurrentSocket.SendRequest(dataRequest);
            }
        }

        /// <summary>
        /// Returns the smallest positive number that no item in the group uses as its Order. It
        /// tries 1, 2, 3 and so on, and scans the whole group for each candidate. Orders are
        /// compared as strings, so "01" does not count as 1. An empty group returns 1. Each item is
        /// cast to IPInput.
        /// </summary>
        private int Find_First_Free_Group_Number(CollectionViewGroup group)
        {
            int count = 0;
            bool numberFound = false;

            do {
                numberFound = false;
                count++;

                foreach (IPInput thisLine in group.Items)
                {
                    if (thisLine.Order == count.ToString())
                    {
                        numberFound = true;
                        break;
                    }
                }

            } while(numberFound);

            return count;

        }


        private void StartUpdatesTimer()
        {
            // No due time is set at construction. Change makes the first tick come after 5000 ms
            // and then repeat every 5000 ms, with the callback on a thread-pool thread.
            CheckUpdatesTimer = new System.Threading.Timer(RequestUpdates);
            CheckUpdatesTimer.Change(5000, 5000);
        }

        /// <summary>
        /// Sends only the front-end list request, because the IP list request follows from that
        /// reply in OnResponseRecieve.
        /// </summary>
        private void RequestUpdates(object state)
        {
            TDXRequest dataRequest = new TDXRequest();
            dataRequest.CMD = Commands.LoadFrontendsList;
            
            ((App)App.Current).CurrentSocket.SendRequest(dataRequest);
        }

        /// <summary>
        /// On the IP tab, setup is blocked with a warning unless the App reports the network as
        /// switched. Otherwise the selections in both grids are stored on the App for the setup
        /// page, and either selection may be null.
        /// </summary>
        private void SetupButtonUnit_Click(object sender, RoutedEventArgs e)
        {
            if (this.TabItemIP.IsSelected && !((App)App.Current).IsNetworkSwitched)
            {
                PrineriaMessageBox networkSwitchDialog = new PrineriaMessageBox(_triaxresources.Get("NetworkSwitchDialog_Title"), _triaxresources.Get("NetworkSwitchDialog_Message"),
                                                                          MessageBoxButtons.Ok, MessageBoxIcon.Warning);

                networkSwitchDialog.Show();
                return;
            }


            ((App)App.Current).CurrentFrontEndSlot = (FrontEndSlot)UnitDataGrid.SelectedItem;

            ((App)App.Current).CurrentIPInput = (IPInput)IPUnitDataGrid.SelectedItem;

            NavigationService.Navigate(new Uri("Frontends setup", UriKind.Relative));
        }

        /// <summary>
        /// Stores both grid selections on the App and picks a confirmation dialog. A front-end slot
        /// whose WhoUsesMeAsEITSource text is non-empty gets a warning with that text formatted
        /// into the message. Every other case gets the plain confirmation with Yes and No captions.
        /// </summary>
        private void RemoveButtonUnit_Click(object sender, RoutedEventArgs e)
        {
            List<string> buttonsName = new List<string>();
            buttonsName.Add(_triaxresources.Get("Neutral_Yes"));
            buttonsName.Add(_triaxresources.Get("Neutral_No"));

            ((App)App.Current).CurrentFrontEndSlot = (FrontEndSlot)UnitDataGrid.SelectedItem;
            ((App)App.Current).CurrentIPInput = (IPInput)IPUnitDataGrid.SelectedItem;

            PrineriaMessageBox confirmRemoveMsgBox;
            if (((App)App.Current).CurrentInputType == "FE" && ((App)App.Current).CurrentFrontEndSlot.WhoUsesMeAsEITSource.Length > 0)
            {
                confirmRemoveMsgBox = new PrineriaMessageBox(_triaxresources.Get("FrontendsSetup_Warn_Header"),
                                                          string.Format(_triaxresources.Get("FrontendsSetup_EIT_Currently_used_by_Text_proceed"), ((App)App.Current).CurrentFrontEndSlot.WhoUsesMeAsEITSource),
                                                          MessageBoxButtons.OkCancel, MessageBoxIcon.Question);
            }
            else
            {
                confirmRemoveMsgBox = new PrineriaMessageBox(_triaxresources.Get("ConfirmRemoveFrontendTitleMessageBox"),
                                                          _triaxresources.Get("ConfirmRemoveFrontendMessageMessageBox"),
                                                          MessageBoxButtons.OkCancel, buttonsName, MessageBoxIcon.Information);
            }

            // The close handler sends the removal, using the fields filled just below.
            confirmRemoveMsgBox.OnMessageBoxClosed += new PrineriaMessageBox.MessageBoxClosedDelegate(ConfirmRemoveMsgBox_OnMessageBoxClosed);
            confirmRemoveMsgBox.Show();

            if (((App)App.Current).CurrentInputType == "FE")
            {
                // A front-end removal is addressed by Unit and Slot, and an IP input removal by
                // Unit, Link and Ipix.
                _unit = ((App)App.Current).CurrentFrontEndSlot.Unit;
                _slot = ((App)App.Current).CurrentFrontEndSlot.Slot;
            }
            else
            {
                _unit = ((App)App.Current).CurrentIPInput.Unit;
                _link = ((App)App.Current).CurrentIPInput.Link;
                _ipix = ((App)App.Current).CurrentIPInput.Ipix;
            }
        }

        private void LogButtonUnit_Click(object sender, RoutedEventArgs e)
        {
            // Opens the status log for the slot selected in the front-end grid.
            TDXGui.Dialogs.StatusLogWindow statusLogWindow = new TDXGui.Dialogs.StatusLogWindow((FrontEndSlot)UnitDataGrid.SelectedItem);
            statusLogWindow.Show();
        }

        /// <summary>
        /// Sends RemoveSlot only when the result is Yes. The parameters come from the fields stored
        /// when the dialog opened, with HWtype "FE" or "IP-IN" according to the current input type.
        /// The reply leads OnResponseRecieve to reload the list.
        /// </summary>
        private void ConfirmRemoveMsgBox_OnMessageBoxClosed(MessageBoxResult result)
        {
            if (result == MessageBoxResult.Yes)
            {
                ((App)App.Current).CurrentFrontEndSlot = (FrontEndSlot)UnitDataGrid.SelectedItem;

                TDXRequest dataRequest = new TDXRequest();
                dataRequest.CMD = Commands.RemoveSlot;
                if (((App)App.Current).CurrentInputType == "FE")
                {
                    dataRequest.Params.Add(new Param() { Identify = "Unit", Value = _unit });
                    dataRequest.Params.Add(new Param() { Identify = "HWtype", Value = "FE" });
                    dataRequest.Params.Add(new Param() { Identify = "Slot", Value = _slot });
                }
                else if (((App)App.Current).CurrentInputType == "IP")
                {
                    dataRequest.Params.Add(new Param() { Identify = "Unit", Value = _unit });
                    dataRequest.Params.Add(new Param() { Identify = "HWtype", Value = "IP-IN" });
                    dataRequest.Params.Add(new Param() { Identify = "Link", Value = _link });
                    dataRequest.Params.Add(new Param() { Identify = "Ipix", Value = _ipix });
                }

                ((App)App.Current).CurrentSocket.SendRequest(dataRequest);
            }

            // Resets the removal target for both results, so a later dialog cannot reuse an
            // earlier target.
            _unit = "-1";
            _slot = "-1";
            _link = "-1";
            _ipix = "65535";
        }

        /// <summary>
        /// Records the chosen tab as the App's input type, which both the removal branch and
        /// OnNavigatedTo read. Nothing runs while TabController is null or the layout has no width
        /// yet. The selected tab takes 53% of the width and the other 47%, each minus 4; at a width
        /// of 1000 this gives 526 and 466.
        /// </summary>
        private void TabItem_updated(object sender, SelectionChangedEventArgs e)
        {
            if (TabController != null && LayoutRoot.ActualWidth > 0)
            {
                if (this.TabItemFE.IsSelected == true)
                {
                    ((App)App.Current).CurrentInputType = "FE";
                    this.TabItemFE.Width = LayoutRoot.ActualWidth * 0.53 - 4.0;
                    this.TabItemIP.Width = LayoutRoot.ActualWidth * 0.47 - 4.0;
                }
                else if (this.TabItemIP.IsSelected == true)
                {
                    ((App)App.Current).CurrentInputType = "IP";
                    this.TabItemFE.Width = LayoutRoot.ActualWidth * 0.47 - 4.0;
                    this.TabItemIP.Width = LayoutRoot.ActualWidth * 0.53 - 4.0;
                }
            }
        }

        /// <summary>
        /// Rows whose Ipix is "65535", such as the six placeholders, hide the cell of the last
        /// column and take the second background brush. Other rows take the first brush.
        /// </summary>
        private void IPUnitDataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            IPInput currentObject = (IPInput)e.Row.DataContext;
            if (currentObject.Ipix == "65535")
            {
                IPUnitDataGrid.Columns.Last().GetCellContent(e.Row).Visibility = System.Windows.Visibility.Collapsed;
                e.Row.Background = Application.Current.Resources["PrineriaDataGridBackGround2SolidColorBrush"] as SolidColorBrush;
            }
            else
            {
                // Rows are recycled, so a real row shows the cell that a placeholder hid.
                IPUnitDataGrid.Columns.Last().GetCellContent(e.Row).Visibility = System.Windows.Visibility.Visible;
                e.Row.Background = Application.Current.Resources["PrineriaDataGridBackGround1SolidColorBrush"] as SolidColorBrush;
            }
        }
        /// <summary>
        /// Runs each time the slot grid creates or reuses a row for a slot, and casts the row's
        /// DataContext to FrontEndSlot.
        /// </summary>
        private void UnitDataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            FrontEndSlot currentObject = (FrontEndSlot)e.Row.DataContext;
            // Column 5 holds a button that is disabled for slots whose hardware is reported as
            // "UNKNOWN", and enabled again when the recycled row shows another slot.
            if (currentObject.HWInstall == "UNKNOWN")
            {
                ((Button)UnitDataGrid.Columns[5].GetCellContent(e.Row)).IsEnabled = false;
            }
            else
            {
                ((Button)UnitDataGrid.Columns[5].GetCellContent(e.Row)).IsEnabled = true;
            }
        }
    }
}
