/*
 * Runs the network settings page for DVB-T and DVB-C. It loads network IDs, names, original
 * network IDs, NIT options, EIT and barker choices, and the LCN numbering list from the server
 * over the shared socket. It then sends the user's edits back. All traffic passes through
 * OnResponseRecieve and is chained in a fixed order. Loading network settings triggers the LCN
 * list request. On submit, the reply to SaveNetworkSettings triggers SaveLCNNumberingList, and
 * that reply shows the completion message. Each editable setting has a change flag that control
 * handlers set. Every value goes out with its flag as "IsNew", and the flags are cleared once the
 * save request is sent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using TDXGui.DataModel;
using System.Linq;
using System.Xml.Serialization;

using MessageBoxControl;
using TDXGui.TDXControls;

namespace TDXGui.NavigationPages
{
    public partial class NetworkPage : BaseNavigationPage
    {
        /// <summary>
        /// Looks up dialog titles and messages by resource key; every message box and validation
        /// error text on this page comes from here.
        /// </summary>
        private PrineriaResources _triaxresources = new PrineriaResources();

        /// <summary>
        /// Change flags: each becomes true when a handler sees the user alter the matching control.
        /// It is sent beside the value as the "IsNew" parameter in SubmitButton_Click and cleared
        /// right after that request is sent.
        /// </summary>
        private bool isDVBT_ID_Changed;
        private bool isDVBT_Name_Changed;
        private bool isDVBT_OrigID_Changed;
        private bool isDVBT_ManuallySetOrigID_Changed;

        private bool isDVBC_ID_Changed;
        private bool isDVBC_Name_Changed;
        private bool isDVBC_OrigID_Changed;
        private bool isDVBC_ManuallySetOrigID_Changed;

        private bool isEIT_Changed;

        /// <summary>
        /// Server-supplied ONID values written back into the ONID text boxes when the user unchecks
        /// the matching manual ONID checkbox.
        /// </summary>
        private string DVBT_RegionalOrigID;
        private string DVBC_DefaultOrigID;

        private bool isDVBT_Barker_Changed;
        private bool isDVBC_Barker_Changed;
        private bool isDVBT_EIT_Type_Changed;
        private bool isDVBC_EIT_Type_Changed;
        private bool isManTSID_Changed;
        private bool isNITVer_Changed;
        private bool isCATenable_Changed;
        private bool isIPBarker_changed;
        private bool is_DVBT_NIT_Standard_Changed;
        private bool is_DVBC_NIT_Standard_Changed;
        /// <summary>
        /// Set to true only when the variant is "TDH" and the loaded settings report the EIT
        /// license. It then re-enables the barker controls and lets the DVB-T/DVB-C EIT types be
        /// loaded and submitted like any other variant. Nothing on this page sets it back to false.
        /// </summary>
        private bool tdh_Eit_Enabled = false;

        /// <summary>
        /// First address of a block of 512 addresses (start to start + 511) that validateIPAdress
        /// refuses for the IP barker.
        /// </summary>
        private string ReservedIpRangeStart;

        /// <summary>
        /// IP/source pairs from the server; validateIPAdress rejects a barker IP that appears here
        /// under any source other than "IP Barker channel".
        /// </summary>
        List<IpSourcePair> myIPUsageList = new List<IpSourcePair>();

        /// <summary>
        /// Barker IP as last loaded from the server, restored into the text box when the IP EIT
        /// type is switched back to BARKER.
        /// </summary>
        string LastKnownIpEITBarkerIP;
    
        /// <summary>
        /// For the "TDH" variant the IP settings panel is hidden and both barker EIT combo boxes
        /// and channel panels start disabled. The load handler re-enables them only if the EIT
        /// license is present.
        /// </summary>
        public NetworkPage()
        {
            InitializeComponent(); 
            //the following will hide the IP-settings if the variant is "TDH"
            if (((App)Application.Current).Resources["Variant"].ToString() == "TDH")         
            {
                IPSet_StackPanel.Visibility = Visibility.Collapsed;

                DVBTBarkerComboBox.IsEnabled = false;
                DVBCBarkerComboBox.IsEnabled = false;
                DVBTBarkerChannelStackPanel.Visibility = Visibility.Collapsed;
                DVBCBarkerChannelStackPanel.Visibility = Visibility.Collapsed;
                
                

            }
        }


        /// <summary>
        /// Hides the EIT radio buttons, subscribes to socket responses and asks the server for the
        /// network settings; everything else on the page is filled in from the replies.
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // The EIT radio buttons stay hidden, but they are still set from the loaded value and
            // their choice is still sent on every submit.
            EIT_text.Visibility = Visibility.Collapsed;
            NoEIT.Visibility = Visibility.Collapsed;
            MinimalEIT.Visibility = Visibility.Collapsed;
            ReducedEIT.Visibility = Visibility.Collapsed;
            FullEIT.Visibility = Visibility.Collapsed;
            
            ((App)Application.Current).CurrentSocket.OnResponseRecieve += new TDXSocket.OnResponseRecieveEventHandler(OnResponseRecieve);

            // Ask server for info
            TDXRequest request = new TDXRequest();
            // The handler is subscribed just above, before the request goes out, so the reply
            // cannot arrive unhandled; this reply starts the load chain that also fetches the LCN
            // list.
            request.CMD = Commands.LoadNetworkSettings;
            ((App)Application.Current).CurrentSocket.SendRequest(request);
        }

        /// <summary>
        /// Removing a newly created delegate works because delegate equality compares target and
        /// method, so the page stops receiving socket responses after it is left.
        /// </summary>
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            ((App)Application.Current).CurrentSocket.OnResponseRecieve -= new TDXSocket.OnResponseRecieveEventHandler(OnResponseRecieve);
        }

        /// <summary>
        /// Single dispatcher for every reply on this page, keyed on response.CMD. A nonzero error
        /// code shows the error and stops, so no further step of a load or save chain is sent after
        /// a failed command.
        /// </summary>
        private void OnResponseRecieve(object sender, TDXResponse response)
        {
            // The message joins the command name and the server's error text; the return below
            // keeps the command-specific branches from running on a failed reply.
            if (response.Error.Code != 0)
            {
                string message = "Error in command " + response.CMD + "\r\r" + response.Error.ErrorMessage;
                PrineriaMessageBox msgBox
                    = new PrineriaMessageBox(_triaxresources.Get("ErrorDialog_Title"),
                    message,
                    MessageBoxButtons.OK,
                    MessageBoxControl.MessageBoxIcon.Error);
                msgBox.Show();
                return;
            }
            else if (response.CMD == Commands.LoadNetworkSettings)
            {
                #region Network Settings
                // The reply body is an XML NetworkSettings document, deserialized with
                // XmlSerializer.
                StringReader stringReader = new StringReader(response.Result);
                XmlSerializer serializer = new XmlSerializer(typeof(NetworkSettings));
                NetworkSettings networkSettings = (NetworkSettings)serializer.Deserialize(stringReader);

                // With the EIT license, a "TDH" page gets back the barker controls the constructor
                // disabled.
                if (((App)Application.Current).Resources["Variant"].ToString() == "TDH")
                    if (networkSettings.TDH_EIT_License_Enabled)
                    {
                        DVBTBarkerComboBox.IsEnabled = true;
                        DVBCBarkerComboBox.IsEnabled = true;
                        DVBTBarkerChannelStackPanel.Visibility = Visibility.Visible;
                        DVBCBarkerChannelStackPanel.Visibility = Visibility.Visible;
                        tdh_Eit_Enabled = true;

                    }

                // Values are written to the controls before any TextChanged handler is attached
                // below, so filling them does not mark anything as changed.
                DVBC_NetworkID.Text = networkSettings.DvbC_ID;
                DVBC_NetworkName.Text = networkSettings.DvbC_Name;
                DVBC_OrigNetworkID.Text = networkSettings.DvbC_OrigID;
                DVBC_DefaultOrigID = networkSettings.DvbC_DefaultOrigID;
                // Only the exact lowercase string "true" checks the box; any other value,
                // including null or "True", leaves it unchecked.
                DVBC_Manual_ONID.IsChecked = networkSettings.DvbC_ManualOrigID == "true";

                DVBT_NetworkID.Text = networkSettings.DvbT_ID;
                DVBT_NetworkName.Text = networkSettings.DvbT_Name;
                DVBT_OrigNetworkID.Text = networkSettings.DvbT_OrigID;
                DVBT_RegionalOrigID = networkSettings.DvbT_RegionalOrigID;
  
                DVBT_Manual_ONID.IsChecked = networkSettings.DvbT_ManualOrigID == "true";

                if (networkSettings.UseNordigNITForDVBC)
                {
                    RB_DVBC_NIT_Standard_Nordig.IsChecked = true;
                }
                else
                {
                    RB_DVBC_NIT_Standard_Dvb.IsChecked = true;
                }

                if (networkSettings.UseNordigNITForDVBT)
                {
                    RB_DVBT_NIT_Standard_Nordig.IsChecked = true;
                }
                else
                {
                    RB_DVBT_NIT_Standard_Dvb.IsChecked = true;
                }

                // Kept for validateIPAdress, which runs only on submit.
                myIPUsageList = networkSettings.IpPairs;
                ReservedIpRangeStart = networkSettings.ReservedIpRangeStart;

                List<NetworkSettings.OutputPairs> qamOutputs = new List<NetworkSettings.OutputPairs>();
                List<NetworkSettings.OutputPairs> cofdmOutputs = new List<NetworkSettings.OutputPairs>();

                // A single "No barker" entry with tag "0.0.0" is put first in both channel lists,
                // so index 0 always means no barker channel. Its three dot-separated parts match
                // what SubmitButton_Click splits into unit, backend and output.
                NetworkSettings.OutputPairs noBarker = new NetworkSettings.OutputPairs();
                noBarker.Text = "No barker";
                noBarker.Tag = "0.0.0";
                cofdmOutputs.Add(noBarker);
                qamOutputs.Add(noBarker);

                // Outputs are sorted by type: "COFDM" feeds the DVB-T list and "QAM" the DVB-C
                // list; any other type is left out of both.
                foreach (NetworkSettings.OutputPairs value in networkSettings.DVBOutputs)
                {
                    if(value.Type == "COFDM")
                    {
                        cofdmOutputs.Add(value);
                    } 
                    else if (value.Type == "QAM")
                    {
                        qamOutputs.Add(value);
                    }              
                }

                DVBCBarkerChannelComboBox.ItemsSource = qamOutputs;
                DVBTBarkerChannelComboBox.ItemsSource = cofdmOutputs;
                // select badder/combtiner channel

                DVBCBarkerChannelComboBox.SelectedItem = DVBCBarkerChannelComboBox.Items[0];
                // Both channel lists start on "No barker"; the barker branch below may move them
                // to a stored output.
                DVBTBarkerChannelComboBox.SelectedItem = DVBTBarkerChannelComboBox.Items[0];
          
                //for TDH variant select only first option from EIT list
                if (((App)Application.Current).Resources["Variant"].ToString() == "TDH" && !tdh_Eit_Enabled)
                {
                    // A "TDH" page without the license ignores the server's EIT types and selects
                    // the item tagged "FULL,NO", or the first item if none has that tag.
                    UpdateCmbbxIndex(DVBCBarkerComboBox, "FULL,NO");
                    UpdateCmbbxIndex(DVBTBarkerComboBox, "FULL,NO");
                }
                else
                {
                    UpdateCmbbxIndex(DVBCBarkerComboBox, networkSettings.DVBCEitType);
                    UpdateCmbbxIndex(DVBTBarkerComboBox, networkSettings.DVBTEitType);


                    // A stored barker output other than "0.0.0" forces BARKER even if the stored
                    // EIT type says otherwise. For example, type "FULL,NO" with combined tag
                    // "1.2.3" still selects BARKER and then looks for output "1.2.3".
                    if (networkSettings.DVBCEitType == "BARKER" || networkSettings.DVBCBarkerCombined != "0.0.0")
                    {
                        UpdateCmbbxIndex(DVBCBarkerComboBox, "BARKER");
                        
                        // The loop does not stop at a match, so the last output with the stored
                        // tag wins. With no match the list stays on "No barker".
                        foreach (NetworkSettings.OutputPairs value in DVBCBarkerChannelComboBox.ItemsSource)
                        {
                            if (value.Tag == networkSettings.DVBCBarkerCombined)
                            {
                                DVBCBarkerChannelComboBox.SelectedItem = value;
                            }

                           
                        }
                    }

                    if (networkSettings.DVBTEitType == "BARKER" || networkSettings.DVBTBarkerCombined != "0.0.0")
                    {
                        UpdateCmbbxIndex(DVBTBarkerComboBox, "BARKER");
                        
                        foreach (NetworkSettings.OutputPairs value in DVBTBarkerChannelComboBox.ItemsSource)
                        {
                            if (value.Tag == networkSettings.DVBTBarkerCombined)
                            {
                                DVBTBarkerChannelComboBox.SelectedItem = value;
                            }

                            
                        }
                    }
                }
            

               
                //ip barker settings
                EITBarkerIPTextBox.Text = networkSettings.EITBarkerIP;
                EITBarkerPortTextBox.Text = networkSettings.EITBarkerPort;
                // The loaded barker IP is remembered so IPBarkerComboBox_SelectionChanged can put
                // it back after the user switches away and returns.
                LastKnownIpEITBarkerIP = networkSettings.EITBarkerIP;

                UpdateCmbbxIndex(IPBarkerComboBox, networkSettings.IPEitType);

                // As with the DVB barkers, a nonzero barker IP forces BARKER and enables the IP
                // and port boxes. Otherwise they are disabled and the output source text is
                // cleared.
                if ( networkSettings.IPEitType == "BARKER" || networkSettings.EITBarkerIP != "0.0.0.0")
                {
                    EITBarkerIPTextBox.IsEnabled = true;
                    EITBarkerPortTextBox.IsEnabled = true;
                    EITOutputSourceTextBox.Text = networkSettings.IPEITOutputSource;
                    UpdateCmbbxIndex(IPBarkerComboBox, "BARKER");
                }
                else
                {
                    EITBarkerIPTextBox.IsEnabled = false;
                    EITBarkerPortTextBox.IsEnabled = false;
                    EITOutputSourceTextBox.Text = "";
                }               

                Manual_TSID.IsChecked = networkSettings.ManualTSID;
                NIT_Version.Text = networkSettings.NIT_Version;

                // "-1" is the value this page treats as no manual NIT version.
                // Manual_NIT_version_Click writes "-1" on uncheck and "0" on check.
                if(NIT_Version.Text == "-1")
                {
                    Manual_NIT_version.IsChecked = false;
                    NIT_Version.IsEnabled = false;
                }
                else
                {
                    Manual_NIT_version.IsChecked = true;
                    NIT_Version.IsEnabled = true;
                }

                CAT_Enable_checkbox.IsChecked = networkSettings.CAT_enable;


                // EIT codes map "1" to "4" onto the four radio buttons. Any other value checks
                // none of them, and GetSelectedEIT then reports "1" on submit.
                if (networkSettings.EIT == "1")
                {
                    NoEIT.IsChecked = true; 
                }
                else if(networkSettings.EIT == "2")
                {
                    MinimalEIT.IsChecked = true;   
                }
                else if(networkSettings.EIT == "3")
                {
                    ReducedEIT.IsChecked = true;
                }
                else if(networkSettings.EIT == "4")
                {
                    FullEIT.IsChecked = true;
                }

                // Change handlers are attached only now, after all controls hold the loaded
                // values, so the load itself leaves the change flags false.
                DVBC_NetworkID.TextChanged += new TextChangedEventHandler(DVBC_NetworkID_TextChanged);
                DVBC_NetworkName.TextChanged += new TextChangedEventHandler(DVBC_NetworkName_TextChanged);
                DVBC_OrigNetworkID.TextChanged += new TextChangedEventHandler(DVBC_OrigNetworkID_TextChanged);

                DVBT_NetworkID.TextChanged += new TextChangedEventHandler(DVBT_NetworkID_TextChanged);
                DVBT_NetworkName.TextChanged += new TextChangedEventHandler(DVBT_NetworkName_TextChanged);
                DVBT_OrigNetworkID.TextChanged += new TextChangedEventHandler(DVBT_OrigNetworkID_TextChanged);

                DVBCBarkerComboBox.SelectionChanged += new SelectionChangedEventHandler(DVBCBarkerComboBox_SelectionChanged);
                DVBTBarkerComboBox.SelectionChanged += new SelectionChangedEventHandler(DVBTBarkerComboBox_SelectionChanged);
                
                EITBarkerIPTextBox.TextChanged += new TextChangedEventHandler(IPBarker_TextChanged);
                EITBarkerPortTextBox.TextChanged += new TextChangedEventHandler(IPBarker_TextChanged);

                

                NoEIT.Click += new RoutedEventHandler(EIT_Click);
                MinimalEIT.Click += new RoutedEventHandler(EIT_Click);
                ReducedEIT.Click += new RoutedEventHandler(EIT_Click);
                FullEIT.Click += new RoutedEventHandler(EIT_Click);


                // Submitting is allowed once settings are shown;
                // LCNServiceDatagrid_BindingValidationError may disable it again while grid cells
                // hold errors.
                SubmitButton.IsEnabled = true;

                // ONID boxes are editable only when their manual checkbox is checked; the click
                // handlers keep this rule afterwards.
                if (DVBC_Manual_ONID.IsChecked == false)
                    DVBC_OrigNetworkID.IsEnabled = false;
                if (DVBT_Manual_ONID.IsChecked == false)
                    DVBT_OrigNetworkID.IsEnabled = false;
           
                // Attached after the NIT text was set, so only later edits, including those made
                // by Manual_NIT_version_Click, mark the NIT version as changed.
                NIT_Version.TextChanged += new TextChangedEventHandler(NIT_Ver_TextChanged);
                    // The LCN list is requested only after the network settings are on screen, so
                    // the two load replies are always handled in this order.
                    TDXRequest request = new TDXRequest();
                   request.CMD = Commands.LoadLCNNumberingList;
                   ((App)Application.Current).CurrentSocket.SendRequest(request);
                #endregion
            }

            #region LCN stuff
            // The reply is an XML LCNServiceList; InitList is called on it before its services are
            // bound to the grid.
            if (response.CMD == Commands.LoadLCNNumberingList)
            {
                StringReader stringReader = new StringReader(response.Result);
                XmlSerializer serializer = new XmlSerializer(typeof(LCNServiceList));
                LCNServiceList lcnServiceList = (LCNServiceList)serializer.Deserialize(stringReader);
                lcnServiceList.InitList();


                // HD LCN is on only for the exact string "True", and column 2 of the grid (the HD
                // LCN column toggled in HDLCN_enable_Click too) is shown or collapsed to match.
                HDLCN_enable.IsChecked = lcnServiceList.EnableHDLcn == "True";

                if (HDLCN_enable.IsChecked == true)
                {
                    LCNServiceDatagrid.Columns[2].Visibility = Visibility.Visible;

                }
                else 
                {
                    LCNServiceDatagrid.Columns[2].Visibility = Visibility.Collapsed;

                }
               

                // Rows are shown sorted by LcnINT. The same sequence is walked later when the LCN
                // list is saved, so rows are sent in this order.
                LCNServiceDatagrid.ItemsSource = lcnServiceList.LCNServices.OrderBy(lcnService => lcnService.LcnINT);
            }
            #endregion

            #region Send LCN and HD-LCN data
            // The LCN list is saved only after the server has accepted the network settings, as
            // the second step of the submit chain.
            if (response.CMD == Commands.SaveNetworkSettings)
            {
                // Save settings
                TDXRequest requestSave = new TDXRequest();
                requestSave.CMD = Commands.SaveLCNNumberingList;

                // The HD LCN switch is sent first, then one parameter per grid row carrying SID,
                // LCN and HD LCN in its three identifier/value slots.
                requestSave.Params.Add(new Param() { Identify = "EnableHDLcn", Value = HDLCN_enable.IsChecked.ToString() });
                foreach (LCNService lcns in LCNServiceDatagrid.ItemsSource)
                {
                    requestSave.Params.Add(new Param() {Identify="SID", Value = lcns.Sid, Identify1 = "Lcn", Value1 = lcns.Lcn, Identify2 = "HDLcn", Value2 = lcns.HDLcn });
                }

                ((App)Application.Current).CurrentSocket.SendRequest(requestSave);
            }
          

            // Reply to the last step of the submit chain; the completion message appears only
            // after both saves succeeded.
            if (response.CMD == Commands.SaveLCNNumberingList)
            {
                PrineriaMessageBox msgBox
                    = new PrineriaMessageBox(_triaxresources.Get("NetworkPage_SubmitCompleted_Title"),
                    _triaxresources.Get("NetworkPage_SubmitCompleted_Message"),
                    MessageBoxButtons.OK,
                    MessageBoxControl.MessageBoxIcon.Info);
                msgBox.Show();
            }
            #endregion
        }

        /// <summary>
        /// Returns the Tag of the selected ComboBoxItem as text, or "" when nothing is selected. It
        /// only suits combo boxes whose items are ComboBoxItem, not the barker channel lists that
        /// hold OutputPairs.
        /// </summary>
        private string GetSelectedItem(ComboBox comboBox)
        {
            if (comboBox.SelectedItem != null)
            {
                return ((ComboBoxItem)comboBox.SelectedItem).Tag.ToString();
            }
            return "";
        }
        /// <summary>
        /// Selects the first item whose Tag text equals value, or falls back to the first item when
        /// none matches. For an empty combo box the selection becomes null. The counter only serves
        /// to remember the first item.
        /// </summary>
        private void UpdateCmbbxIndex(ComboBox comboBox, string value)
        {
            bool found = false;
            int counter = 0;
            ComboBoxItem first = null;
            foreach (ComboBoxItem cmbItem in comboBox.Items)
            {
                if (counter == 0)
                {
                    first = cmbItem;
                    counter++;
                }
                if (cmbItem.Tag.ToString() == value)
                {
                    found = true;
                    comboBox.SelectedItem = cmbItem;
                    break;

                }
            }
            if(!found)
            {
                comboBox.SelectedItem = first;
            }
        }


        /// <summary>
        /// Validates the IP barker address, then sends every setting in one SaveNetworkSettings
        /// request. Each value goes with its change flag, and all flags are cleared once the
        /// request is sent.
        /// </summary>
        private void SubmitButton_Click(object sender, RoutedEventArgs e)
        {
            string errorMsg;
            if ( ((App)Application.Current).Resources["Variant"].ToString() == "TDX")
            {
                // The multicast check runs only for the "TDX" variant and only when the IP barker
                // combo box shows "Barker channel"; a failed check stops the submit before
                // anything is sent.
                if (IPBarkerComboBox.SelectionBoxItem.ToString() == "Barker channel")
                {
                    if (!validateIPAdress(EITBarkerIPTextBox.Text, out errorMsg))
                    {
                        PrineriaMessageBox msgBox2
                    = new PrineriaMessageBox(_triaxresources.Get("ErrorDialog_Title"),
                    errorMsg,
                    MessageBoxButtons.OK,
                    MessageBoxControl.MessageBoxIcon.Error);
                        msgBox2.Show();
                        return;
                    }
                }
            }
  

            // Send settings

            bool isDVBT_OrigIDChanged = isDVBT_OrigID_Changed || isDVBT_ManuallySetOrigID_Changed;
            // ONID text and manual ONID checkbox share one IsNew flag per standard, true if either
            // the text or the checkbox changed. Unchecking the box also rewrites the text.
            bool isDVBC_OrigIDChanged = isDVBC_OrigID_Changed || isDVBC_ManuallySetOrigID_Changed;
            TDXRequest request = new TDXRequest();
            request.CMD = Commands.SaveNetworkSettings;

            // Each Param pairs a setting name and value with an "IsNew" flag given as "True" or
            // "False" text.
            request.Params.Add(new Param() { Identify = "DvbT_ID", Value = DVBT_NetworkID.Text, Identify1 = "IsNew", Value1 = isDVBT_ID_Changed.ToString() });
            request.Params.Add(new Param() { Identify = "DvbT_Name", Value = DVBT_NetworkName.Text, Identify1 = "IsNew", Value1 = isDVBT_Name_Changed.ToString() });
            request.Params.Add(new Param() { Identify = "DvbT_OrigID", Value = DVBT_OrigNetworkID.Text, Identify1 = "IsNew", Value1 = isDVBT_OrigIDChanged.ToString() });
            request.Params.Add(new Param() { Identify = "DvbT_ManualOrigID", Value = DVBT_Manual_ONID.IsChecked.ToString(), Identify1 = "IsNew", Value1 = isDVBT_OrigIDChanged.ToString() });
            request.Params.Add(new Param() { Identify = "DvbC_ID", Value = DVBC_NetworkID.Text, Identify1 = "IsNew", Value1 = isDVBC_ID_Changed.ToString() });
            request.Params.Add(new Param() { Identify = "DvbC_Name", Value = DVBC_NetworkName.Text, Identify1 = "IsNew", Value1 = isDVBC_Name_Changed.ToString() });
            request.Params.Add(new Param() { Identify = "DvbC_OrigID", Value = DVBC_OrigNetworkID.Text, Identify1 = "IsNew", Value1 = isDVBC_OrigIDChanged.ToString() });
            request.Params.Add(new Param() { Identify = "DvbC_ManualOrigID", Value = DVBC_Manual_ONID.IsChecked.ToString(), Identify1 = "IsNew", Value1 = isDVBC_OrigIDChanged.ToString() });
            request.Params.Add(new Param() { Identify = "EIT", Value = GetSelectedEIT, Identify1 = "IsNew", Value1 = isEIT_Changed.ToString() });

            // Barker channel tags have three dot-separated parts. For example "0.0.0" (No barker)
            // gives unit "0", backend "0" and output "0".
            var dvbcBarkerVal = ((NetworkSettings.OutputPairs)DVBCBarkerChannelComboBox.SelectedItem).Tag.Split('.');
            var dvbtBarkerVal = ((NetworkSettings.OutputPairs)DVBTBarkerChannelComboBox.SelectedItem).Tag.Split('.');

            request.Params.Add(new Param() { Identify = "DVBTBarkerUnit", Value = dvbtBarkerVal[0], Identify1 = "IsNew", Value1 = isDVBT_Barker_Changed.ToString() });
            request.Params.Add(new Param() { Identify = "DVBTBarkerBackend", Value = dvbtBarkerVal[1], Identify1 = "IsNew", Value1 = isDVBT_Barker_Changed.ToString() });
            request.Params.Add(new Param() { Identify = "DVBTBarkerOutput", Value = dvbtBarkerVal[2], Identify1 = "IsNew", Value1 = isDVBT_Barker_Changed.ToString() });
            
            request.Params.Add(new Param() { Identify = "DVBCBarkerUnit", Value = dvbcBarkerVal[0], Identify1 = "IsNew", Value1 = isDVBC_Barker_Changed.ToString() });
            request.Params.Add(new Param() { Identify = "DVBCBarkerBackend", Value = dvbcBarkerVal[1], Identify1 = "IsNew", Value1 = isDVBC_Barker_Changed.ToString() });
            request.Params.Add(new Param() { Identify = "DVBCBarkerOutput", Value = dvbcBarkerVal[2], Identify1 = "IsNew", Value1 = isDVBC_Barker_Changed.ToString() });


            // The DVB EIT types are sent for every variant except a "TDH" page without the EIT
            // license, whose combo boxes were forced to "FULL,NO" on load.
            if (((App)Application.Current).Resources["Variant"].ToString() != "TDH" || tdh_Eit_Enabled)
            {
                request.Params.Add(new Param() { Identify = "DVBTEitType", Value = GetSelectedItem(DVBTBarkerComboBox), Identify1 = "IsNew", Value1 = isDVBT_EIT_Type_Changed.ToString() });
                request.Params.Add(new Param() { Identify = "DVBCEitType", Value = GetSelectedItem(DVBCBarkerComboBox), Identify1 = "IsNew", Value1 = isDVBC_EIT_Type_Changed.ToString() });
            }

            // The IP EIT type, barker IP and port share one change flag, set by either text box or
            // by the IP type combo box.
            request.Params.Add(new Param() { Identify = "IPEitType", Value = GetSelectedItem(IPBarkerComboBox), Identify1 = "IsNew", Value1 = isIPBarker_changed.ToString() });
            request.Params.Add(new Param() { Identify = "EITBarkerIP", Value = EITBarkerIPTextBox.Text, Identify1 = "IsNew", Value1 = isIPBarker_changed.ToString() });
            request.Params.Add(new Param() { Identify = "EITBarkerPort", Value = EITBarkerPortTextBox.Text, Identify1 = "IsNew", Value1 = isIPBarker_changed.ToString() });

            request.Params.Add(new Param() { Identify = "TSID", Value = Manual_TSID.IsChecked.ToString(), Identify1 = "IsNew", Value1 = isManTSID_Changed.ToString()});
            // "-1" here means no manual NIT version, as set by Manual_NIT_version_Click.
            request.Params.Add(new Param() { Identify = "NIT_Version", Value = NIT_Version.Text, Identify1 = "IsNew", Value1 = isNITVer_Changed.ToString() });

            request.Params.Add(new Param() { Identify = "CAT_enable", Value = CAT_Enable_checkbox.IsChecked.ToString(), Identify1 = "IsNew", Value1 = isCATenable_Changed.ToString() });

            request.Params.Add(new Param() { Identify = "UseNordigNITForDVBT", Value = RB_DVBT_NIT_Standard_Nordig.IsChecked.ToString(), Identify1 = "IsNew", Value1 = is_DVBT_NIT_Standard_Changed.ToString() });
            request.Params.Add(new Param() { Identify = "UseNordigNITForDVBC", Value = RB_DVBC_NIT_Standard_Nordig.IsChecked.ToString(), Identify1 = "IsNew", Value1 = is_DVBC_NIT_Standard_Changed.ToString() });

            ((App)Application.Current).CurrentSocket.SendRequest(request);
            

            
            // Flags are cleared right after the request is sent, without waiting for the reply, so
            // the next submit marks only fields edited after this one.
            isDVBT_ID_Changed = false;
            isDVBC_ID_Changed = false;
            isDVBT_Name_Changed = false;
            isDVBC_Name_Changed = false;
            isDVBT_OrigID_Changed = false;
            isDVBC_OrigID_Changed = false;
            isDVBT_ManuallySetOrigID_Changed = false;
            isDVBC_ManuallySetOrigID_Changed = false;
            isEIT_Changed = false;
            
            isDVBT_Barker_Changed = false;
            isDVBC_Barker_Changed = false;
            isDVBT_EIT_Type_Changed = false;
            isDVBC_EIT_Type_Changed = false;
            isManTSID_Changed = false;
            isNITVer_Changed = false;
            isCATenable_Changed = false;
            isIPBarker_changed = false;
            is_DVBC_NIT_Standard_Changed = false;
            is_DVBT_NIT_Standard_Changed = false;
        }

        /// <summary>
        /// Accepts only a dotted IPv4 multicast address (first part 224 to 239, others 0 to 255).
        /// The address must not fall in the 512-address reserved block. It must not be listed in
        /// myIPUsageList under another source. On failure errorMsg holds the resource text to show.
        /// </summary>
        private bool validateIPAdress(string ip, out string errorMsg)
        {
            errorMsg = "";
            // Starting at -1 means input without exactly four parts skips parsing and fails the
            // range check below as an invalid multicast address.
            int[] ipBytes = new int[] { -1, -1, -1, -1 };
            string[] values = ip.Split('.');

            // Empty parts and non-numbers fail here. A negative number such as "-5" parses, and
            // the range check below rejects it.
            if (values.Length == 4)
            {
                int i = 0;
                foreach (string v in values)
                {
                    int parsed;
                    if (v.Length > 0 && int.TryParse(v, out parsed))
                        ipBytes[i++] = parsed;
                    else
                    {
                        errorMsg = _triaxresources.Get("FrontendsSetup_IPAdress_invalid");
                        return false;
                    }
                }
            }

            if (ipBytes[0] < 224 ||         //class D multicast range is 224.0.0.0 - 239.255.255.255
                ipBytes[0] > 239 ||
                ipBytes[1] < 0 ||
                ipBytes[1] > 255 ||
                ipBytes[2] < 0 ||
                ipBytes[2] > 255 ||
                ipBytes[3] < 0 ||
                ipBytes[3] > 255
                )
            {
                errorMsg = _triaxresources.Get("AdministratorSettingDialog_Invalid_Multi_IP");
                return false;
            }

            // Check if ip is in reserved range
            if (ReservedIpRangeStart.Length > 0)
            {
                long reservedIp = 0;
                long ipUint = (uint.Parse(values[0]) << 24) + (uint.Parse(values[1]) << 16) + (uint.Parse(values[2]) << 8) + uint.Parse(values[3]);

                string[] s = ReservedIpRangeStart.Split('.');
                if (s.Length == 4)
                {
                    reservedIp = (uint.Parse(s[0]) << 24) + (uint.Parse(s[1]) << 16) + (uint.Parse(s[2]) << 8) + uint.Parse(s[3]);
                    // A reserved start without four parts skips this check; an empty one skips it
                    // as well.
                    if (ipUint >= reservedIp && ipUint <= reservedIp + 511)
                    {
                        errorMsg = _triaxresources.Get("FrontendsSetup_IPAdress_Conflicts_Reserved");
                        return false;
                    }
                }
            }


            // Check if used by something else than IP barker channel
            if (myIPUsageList.Count() > 0)
            {
                // The IP is compared as the exact text typed, so the same address written
                // differently is not matched.
                foreach (IpSourcePair value in myIPUsageList)
                {
                    if(value.IP == ip && value.Source != "IP Barker channel")
                    {
                        errorMsg = string.Format(_triaxresources.Get("FrontendsSetup_IPAdress_Used"), value.Source);
                        return false;
                    }
                }
            }


            return true;
        }

        /// <summary>
        /// Maps the checked EIT radio button to its code: Minimal "2", Reduced "3", Full "4". No
        /// EIT or no button checked gives "1", the same codes the load handler reads.
        /// </summary>
        private string GetSelectedEIT
        {
            get
            {
                if (MinimalEIT.IsChecked == true)
                {
                    return "2";
                }
                else if (ReducedEIT.IsChecked == true)
                {
                    return "3";
                }
                else if (FullEIT.IsChecked == true)
                {
                    return "4";
                }
                else   //No EIT per default
                {
                    return "1";
                }
            }
        }

        /// <summary>
        /// Attached in the load handler, so only user edits after loading set the flag.
        /// </summary>
        void DVBT_NetworkID_TextChanged(Object sender, TextChangedEventArgs e)
        {
            isDVBT_ID_Changed = true;
        }

        void DVBT_NetworkName_TextChanged(Object sender, TextChangedEventArgs e)
        {
            isDVBT_Name_Changed = true;
        }

        void DVBT_OrigNetworkID_TextChanged(Object sender, TextChangedEventArgs e)
        {
            isDVBT_OrigID_Changed = true;
        }

        void DVBC_NetworkID_TextChanged(Object sender, TextChangedEventArgs e)
        {
            isDVBC_ID_Changed = true;
        }

        void DVBC_NetworkName_TextChanged(Object sender, TextChangedEventArgs e)
        {
            isDVBC_Name_Changed = true;
        }

        void DVBC_OrigNetworkID_TextChanged(Object sender, TextChangedEventArgs e)
        {
            isDVBC_OrigID_Changed = true;
        }

        /// <summary>
        /// Checking allows editing the DVB-T ONID. Unchecking puts the regional ONID back and locks
        /// the box. That text change also fires the ONID TextChanged handler.
        /// </summary>
        private void DVBT_Manual_ONID_Click(object sender, RoutedEventArgs e)
        {
            isDVBT_ManuallySetOrigID_Changed = true;
            if (DVBT_Manual_ONID.IsChecked == true)
            {                
                DVBT_OrigNetworkID.IsEnabled = true;
            }
            else
            {              
                DVBT_OrigNetworkID.Text = DVBT_RegionalOrigID;
                DVBT_OrigNetworkID.IsEnabled = false;
            }
        }

        /// <summary>
        /// Same rule as the DVB-T version, restoring the DVB-C default ONID on uncheck.
        /// </summary>
        private void DVBC_Manual_ONID_Click(object sender, RoutedEventArgs e)
        {
            isDVBC_ManuallySetOrigID_Changed = true;
            if (DVBC_Manual_ONID.IsChecked == true)
            {
                DVBC_OrigNetworkID.IsEnabled = true;
            }
            else
            {
                DVBC_OrigNetworkID.Text = DVBC_DefaultOrigID;
                DVBC_OrigNetworkID.IsEnabled = false;
            }
        }

        /// <summary>
        /// Shared by all four EIT radio buttons; only a click marks EIT as changed, not the value
        /// set on load.
        /// </summary>
        void EIT_Click(Object sender, RoutedEventArgs e)
        {
            isEIT_Changed = true;
        }

        /// <summary>
        /// Counts grid cell validation errors currently present. The handler adds one per Added and
        /// subtracts one per Removed, and submitting is blocked while the count is above zero.
        /// </summary>
        private int errorcount = 0;
        private void LCNServiceDatagrid_BindingValidationError(object sender, ValidationErrorEventArgs e)
        {

            if (e.Action == ValidationErrorEventAction.Added)
                errorcount++;
            else
                errorcount--;


            if (errorcount > 0)
            {
                SubmitButton.IsEnabled = false;
            }
            else
            {

                SubmitButton.IsEnabled = true;

            }
        }

 
        /// <summary>
        /// Shared by the barker IP and port text boxes.
        /// </summary>
        private void IPBarker_TextChanged(object sender, TextChangedEventArgs e)
        {
            isIPBarker_changed = true;
        }


        /// <summary>
        /// Shows the HD LCN column (index 2) only while HD LCN is enabled; the state itself is sent
        /// with the LCN save.
        /// </summary>
        void HDLCN_enable_Click(Object sender, RoutedEventArgs e)
        {
            if (HDLCN_enable.IsChecked == true)
            {
                LCNServiceDatagrid.Columns[2].Visibility = Visibility.Visible;

            }
            else
            {
                LCNServiceDatagrid.Columns[2].Visibility = Visibility.Collapsed;

            }
            
        }

        private void DVBT_Manual_TSID_Click(object sender, RoutedEventArgs e)
        {
            isManTSID_Changed = true;
        }

        /// <summary>
        /// Checking starts the NIT version at "0" and makes it editable. Unchecking writes "-1" and
        /// locks it. Either text change sets isNITVer_Changed through NIT_Ver_TextChanged.
        /// </summary>
        private void Manual_NIT_version_Click(object sender, RoutedEventArgs e)
        {
            if(Manual_NIT_version.IsChecked == true)
            {              
                NIT_Version.Text = "0";
                NIT_Version.IsEnabled = true;
            }
            else
            {
                NIT_Version.Text = "-1"; 
                NIT_Version.IsEnabled = false;
            }
        }

        private void NIT_Ver_TextChanged(Object sender, TextChangedEventArgs e)
        {
            isNITVer_Changed = true;
        }

        private void CAT_Enable_checkbox_Click(object sender, RoutedEventArgs e)
        {
            isCATenable_Changed = true;
        }

        /// <summary>
        /// The DVB-C channel list is usable only when the EIT type is BARKER. Any other type locks
        /// it and returns it to index 0, "No barker", so no barker output is sent.
        /// </summary>
        private void DVBCBarkerComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;          
            if (GetSelectedItem(comboBox) == "BARKER")
            {
                DVBCBarkerChannelComboBox.IsEnabled = true;
            }
            else
            {
                DVBCBarkerChannelComboBox.IsEnabled = false;
                DVBCBarkerChannelComboBox.SelectedIndex = 0;
            }
          
            isDVBC_EIT_Type_Changed = true;
        }

        /// <summary>
        /// DVB-T counterpart of the DVB-C handler: non-BARKER types lock the channel list on "No
        /// barker".
        /// </summary>
        private void DVBTBarkerComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;

            if (GetSelectedItem(comboBox) == "BARKER")
            {
                DVBTBarkerChannelComboBox.IsEnabled = true;
            }
            else
            {
                DVBTBarkerChannelComboBox.IsEnabled = false;
                DVBTBarkerChannelComboBox.SelectedIndex = 0;
            }
            isDVBT_EIT_Type_Changed = true;
        }

        private void RB_DVBT_NIT_Standard_Click(object sender, RoutedEventArgs e)
        {
            is_DVBT_NIT_Standard_Changed = true;
        }

        private void RB_DVBC_NIT_Standard_Click(object sender, RoutedEventArgs e)
        {
            is_DVBC_NIT_Standard_Changed = true;
        }


        /// <summary>
        /// Any change of the selected barker output marks all three DVB-T barker parameters as new.
        /// </summary>
        private void DVBTBarkerChannelComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            isDVBT_Barker_Changed = true;
        }

        private void DVBCBarkerChannelComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            isDVBC_Barker_Changed = true;
        }

        private void IPBarkerComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            ComboBoxItem cmbBxI = (ComboBoxItem)comboBox.SelectedItem;
   
            if (((String)cmbBxI.Tag) == "BARKER")
            {
                EITBarkerIPTextBox.IsEnabled = true;
                EITBarkerPortTextBox.IsEnabled = true;
                EITBarkerIPTextBox.Text = LastKnownIpEITBarkerIP;
            }
            else
            {
                EITBarkerIPTextBox.IsEnabled = false;
                EITBarkerPortTextBox.IsEnabled = false;
                EITBarkerIPTextBox.Text = "0.0.0.0";
            }           
           
            isIPBarker_changed = true;

        }


    
    }
}
