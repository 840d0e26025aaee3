/*
 * Lets the user set up the IP streams of one backend output, the one named by the application's
 * CurrentBackEndSlot, by sending requests over the shared socket. Navigating in subscribes to
 * socket responses and asks for the stream list. Each reply comes back through OnResponseRecieve,
 * which dispatches on the command and drives the grid, the service-picking window and the status
 * panel. The loaded OutputPrio and the CurrentStream chosen by a row button are shared between
 * click handlers and the later response or dialog handlers, so a row action must set CurrentStream
 * before its reply arrives. A timer polls backend status until the page is left, when the timer is
 * disposed and the handler removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using TDXGui.DataModel;
using MessageBoxControl;
using System.IO;
using System.Xml.Serialization;
using TDXGui.Dialogs;
using TDXGui.TDXControls;

namespace TDXGui.NavigationPages
{
    public partial class IPSetupPage : BaseNavigationPage
    {
        /// <summary>
        /// Stream settings of this output, deserialized from the LoadIPServices reply; it stays
        /// null until that reply arrives, and a RemoveSlot reply reloads and replaces it.
        /// </summary>
        private IpOutputPrio OutputPrio;
        /// <summary>
        /// Holds the latest status timer; each call to StartRequestStatusTimer replaces it, and
        /// OnNavigatedFrom disposes whichever one is current.
        /// </summary>
        private System.Threading.Timer CheckStatusTimer;
        private PrineriaResources _triaxresources;
        /// <summary>
        /// Built when the remove button is clicked but sent only after the user confirms, and only
        /// for streams that came from the backend.
        /// </summary>
        private TDXRequest removeStreamRequest;
        /// <summary>
        /// Row the user last acted on, taken from the clicked button's Tag; the service-list reply,
        /// the service window and the remove confirmation all work on it.
        /// </summary>
        private IPStream CurrentStream;
        /// <summary>
        /// Set once the stream list has loaded; UpdateSubmitButton paints the submit text red only
        /// after this.
        /// </summary>
        private bool CanUpdateSubmitButton;

        public IPSetupPage()
        {
            InitializeComponent();
           _triaxresources = new PrineriaResources();    
           // The page is its own binding source, so XAML bindings resolve against its members.
           this.DataContext = this; 
           ClearStatusWindow();   
        }

        /// <summary>
        /// Blanks all twelve label and value pairs, so the panel shows nothing until the first
        /// status reply fills it.
        /// </summary>
        private void ClearStatusWindow()
        {
            Label1.Text = "";
            Value1.Text = "";

            Label2.Text = "";
            Value2.Text = "";

            Label3.Text = "";
            Value3.Text = "";

            Label4.Text = "";
            Value4.Text = "";

            Label5.Text = "";
            Value5.Text = "";

            Label6.Text = "";
            Value6.Text = "";

            Label7.Text = "";
            Value7.Text = "";

            Label8.Text = "";
            Value8.Text = "";

            Label9.Text = "";
            Value9.Text = "";

            Label10.Text = "";
            Value10.Text = "";

            Label11.Text = "";
            Value11.Text = "";

            Label12.Text = "";
            Value12.Text = "";               
        }

        /// <summary>
        /// Fills the panel in order from the status list. The loop stops after twelve items: count
        /// starts at 1 and becomes 13 after the twelfth item, which breaks the loop. A list of 15
        /// items shows only the first 12, and pairs past a shorter list keep their earlier text.
        /// </summary>
        private void UpdateStatusWindow(BackendStatus status)
        {
            int count=1;
            TextBlock labelText;
            TextBlock valueText;



            foreach (Status item in status.StatusList)
            {
                
                // The TextBlocks are found by name, so the XAML must declare Label1..Label12 and
                // Value1..Value12.
                labelText =  (TextBlock) this.FindName("Label" + count);
                valueText =  (TextBlock) this.FindName("Value" + count);
           
                labelText.Text = item.Label;
                valueText.Text = item.Value;
               
                count++;
                if (count > 12)
                {
                    break;
                }
            }
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            // The title is built from a resource format string with the output number filled in.
            IPSetupTitel.Text = string.Format(_triaxresources.Get("IPPrioSetup_Title"),((App)Application.Current).CurrentBackEndSlot.Output);
            ((App)Application.Current).CurrentSocket.OnResponseRecieve += new TDXSocket.OnResponseRecieveEventHandler(OnResponseRecieve);  

            // The packet ratio applies only to output "1"; SubmitButton_Click_OK likewise sends
            // IPPacketRatio only for that output.
            if (((App)Application.Current).CurrentBackEndSlot.Output == "1")
            {
                IPPacketRatioComboBox.IsEnabled = true;
            }
            else
            {
                IPPacketRatioComboBox.IsEnabled = false;
            }

            // Asks for this output's streams; the reply is handled in the LoadIPServices branch of
            // OnResponseRecieve.
            TDXRequest request = new TDXRequest();
            request.CMD = Commands.LoadIPServices;
            request.Params.Add(new Param() { Identify = "Unit", Value = ((App)Application.Current).CurrentBackEndSlot.Unit });
            request.Params.Add(new Param() { Identify = "Slot", Value = ((App)Application.Current).CurrentBackEndSlot.Slot });
            request.Params.Add(new Param() { Identify = "Prio", Value = ((App)Application.Current).CurrentBackEndSlot.Output });

            ((App)Application.Current).CurrentSocket.SendRequest(request);
            // The first status poll fires after one second; each status reply then restarts the
            // timer with five seconds.
            StartRequestStatusTimer(1000);
        }

        /// <summary>
        /// Every reply on the shared socket lands here, and the CMD picks the branch. An error
        /// reply shows a message box and stops, so none of the branches below run for it.
        /// </summary>
        private void OnResponseRecieve(object sender, TDXResponse response)
        {
            if (response.Error.Code != ErrorCode.None)
            {
                string str = "Error in command " + response.CMD + "\r\r" + response.Error.ErrorMessage;

                PrineriaMessageBox tmb = new PrineriaMessageBox(_triaxresources.Get("ErrorDialog_Title"), str, MessageBoxButtons.OK, MessageBoxIcon.Error);
                tmb.Show();
                return;
            }

            if (response.CMD == Commands.LoadIPServices)
            {
                // The Result string holds XML that is read into the model type for this command.
                StringReader sr = new StringReader(response.Result);
                var serializer = new XmlSerializer(typeof(IpOutputPrio));               

                this.OutputPrio = (IpOutputPrio)serializer.Deserialize(sr);

                // The ratio box is matched by item Tag, not by shown text; an unknown value
                // selects the first item.
                UpdateCmbbxIndex(IPPacketRatioComboBox, this.OutputPrio.IPPacketRatio);

                // A blank trailing row with Ipix "0" and Addedlocally set lets the user add a
                // stream. Its IP, Port and ServiceID stay null, so submit skips it until it is
                // filled.
                IPStream newBeAdd = new IPStream();
                newBeAdd.Ipix = "0";
                newBeAdd.Addedlocally = true;
                this.OutputPrio.Streams.Add(newBeAdd);

                // The grid is rebound with a fresh view each time the stream list changes, here
                // and in the dialog and remove handlers.
                PagedCollectionView collectionView = new PagedCollectionView(this.OutputPrio.Streams);
                this.ServiceDataGrid.ItemsSource = collectionView;
                this.CanUpdateSubmitButton = true;

            }


            if (response.CMD == Commands.LoadBackendServiceList)
            {
                StringReader sr = new StringReader(response.Result);
                var serializer = new XmlSerializer(typeof(BackendServiceList));

                // The list is attached to the stream chosen in SetupButtonUnit_Click, which
                // ShowIPServiceListWindow then reads.
                this.CurrentStream.myServiceList = (BackendServiceList)serializer.Deserialize(sr);

                ShowIPServiceListWindow();
            }

            if (response.CMD == Commands.SaveIPBePrioServices)
            {
                // A successful save leaves the page; OnNavigatedFrom then stops the timer and
                // unsubscribes.
                NavigationService.Navigate(new Uri("Backends", UriKind.Relative));
            }

            if (response.CMD == Commands.LoadBackendStatus)
            {
                // Restarting the timer here means polls run every five seconds only while replies
                // keep coming back.
                StartRequestStatusTimer(5000);

                StringReader sr = new StringReader(response.Result);
                var serializer = new XmlSerializer(typeof(BackendStatus));

                BackendStatus backendStatus = (BackendStatus)serializer.Deserialize(sr);
                UpdateStatusWindow(backendStatus);

            }

            if (response.CMD == Commands.RemoveSlot)
            {

                // After the backend removes a stream, the whole list is reloaded, which also
                // replaces OutputPrio and appends a fresh blank row.
                TDXRequest request = new TDXRequest();
                request.CMD = Commands.LoadIPServices;
                request.Params.Add(new Param() { Identify = "Unit", Value = ((App)Application.Current).CurrentBackEndSlot.Unit });
                request.Params.Add(new Param() { Identify = "Slot", Value = ((App)Application.Current).CurrentBackEndSlot.Slot });
                request.Params.Add(new Param() { Identify = "Prio", Value = ((App)Application.Current).CurrentBackEndSlot.Output });

                ((App)Application.Current).CurrentSocket.SendRequest(request);
            }
        }

        /// <summary>
        /// Removing a new delegate instance works because delegates of the same target and method
        /// compare equal, so the handler added in OnNavigatedTo is the one taken off.
        /// </summary>
        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            if (CheckStatusTimer != null)
            {
                CheckStatusTimer.Dispose();
            }
            ((App)Application.Current).CurrentSocket.OnResponseRecieve -= new TDXSocket.OnResponseRecieveEventHandler(OnResponseRecieve);           
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("Backends", UriKind.Relative));            
        }
    
        /// <summary>
        /// Selects the item whose Content text equals value, or the first item when none matches;
        /// an empty box leaves the selection null.
        /// </summary>
        private void UpdateCmbbx(ComboBox comboBox, string value)
        {
            bool found = false;
            bool first = true;
            ComboBoxItem firstItem = null;

            if (comboBox.Items != null)
            {
                foreach (ComboBoxItem item in comboBox.Items)
                {
                    if (first)
                    {
                        firstItem = item;
                        first = false;
                    }

                    if (item.Content.ToString() == value)
                    {
                        found = true;
                        comboBox.SelectedItem = item;
                        break;
                    }
                }

                if (found == false)
                {
                    comboBox.SelectedItem = firstItem;
                }
            }
        }

        /// <summary>
        /// Same as UpdateCmbbx but compares each item's Tag, so shown text can differ from the
        /// value sent to the backend.
        /// </summary>
        private void UpdateCmbbxIndex(ComboBox comboBox, string value)
        {
            bool found = false;
            bool first = true;
            ComboBoxItem firstItem = null;

                foreach (ComboBoxItem item in comboBox.Items)
                {
                    if (first)
                    {
                        firstItem = item;
                        first = false;
                    }

                    if (item.Tag.ToString() == value)
                    {
                        found = true;
                        comboBox.SelectedItem = item;
                        break;
                    }
                }

                if (found == false)
                {
                    comboBox.SelectedItem = firstItem;
                }

        }

        /// <summary>
        /// Timer(TimerCallback) passes the timer itself as the callback state, which RequestStatus
        /// relies on. Both dueTime and period are set to timeout.
        /// </summary>
        private void StartRequestStatusTimer(int timeout)
        {
            CheckStatusTimer = new System.Threading.Timer(new System.Threading.TimerCallback(RequestStatus));
            CheckStatusTimer.Change(timeout, timeout);
        }

        /// <summary>
        /// Runs on a thread pool thread. Disposing the timer that fired makes each timer a single
        /// shot, so the next poll waits for the LoadBackendStatus reply to start a new timer.
        /// </summary>
        private void RequestStatus(object state)
        {
            System.Threading.Timer timer = (System.Threading.Timer)state;
            timer.Dispose();

            TDXRequest request = new TDXRequest();
            request.CMD = Commands.LoadBackendStatus;
            request.Params.Add(new Param() { Identify = "Unit", Value = ((App)Application.Current).CurrentBackEndSlot.Unit });
            request.Params.Add(new Param() { Identify = "Slot", Value = ((App)Application.Current).CurrentBackEndSlot.Slot });
            request.Params.Add(new Param() { Identify = "Output", Value = ((App)Application.Current).CurrentBackEndSlot.Output });

            ((App)Application.Current).CurrentSocket.SendRequest(request);
        }

        /// <summary>
        /// Submits straight away, without the confirmation box that
        /// ConfirmSubmitMsgBox_OnMessageBoxClosed would handle.
        /// </summary>
        private void SubmitButton_Click(object sender, RoutedEventArgs e)
        {
            SubmitButton_Click_OK();
        }

        private void ConfirmSubmitMsgBox_OnMessageBoxClosed(MessageBoxResult result)
        {
            if (result == MessageBoxResult.Yes)
            {
                SubmitButton_Click_OK();
            }

        }
        /// <summary>
        /// Sends the whole stream list in one save request; the LoadIPServices reply must have
        /// arrived first, because OutputPrio is read here.
        /// </summary>
        private void SubmitButton_Click_OK()
        {
            TDXRequest request = new TDXRequest();
            request.CMD = Commands.SaveIPBePrioServices;

            request.Params.Add(new Param() { Identify = "Unit", Value = ((App)Application.Current).CurrentBackEndSlot.Unit });
            request.Params.Add(new Param() { Identify = "Slot", Value = ((App)Application.Current).CurrentBackEndSlot.Slot });
            request.Params.Add(new Param() { Identify = "Prio", Value = ((App)Application.Current).CurrentBackEndSlot.Output});

            if (((App)Application.Current).CurrentBackEndSlot.Output == "1")
            {

                // Sends the selected item's Tag, the same key UpdateCmbbxIndex used to select it.
                request.Params.Add(new Param() { Identify = "IPPacketRatio", Value = ((ComboBoxItem)IPPacketRatioComboBox.SelectedItem).Tag.ToString() });  

            }

            foreach (IPStream ipstream in OutputPrio.Streams)
            {
                // Only streams with IP, Port and ServiceID all set are sent, which leaves out the
                // blank trailing row. A stream whose services were all deselected holds "" and is
                // still sent.
                if(ipstream.IP != null && ipstream.Port != null && ipstream.ServiceID != null)
                {
                    // Each stream goes in one Param as six name and value pairs, with RTP written
                    // as "true" or "false".
                    request.Params.Add(new Param() { Identify = "Ipix", Value = ipstream.Ipix, Identify1 = "IP", Value1 = ipstream.IP, Identify2 = "Port", Value2 = ipstream.Port, Identify3 = "ServiceID", Value3 = ipstream.ServiceID, Identify4 = "RTP", Value4 = ipstream.RTP ? "true" : "false", Identify5 = "OutputSID", Value5 = ipstream.OutputSID });
                }
            }

            ((App)Application.Current).CurrentSocket.SendRequest(request);
        }

        private void UpdateSubmitButton()
        {
            if (SubmitButtonButtonText != null)
            {
                if (this.CanUpdateSubmitButton == true)
                {
                    SubmitButtonButtonText.Foreground = new SolidColorBrush(Colors.Red);
                }
            }
        }

        /// <summary>
        /// The row's button carries its IPStream in Tag. Keeping it in CurrentStream lets the
        /// LoadBackendServiceList reply find which stream to attach the list to.
        /// </summary>
        private void SetupButtonUnit_Click(object sender, RoutedEventArgs e)
        {
            Button clickedButton = sender as Button;
            this.CurrentStream = clickedButton.Tag as IPStream;
   
            TDXRequest request = new TDXRequest();
            request.CMD = Commands.LoadBackendServiceList;
            request.Params.Add(new Param() { Identify = "Unit", Value = ((App)Application.Current).CurrentBackEndSlot.Unit });
            request.Params.Add(new Param() { Identify = "Slot", Value = ((App)Application.Current).CurrentBackEndSlot.Slot });
            request.Params.Add(new Param() { Identify = "Output", Value = ((App)Application.Current).CurrentBackEndSlot.Output });
            // Output and Prio carry the same slot output value.
            request.Params.Add(new Param() { Identify = "Prio", Value = ((App)Application.Current).CurrentBackEndSlot.Output});
            request.Params.Add(new Param() { Identify = "Ipix", Value = this.CurrentStream.Ipix });

            ((App)Application.Current).CurrentSocket.SendRequest(request);
        }

        /// <summary>
        /// Prepares the backend's service list for the chosen stream, then opens the picker window.
        /// ServiceID and OutputSID are parallel comma lists: with ServiceID "101,102" and OutputSID
        /// "5,6", service 102 gets output SID "6" back.
        /// </summary>
        private void ShowIPServiceListWindow()
        {
            List<string> ServiceSIDList = new List<string>();
            List<string> OutSIDList = new List<string>();
            if (CurrentStream.ServiceID != null)
            {
                ServiceSIDList = new List<string>(CurrentStream.ServiceID.Split(new char[] { ',' }));
            }
            if (this.CurrentStream.OutputSID != null)
            {
                OutSIDList = new List<string>(CurrentStream.OutputSID.Split(new char[] { ',' }));
            }

            // Adds the number of services already used by every stream on this output, including
            // the chosen one.
            CurrentStream.myServiceList.UsedIPOutServices += getNumOfServicesInThisPrio();

            foreach (IPStream stream in this.OutputPrio.Streams) // Go through streams to check which are used but also to get OutSID used in this ip out
            {
                // Output SIDs of streams with a different IP are recorded as taken, each with that
                // stream's IP as Location and TsId "0".
                if (stream.OutputSID != null && stream.IP != this.CurrentStream.IP)
                {
                    List<string> OutSIDs = new List<string>(stream.OutputSID.Split(new char[] { ',' }));
                    foreach (string OutSid in OutSIDs)
                    {
                        OutSIDEntry ose = new OutSIDEntry();
                        ose.Location = stream.IP;
                        ose.OutSid = OutSid;
                        ose.TsId = "0";
                        CurrentStream.myServiceList.UsedOutSIDs.Add(ose);
                    }
                }
                // If its used by this IP Out set it as selected and remove used service
                foreach (Service service in CurrentStream.myServiceList.Servicelist)
                {
                    // For each stream the loop stops at the first service in the list whose Sid
                    // appears in that stream's ServiceID. The break also keeps the foreach from
                    // going on over a list just changed by Remove.
                    if (stream.ServiceID != null && stream.ServiceID.Split(',').Contains(service.Sid.ToString())) // Its used in this IP OUT but set as not selected, set it as selected
                    {
                        if(service.Selected == false)
                        {
                            if(ServiceSIDList.Contains(service.Sid.ToString()) == true)
                            {
                                // A service in the chosen stream's own list is shown as selected
                                // again, and its output SID is restored from the same position in
                                // OutSIDList.
                                service.Selected = true;
                                int Index = ServiceSIDList.IndexOf(service.Sid.ToString());
                                service.OutputSid = OutSIDList[Index];
                            }
                            else
                            {
                                // A service that another stream holds is dropped from the list, so
                                // it cannot be picked twice.
                                CurrentStream.myServiceList.Servicelist.Remove(service);
                            }
                        }
                        
                        break;
                    }
                }
            }

            OutputServiceListWindow ipList = new OutputServiceListWindow(CurrentStream.myServiceList);
            ipList.Closed += new EventHandler(IPServiceListWindow_Closed);
            ipList.Show();
        }

        /// <summary>
        /// On OK, rebuilds the chosen stream's three comma lists from the selected services, fills
        /// in an IP and port for a new stream, and keeps one blank row at the end. The grid is
        /// rebound whatever the result.
        /// </summary>
        private void IPServiceListWindow_Closed(object sender, EventArgs e)
        {
            OutputServiceListWindow serviceList = (OutputServiceListWindow)sender;

            if (serviceList.DialogResult == true)
            {

                // The lists are cleared and rebuilt in list order. With services 101 "A" (SID 5)
                // and 102 "B" (SID 6) selected, they become "101,102", "5,6" and "A,B"; with none
                // selected all three stay "".
                CurrentStream.ServiceID = "";
                CurrentStream.OutputSID = "";
                CurrentStream.ServiceName = "";
                foreach (TDXGui.DataModel.Service service in CurrentStream.myServiceList.Servicelist)
                {
                    if (service.Selected == true)
                    {
                        CurrentStream.ServiceID += CurrentStream.ServiceID.Length == 0 ? service.Sid.ToString() : "," + service.Sid.ToString();
                        CurrentStream.OutputSID += CurrentStream.OutputSID.Length == 0 ? service.OutputSid : "," + service.OutputSid;
                        CurrentStream.ServiceName += CurrentStream.ServiceName.Length == 0 ? service.Name : "," + service.Name;
                    }
                }

                if (this.OutputPrio.Streams.Count > 1)
                {
                    // The row before the trailing blank row gives the address and port that a new
                    // stream continues from.
                    IPStream lastStream = this.OutputPrio.Streams[this.OutputPrio.Streams.Count - 2];

                    // An address the user typed wrong is stored as typed, so only a well-formed one
                    // is counted on from.
                    IPAddress lastAddress;
                    if (lastStream.IP != null && IPAddress.TryParse(lastStream.IP, out lastAddress) && lastStream.IP.Split('.').Length == 4)
                    {
                        string[] split = lastStream.IP.Split(new Char[] { '.' });
                        uint ip = (uint.Parse(split[0]) << 24) + (uint.Parse(split[1]) << 16) + (uint.Parse(split[2]) << 8) + uint.Parse(split[3]);
                        ip++;

                        string newIP = ((byte)(ip >> 24)).ToString() + "." + ((byte)(ip >> 16)).ToString() + "." + ((byte)(ip >> 8)).ToString() + "." + ((byte)ip).ToString();
                        // An IP already on the stream is never overwritten, and the same holds for
                        // the port below.
                        if (this.CurrentStream.IP == null)
                        {
                            this.CurrentStream.IP = newIP;
                        }
                    }

                    if (this.CurrentStream.Port == null && lastStream.Port != null)
                    {
                        this.CurrentStream.Port = lastStream.Port;
                    }
                }

                // Once the trailing blank row has services, a new blank row is appended, so the
                // grid always ends with one empty row.
                if (this.OutputPrio.Streams[this.OutputPrio.Streams.Count - 1].ServiceID != "" && this.OutputPrio.Streams[this.OutputPrio.Streams.Count - 1].ServiceID != null)
                {
                    //add new stream only if last is set
                    IPStream newBeAdd = new IPStream();
                    newBeAdd.Ipix = "0";
                    newBeAdd.Addedlocally = true;
                    this.OutputPrio.Streams.Add(newBeAdd);
                }
            }

            PagedCollectionView collectionView = new PagedCollectionView(this.OutputPrio.Streams);
            this.ServiceDataGrid.ItemsSource = collectionView;
        }

        /// <summary>
        /// The confirmation handler decides between local removal and this request.
        /// </summary>
        private void RemoveButtonUnit_Click(object sender, RoutedEventArgs e)
        {
            Button clickedButton = sender as Button;
            this.CurrentStream = clickedButton.Tag as IPStream;

            this.removeStreamRequest = new TDXRequest();
            removeStreamRequest.CMD = Commands.RemoveSlot;
            removeStreamRequest.Params.Add(new Param() { Identify = "Unit", Value = ((App)Application.Current).CurrentBackEndSlot.Unit });
            removeStreamRequest.Params.Add(new Param() { Identify = "Slot", Value = ((App)Application.Current).CurrentBackEndSlot.Slot });
            removeStreamRequest.Params.Add(new Param() { Identify = "Output", Value = ((App)Application.Current).CurrentBackEndSlot.Output});
            removeStreamRequest.Params.Add(new Param() { Identify = "HWtype", Value = "IP-BE-OUT" });
            removeStreamRequest.Params.Add(new Param() { Identify = "Ipix", Value = this.CurrentStream.Ipix});

            List<string> buttons = new List<string>();
            buttons.Add(_triaxresources.Get("Neutral_Yes"));
            buttons.Add(_triaxresources.Get("Neutral_No"));

            PrineriaMessageBox tmb = new PrineriaMessageBox(_triaxresources.Get("ConfirmRemoveIPStreamTitleMessageBox"), _triaxresources.Get("ConfirmRemoveIPStreamMessageMessageBox"), MessageBoxButtons.OKCancel, buttons, MessageBoxIcon.Warning);
            tmb.OnMessageBoxClosed += ConfirmRemoveMsgBox_OnMessageBoxClosed;
            tmb.Show();
        }

        private void ConfirmRemoveMsgBox_OnMessageBoxClosed(MessageBoxResult result)
        {
            if (result == MessageBoxResult.Yes)
            {
               // A row added on this page was never saved, so it is removed locally without asking
               // the backend.
               if(this.CurrentStream.Addedlocally == true)
               {
                  this.OutputPrio.Streams.Remove(this.CurrentStream);
                  this.CurrentStream = null;
                  
                  PagedCollectionView collectionView = new PagedCollectionView(this.OutputPrio.Streams);
                  this.ServiceDataGrid.ItemsSource = collectionView;
               }
               else
               {
                   // A stored stream is removed by the backend; the RemoveSlot reply then reloads
                   // the list.
                   if (removeStreamRequest != null)
                   {
                       ((App)Application.Current).CurrentSocket.SendRequest(removeStreamRequest);
                   }
               }
            }
        }

        /// <summary>
        /// Hides the sixth column's cell for rows with neither IP nor Port, such as the blank
        /// trailing row. A row reused for other data is shown again by the else branch.
        /// </summary>
        private void ServiceDataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            
            IPStream rowContent =  (IPStream)e.Row.DataContext;

            if (rowContent.IP == null && rowContent.Port == null)
            {
                ServiceDataGrid.Columns[5].GetCellContent(e.Row).Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {  
                ServiceDataGrid.Columns[5].GetCellContent(e.Row).Visibility = System.Windows.Visibility.Visible;           
            }
        }

        /// <summary>
        /// Accepts whole numbers 1 to 65535: "0", "70000" and "abc" all fail.
        /// </summary>
        private bool validateIPPort(string port)
        {            
            int portValue;
            if (int.TryParse(port, out portValue) == true)
            {
                if (portValue > 0 && portValue <= 65535)
                {
                    return true;
                }
            }

            return false;
        }

        private bool validateIPAdress(string ip, out string errorMsg)
        {
            errorMsg = "";

            IPAddress retVal;
            if (!IPAddress.TryParse(ip, out retVal))
            {
                errorMsg = "IPAdress invalid, valid range is 224.0.0.0 - 239.255.255.255";
                return false;
            }

            int[] ipParts = new int[4] { -1, -1, -1, -1 };

            string[] items = ip.Split(new char[] { '.' });
            // IPAddress.TryParse also accepts shorter forms, so the check for four dotted parts is
            // what makes every octet present for the checks below.
            if (items.Length == 4)
            {
                int index = 0;
                foreach (string splitIpPart in items)
                {
                    if (splitIpPart.Length > 0)
                    {
                        ipParts[index++] = int.Parse(splitIpPart);
                    }
                    else
                    {
                        errorMsg = "IPAdress invalid";
                        return false;
                    }
                }

                // Only the first octet narrows the range; a first octet of 223 or 240 fails here.
                if (ipParts[0] >= 224 && ipParts[0] <= 239 &&
                    ipParts[1] >= 0 && ipParts[1] <= 255 &&
                    ipParts[2] >= 0 && ipParts[2] <= 255 &&
                    ipParts[3] >= 0 && ipParts[3] <= 255)
                {
                    if (OutputPrio.ReservedIP.Length > 0)
                    {
                        long reservedIPv4 = 0;
                        long ipv4 = (uint.Parse(items[0]) << 24) + (uint.Parse(items[1]) << 16) + (uint.Parse(items[2]) << 8) + uint.Parse(items[3]);

                        string[] IpItems = OutputPrio.ReservedIP.Split(new char[] { '.' });
                        if (IpItems.Length == 4)
                        {
                            reservedIPv4 = (uint.Parse(IpItems[0]) << 24) + (uint.Parse(IpItems[1]) << 16) + (uint.Parse(IpItems[2]) << 8) + uint.Parse(IpItems[3]);

                            if (ipv4 >= reservedIPv4 && ipv4 <= reservedIPv4 + 511)
                            {
                                errorMsg = _triaxresources.Get("FrontendsSetup_IPAdress_Conflicts_Reserved");
                                return false;
                            }
                        }
                    }

                    if (OutputPrio.IpPairs.Count > 0)
                    {
                        foreach (IpSourcePair ipPair in OutputPrio.IpPairs)
                        {
                            // The comparison is an exact string match against addresses already
                            // used by other sources.
                            if (ipPair.IP == ip)
                            {
                                errorMsg = string.Format(_triaxresources.Get("FrontendsSetup_IPAdress_Used"), ipPair.Source);
                                return false;
                            }
                        }
                    }

                    // The stream being edited already holds this address, so one match passes; two
                    // or more mean another stream has it too.
                    int numIPPairs = 0;
                    foreach (IPStream item in OutputPrio.Streams)
                    {
                        if (item.IP == ip)
                        {
                            numIPPairs++;
                        }
                    }

                    if (numIPPairs > 1)
                    {
                        errorMsg = string.Format(_triaxresources.Get("IP_Be_IPAdress_Used"));
                        return false;
                    }

                    return true;
                }
            }

            // Only this last failure path, with a wrong part count or an out-of-range octet, also
            // disables the submit button.
            errorMsg = "IPAdress invalid, valid range is 224.0.0.0 - 239.255.255.255";
            SubmitButton.IsEnabled = false;
            return false;
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
           TextBox textBox = sender as TextBox;

           string errorMsg;
           // An empty box never shows an error; it goes to the else branch and counts as
           // acceptable.
           if (validateIPAdress(textBox.Text, out errorMsg) == false && textBox.Text.Length > 0)
           {
               PrineriaMessageBox tmb = new PrineriaMessageBox(_triaxresources.Get("ErrorDialog_Title"), errorMsg, MessageBoxButtons.OK, MessageBoxIcon.Error);
               tmb.Show();               
               textBox.BorderBrush = new SolidColorBrush(Colors.Red);
               SubmitButton.IsEnabled = false;
           }
           else
           {
               textBox.BorderBrush = new SolidColorBrush(Colors.Gray);
               // Submit comes back only when no other stream still holds an invalid address.
               SubmitButton.IsEnabled = OutputPrio.Streams.All(s => s == textBox.DataContext || string.IsNullOrEmpty(s.IP) || validateIPAdress(s.IP, out errorMsg));
           }
        }

        /// <summary>
        /// Counts comma-separated service IDs across all streams: "101,102" and "7" give 3.
        /// </summary>
        private int getNumOfServicesInThisPrio()
        {
            int usedServices = 0;
        
            foreach (var item in OutputPrio.Streams)
	        {
                // A stream whose services were all deselected holds "", which counts none.
                if (!string.IsNullOrEmpty(item.ServiceID))
                {
                    string[] services = item.ServiceID.Split(new char[] { ',' });
                    usedServices += services.GetLength(0);
                }
	        }

            return usedServices;
        }

        /// <summary>
        /// Asks for confirmation first; the reset request is built in the close handler.
        /// </summary>
        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            List<string> buttons = new List<string>();
            buttons.Add(_triaxresources.Get("Neutral_Yes"));
            buttons.Add(_triaxresources.Get("Neutral_No"));

            PrineriaMessageBox tmb = new PrineriaMessageBox(_triaxresources.Get("BackendsSetup_Confirm_Reset_Header"), _triaxresources.Get("BackendsSetup_Confirm_Reset_Text"), MessageBoxButtons.OKCancel, buttons, MessageBoxIcon.Warning);
            tmb.OnMessageBoxClosed += ConfirmResetMsgBox_OnMessageBoxClosed;
            tmb.Show();
        }

        /// <summary>
        /// A Yes answer sends ResetModule for this unit and slot with module type "BE".
        /// </summary>
        private void ConfirmResetMsgBox_OnMessageBoxClosed(MessageBoxResult result)
        {
            if (result == MessageBoxResult.Yes)
            {
                
                TDXRequest request = new TDXRequest();
                request.CMD = Commands.ResetModule;

                request.Params.Add(new Param() { Identify = "Unit", Value = ((App)Application.Current).CurrentBackEndSlot.Unit });
                request.Params.Add(new Param() { Identify = "Slot", Value = ((App)Application.Current).CurrentBackEndSlot.Slot });
                request.Params.Add(new Param() { Identify = "ModuleType", Value = "BE" });

                ((App)Application.Current).CurrentSocket.SendRequest(request);
            }
        }
    }
}
