/*
 * Runs the administrator settings dialog for a connected device. On opening it sends a
 * LoadAdminSettings request over the application's shared socket, fills the controls from the XML
 * reply, then requests the frontends list used for the time source. Edit handlers compare each
 * control with the loaded values, set change flags on one AdministratorSettingData object and
 * re-run CheckOKButton, which enables OK only when something changed and no illegal value is set.
 * OK sends one SaveSettings request built from those flags. Every reply arrives through
 * OnResponseRecieve, which dispatches on the command code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using MessageBoxControl;
using System.Net;
using System.IO;
using System.Xml.Serialization;
using TDXGui.DataModel;
using TDXGui.Dialogs;
using System.Collections.ObjectModel;

namespace TDXGui.Administrator
{
    public partial class AdministratorSettingDialog : ChildWindow
    {
        /// <summary>
        /// Holds both the loaded device values and the per-setting change flags. It becomes
        /// LayoutRoot's DataContext once the first LoadAdminSettings reply is processed, and
        /// SaveSettings reads the flags from it.
        /// </summary>
        AdministratorSettingData _administratorSettingData;

        /// <summary>
        /// Country and language codes as first loaded. The combo box handlers compare against
        /// these, so picking the original entry again clears the change flag instead of setting it.
        /// </summary>
        String _oldcountryindex;
        String _oldlanguageindex;
        /// <summary>
        /// Set just before the dialog closes itself after a successful reboot, or after a firmware
        /// change that reports Restart. The opener can read it through Restart once the dialog has
        /// closed.
        /// </summary>
        bool _restart = false;

        public bool Restart
        {
            get { return _restart; }
        }

        PrineriaResources _triaxresources = new PrineriaResources();
        /// <summary>
        /// Link address settings from the first IPAddresses entry of the last LoadAdminSettings
        /// reply, replaced by the link dialog's result when that differs. checkConfigIP tests the
        /// main address against its two main links.
        /// </summary>
        private DataModel.IPAddressSettings LoadedIPSettings;
        /// <summary>
        /// Only read by SaveSettings while ipSettingsChanged is true. That flag is set by the link
        /// dialog handler and is not cleared by a settings reload.
        /// </summary>
        private DataModel.IPAddressSettings newSettings;
        private bool ipSettingsChanged = false;

        /// <summary>
        /// Progress boxes kept so the matching reply in OnResponseRecieve can close them; each is
        /// set back to null once closed.
        /// </summary>
        private MessageBoxControl.PrineriaMessageBox savingLogMsgBox;
        private MessageBoxControl.PrineriaMessageBox FormattingMsgBox;
        /// <summary>
        /// Created on the first firmware list reply and reused afterwards, so its Closed handler is
        /// attached only once.
        /// </summary>
        ChangeFirmwareDialog _changefirmwaredialog;
        Stream _stream;
        /// <summary>
        /// Sets the texts for the current variant and fills in the version and language. It then
        /// subscribes to socket replies and requests the admin settings; most controls are filled
        /// later, by that reply.
        /// </summary>
        public AdministratorSettingDialog()
        {
            InitializeComponent();

            SaveDumpfileButton.NavigateUri = new Uri("http://" + ((App)App.Current).CurrentSocket.tdxHost + "/log");
            // The TDH variant swaps in its own texts and hides the time zone, IP setup, reserved
            // network and SNMP parts. Other variants keep SNMP disabled until a license in the
            // settings reply enables it.
            if (App.Current.Resources["Variant"].ToString() == "TDH")
            {
                Title = _triaxresources.Get("AdministratorSettingDialogTitle_TDH");
                TDXGUIVersionTextBox.Text = _triaxresources.Get("AdministratorSettingDialog_TDHGUI");
                ChangeLangTextBlock.Text = _triaxresources.Get("AdministratorSettingDialog_ChangeLanguage_TDH");
                ChangeCountryTextBlock.Text = _triaxresources.Get("AdministratorSettingDialog_ChangeCountry_TDH");
                InputModuleTimeZoneTextBlock.Text = _triaxresources.Get("AdministratorSettingDialog_TimeFrontend_TDH");
                TimeZoneExplainTextBlock.Text = _triaxresources.Get("AdministratorSettingDialog_Time_Source_TDH");
                TimeZoneObsoleteTextBlock.Visibility = System.Windows.Visibility.Collapsed;
                TimeZoneTextBlock.Visibility = System.Windows.Visibility.Collapsed;
                AutoTimeCheckBox.Visibility = System.Windows.Visibility.Collapsed;
                TimeZoneComboBox.Visibility = System.Windows.Visibility.Collapsed;
                ChangePasswordTextBlock.Text = _triaxresources.Get("AdministratorSettingDialog_ChangePassword_TDH");
                UniqueIDTextBlock.Text = _triaxresources.Get("AdministratorSettingDialog_SysID_TDH");
                IPSetupTextBlock.Visibility = System.Windows.Visibility.Collapsed;
                IPSetupButton.Visibility = System.Windows.Visibility.Collapsed;
                ReservedNetStackPanel.Visibility = System.Windows.Visibility.Collapsed;
                RebootTextBlock.Text = _triaxresources.Get("AdministratorSettingDialog_Rebootsystem_TDH");
                SNMP_Acc_Item.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                Title = _triaxresources.Get("AdministratorSettingDialogTitle");
                SNMP_Acc_Item.IsEnabled = false;
            }
            // The system and IP sections stay disabled until the LoadAdminSettings reply has
            // filled them; that reply branch enables both.
            Sys_Acc_Item.IsEnabled = false;
            IPAccordionItem.IsEnabled = false;

            _administratorSettingData = new AdministratorSettingData();
            _administratorSettingData.FirmwareVersion = ((App)App.Current).CurrentFirmwareVersion;

            // The version is taken from the assembly's full name. Its second comma-separated part
            // reads " Version=a.b.c.d", and only the text after '=' is kept.
            System.Reflection.Assembly current = System.Reflection.Assembly.GetExecutingAssembly();
            String[] assemblyNameParts = current.FullName.Split(',');
            String[] versionParts = assemblyNameParts[1].Split('=');
            _administratorSettingData.TDXGUIVersion = versionParts[1];

            // The baseline is stored before the combo box is set. The SelectionChanged event
            // raised by that selection therefore sees no difference and leaves IsLanguageChanged
            // false.
            _oldlanguageindex = _administratorSettingData.LanguageIndex = ((App)Application.Current).GetUILanguage();
            // The failsafe box starts hidden and unchecked; RebootMsgBox_OnMessageBoxClosed sends
            // its state as the Failsafe parameter.
            SetToFailsafeCheckBox.Visibility = System.Windows.Visibility.Collapsed;
            SetToFailsafeCheckBox.IsChecked = false;
            foreach (ComboBoxItem item in ChangeLanguageComboBox.Items)
            {
                if (item.Tag.ToString() == _administratorSettingData.LanguageIndex)
                {
                    ChangeLanguageComboBox.SelectedItem = item;
                    break;
                }
            }

            // The reply handler is attached before the request is sent, and the Closed lambda
            // detaches it. A new delegate for the same method and target compares equal, so the
            // removal matches the one added.
            TDXRequest request = new TDXRequest();
            request.CMD = Commands.LoadAdminSettings;

            ((App)App.Current).CurrentSocket.OnResponseRecieve += new TDXSocket.OnResponseRecieveEventHandler(OnResponseRecieve);
            this.Closed += (s, e) =>
                {
                    ((App)App.Current).CurrentSocket.OnResponseRecieve -= new TDXSocket.OnResponseRecieveEventHandler(OnResponseRecieve);
                };
            ((App)App.Current).CurrentSocket.SendRequest(request);
        }

        /// <summary>
        /// OK only sends the request. The dialog stays open until the SaveSettings reply reports
        /// success.
        /// </summary>
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            SaveSettings();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Cancel sends nothing, so edits made in the controls, including a language choice,
            // are dropped.
            this.DialogResult = false;
        }

        private void ChangeLanguageComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The Tag of the selected item is the language code. Choosing the loaded code again
            // resets the flag but leaves LanguageIndex at the last different choice; SaveSettings
            // then skips it because the flag is false.
            if (_oldlanguageindex != ((ComboBoxItem)ChangeLanguageComboBox.SelectedItem).Tag.ToString())
            {
                _administratorSettingData.LanguageIndex = ((ComboBoxItem)ChangeLanguageComboBox.SelectedItem).Tag.ToString();
                _administratorSettingData.IsLanguageChanged = true;
            }
            else
            {
                _administratorSettingData.IsLanguageChanged = false;
            }
            CheckOKButton();
        }

        private void ChangeCountryComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_oldcountryindex != ((ComboBoxItem)ChangeCountryComboBox.SelectedItem).Tag.ToString())
            {
                _administratorSettingData.CountryIndex = ((ComboBoxItem)ChangeCountryComboBox.SelectedItem).Tag.ToString();
                _administratorSettingData.IsCountryChanged = true;
            }
            else
            {
                _administratorSettingData.IsCountryChanged = false;
            }
            // The note depends only on the current selection, not on whether it differs from the
            // loaded country.
            if (((ComboBoxItem)ChangeCountryComboBox.SelectedItem).Tag.ToString() == "FR")
                French_default_descr.Visibility = System.Windows.Visibility.Visible;
            else
                French_default_descr.Visibility = System.Windows.Visibility.Collapsed;

            CheckOKButton();
        }

        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // The flag follows whether both new-password boxes match and are not empty, so two
            // cleared boxes count as no change.
            if (Password1.Password == Password2.Password && Password1.Password != "")
            {
                _administratorSettingData.IsPasswordChanged = true;
            }
            else
            {
                _administratorSettingData.IsPasswordChanged = false;
            }
            CheckOKButton();
        }

        private void CheckOKButton()
        {
            // OK is enabled only when at least one tracked setting changed and no illegal value is
            // set.
            if (_administratorSettingData.IsLanguageChanged || _administratorSettingData.IsCountryChanged || _administratorSettingData.IsPasswordChanged || _administratorSettingData.IsIPAdressChanged
                || _administratorSettingData.IsIPAdress1Changed || _administratorSettingData.IsIPAdress2Changed || _administratorSettingData.IsTimeZoneChanged || _administratorSettingData.IsIPReservedSubnetChanged || _administratorSettingData.isSNMPChanged
                || _administratorSettingData.isSNTPChanged || ipSettingsChanged)
            {
                // IllegalValue is set only by the reserved subnet handler, and cleared by a
                // settings reload or a valid subnet start. A bad subnet start therefore blocks
                // saving every other change as well.
                if (!_administratorSettingData.IllegalValue)
                {
                    OKButton.IsEnabled = true;
                }
                else
                {
                    OKButton.IsEnabled = false;
                }
            }
            else
            {
                    OKButton.IsEnabled = false;
            }
        }

        private void SaveDumpfileButton_Click(object sender, RoutedEventArgs e)
        {
            // Opens the device's /log page on the connected host in a new browser window with
            // toolbar and scrollbars.
            System.Windows.Browser.HtmlPage.Window.Navigate(new Uri("http://" + ((App)App.Current).CurrentSocket.tdxHost + "/log"), "_blank", "toolbar=1,menubar=0,resizable=1,scrollbars=1");
        }

        /// <summary>
        /// Dispatches on the reply's command code. A reply whose code matches no branch, or a
        /// Format reply while no progress box is open, is ignored.
        /// </summary>
        private void OnResponseRecieve(object sender, TDXResponse response)
        {
            if (response.CMD == Commands.LoadLog)
            {
                if (response.Error.Code == ErrorCode.None)
                {
                    if(savingLogMsgBox!=null)
                    {
                        savingLogMsgBox.Close();
                        savingLogMsgBox=null;
                    }
                        
                    // The log text is written to _stream as UTF-8 bytes and also shown in a viewer
                    // window.
                    string loadLogResult = response.Result;
                    var bytes = new System.Text.UTF8Encoding().GetBytes(loadLogResult);
                    _stream.Write(bytes, 0, bytes.Length);
                    new ViewLogFileWindow() { LogText = loadLogResult }.Show();
                }
                // The stream is closed whether or not the load succeeded.
                _stream.Close();
            }
            else if (response.CMD == Commands.LoadFrontendsListForTimezone)
            {
                // This reply answers the request chained from the LoadAdminSettings branch, so
                // FrontendSlot already holds the loaded slot when the match below runs.
                StringReader reader = new StringReader(response.Result);
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(FrontendsList));
                FrontendsList frontendsList = (FrontendsList)xmlSerializer.Deserialize(reader);

                _administratorSettingData.FrontEndsOnMainUnit = new ObservableCollection<FrontEndSlot>();
                foreach (FrontEndSlot feslot in frontendsList.Slots)
                {
                    // Only slots on unit "1" with hardware installed are offered. ToUpper makes
                    // "none" in any letter case count as not installed.
                    if (feslot.Unit == "1" && feslot.HWInstall.ToUpper() != "NONE")
                    {
                        _administratorSettingData.FrontEndsOnMainUnit.Add(feslot);
                    }
                }

                // Selects the entry whose Slot equals the loaded FrontendSlot, so
                // FrontendComboBox_SelectionChanged finds no difference and leaves
                // IsTimeZoneChanged unset.
                FrontendComboBox.ItemsSource = _administratorSettingData.FrontEndsOnMainUnit;
                foreach (FrontEndSlot item in FrontendComboBox.Items)
                {
                    if (item.Slot == _administratorSettingData.FrontendSlot)
                    {
                        FrontendComboBox.SelectedItem = item;
                        break;
                    }
                }
            }
            else if (response.CMD == Commands.LoadAdminSettings)
            {
                // This branch runs again after a successful activation code, so everything below
                // must tolerate a second pass. Change flags are reset, the format list is rebuilt
                // and the combo boxes are re-selected.
                StringReader reader = new StringReader(response.Result);

                XmlSerializer xmlSerializer = new XmlSerializer(typeof(AdminSettings));
                AdminSettings adminSettings = (AdminSettings)xmlSerializer.Deserialize(reader);

                // Only the first IPAddresses entry is used, so the reply is expected to carry at
                // least one.
                LoadedIPSettings = adminSettings.IPAddresses[0];
                
                // Sub unit format targets are offered only when the device reports them present.
                // A reload after a key activation first drops the ones added before.
                while (FormatComboBox.Items.Count > 1)
                    FormatComboBox.Items.RemoveAt(1);
                // Index 0 is the entry kept above. FormatButton_Click asks for confirmation only
                // when the selected Tag is "0", while the sub unit entries added here carry "1"
                // and "2" and format at once.
                FormatComboBox.SelectedIndex = 0;
                if ( LoadedIPSettings.Sub1Present)
                {
                    ComboBoxItem item = new ComboBoxItem();
                    item.Tag = "1";
                    item.Content = "Sub Unit 1";
                    FormatComboBox.Items.Add(item);
                }
                if (LoadedIPSettings.Sub2Present)
                {
                    ComboBoxItem item = new ComboBoxItem();
                    item.Tag = "2";
                    item.Content = "Sub Unit 2";
                    FormatComboBox.Items.Add(item);
                }


                // A connection type already stored on the App, as the link dialog handler does,
                // overrides the reported IsSwitchedNetwork. Only the exact text "switched" counts
                // as switched.
                if (((App)App.Current).CurrentConnectionType != null)
                {
                    LoadedIPSettings.IsSwitchedNetwork = ((App)App.Current).CurrentConnectionType == "switched";
                }

                // Addresses already in use, which SubnetTextBox_TextChanged checks against the
                // reserved range.
                _administratorSettingData.UsedIpPairs = adminSettings.IpPairs;

                // A reload resets validity and reboot state. CheckOKButton and the SaveSettings
                // reply read these flags.
                _administratorSettingData.IllegalValue = false;
                _administratorSettingData.isRebootRequired = false;
                _administratorSettingData.IPAdress = adminSettings.IPAdress;
                _administratorSettingData.Subnetmask = adminSettings.Subnetmask;
                _administratorSettingData.DefaultGateway = adminSettings.DefaultGateway;
                _administratorSettingData.DNSServer1 = adminSettings.DNSServer1;
                _administratorSettingData.DNSServer2 = adminSettings.DNSServer2;

                // SNTPString is "enabled,server1,server2", the same layout SaveSettings builds:
                // "1,a,b" enables SNTP with servers a and b. Missing parts leave the earlier
                // values. An empty string splits into one empty part, so SNTP reads as disabled.
                String[] SNTPString = adminSettings.SNTPString.Split(',');
                if(SNTPString.Length > 0)
                    _administratorSettingData.SNTPEnabled = (SNTPString[0] == "1");
                if (SNTPString.Length > 1)
                    _administratorSettingData.SNTPServer1 = SNTPString[1];
                if (SNTPString.Length > 2)
                    _administratorSettingData.SNTPServer2 = SNTPString[2];
                if (_administratorSettingData.SNTPEnabled)
                {
                    SNTPServer1TextBox.IsEnabled = true;
                    SNTPServer2TextBox.IsEnabled = true;                    
                }
                else
                {
                    SNTPServer1TextBox.IsEnabled = false;
                    SNTPServer2TextBox.IsEnabled = false;
                }

                _administratorSettingData.FlashInitialized = adminSettings.FlashInitialized;
                

                // The IP change flags are cleared so a reload, such as the one after a key
                // activation, starts with nothing pending.
                _administratorSettingData.IsIPAdressChanged = false;

                _administratorSettingData.IsIPAdress1Changed = false;
                _administratorSettingData.IsIPAdress2Changed = false;
                _administratorSettingData.ReservedSubnetIPStart = adminSettings.ReservedSubnetIP;
                ReservedSubnetStartTextBox.Text = _administratorSettingData.ReservedSubnetIPStart;

                // Reset after the start box is filled, so the reserved range counts as unchanged
                // after a reload.
                _administratorSettingData.IsIPReservedSubnetChanged = false;
                _administratorSettingData.TimeZone = adminSettings.Timezone;
                _administratorSettingData.FrontendSlot = adminSettings.FrontendSlot;

                _administratorSettingData.SNMPIP = adminSettings.SNMPIP;
                _administratorSettingData.SNMPPort = adminSettings.SNMPPort;
                _administratorSettingData.SNMPPortTrap = adminSettings.SNMPPortTrap;
                _administratorSettingData.SNMPCommunityString = adminSettings.SNMPCommunityString;

                // A time zone Tag of "0.0" is treated as automatic: the auto box is checked and
                // the manual list disabled, matching what CheckBox_Click does when the box is
                // ticked.
                if (adminSettings.Timezone == "0.0")
                {
                    AutoTimeCheckBox.IsChecked = true;
                    TimeZoneComboBox.IsEnabled = false;
                }
                else
                {
                    AutoTimeCheckBox.IsChecked = false;
                    TimeZoneComboBox.IsEnabled = true;
                }
                _administratorSettingData.IsTimeZoneChanged = false;


                _administratorSettingData.IsCountryChanged = false;
                // The baseline country is stored before the combo box is re-selected below. The
                // SelectionChanged raised there therefore keeps IsCountryChanged false.
                _administratorSettingData.CountryIndex = adminSettings.Country;
                _oldcountryindex = adminSettings.Country;
                _administratorSettingData.Serial = adminSettings.Serial;
                Serial_TextBox.Text = adminSettings.Serial;
                _administratorSettingData.SysID = adminSettings.ValidationId;
                SysID_TextBox.Text = adminSettings.ValidationId;

                // Each license becomes one display line. An ID of "4" with a positive quantity
                // also enables the SNMP section. A quantity that doesn't parse is swallowed by the
                // catch and leaves the section as it was; nothing here disables it again.
                ObservableCollection<string> licenseList = new ObservableCollection<string>();
                foreach (License license in adminSettings.LicenseList)
                {
                    licenseList.Add(BuildLicenseString(license.ID, license.Quantity));

                    try
                    {
                        if (license.ID == "4" && Int32.Parse(license.Quantity) > 0)
                        {
                            SNMP_Acc_Item.IsEnabled = true;
                        }
                    }
                    catch (Exception) { }
                    
                }
                Licenses.ItemsSource = licenseList;
                // Cleared so that a reload after a successful activation leaves the key box empty.
                Activation_key_Textbox.Text = "";
                // TimeZone was assigned above, so re-selecting the matching item raises no change
                // in TimeZoneComboBox_SelectionChanged.
                foreach (ComboBoxItem item in TimeZoneComboBox.Items)
                {
                    if (item.Tag.ToString() == _administratorSettingData.TimeZone)
                    {
                        TimeZoneComboBox.SelectedItem = item;
                        break;
                    }
                }
                foreach (ComboBoxItem item in ChangeCountryComboBox.Items)
                {
                    if (item.Tag.ToString() == _administratorSettingData.CountryIndex)
                    {
                        ChangeCountryComboBox.SelectedItem = item;
                        break;
                    }
                }

                // The sections are enabled only now that all loaded values are in place. The
                // DataContext is set afterwards, so controls bound under LayoutRoot pick up the
                // loaded values.
                Sys_Acc_Item.IsEnabled = true;
                IPAccordionItem.IsEnabled = true;
                LayoutRoot.DataContext = _administratorSettingData;
                CheckOKButton();

                // The frontends list is requested only after the admin settings arrive, because
                // its branch matches entries against the FrontendSlot set above.
                TDXRequest request = new TDXRequest();
                request.CMD = Commands.LoadFrontendsListForTimezone;
                ((App)App.Current).CurrentSocket.SendRequest(request);

            }
            else if (response.CMD == Commands.LoadFirmwareList)
            {
                StringReader reader = new StringReader(response.Result);

                XmlSerializer xmlSerializer = new XmlSerializer(typeof(FirmwareList));
                FirmwareList firmwarelist = (FirmwareList)xmlSerializer.Deserialize(reader);

                // The dialog is built once; later lists only replace its DataContext, which keeps
                // a single Closed subscription.
                if (_changefirmwaredialog == null)
                {
                    _changefirmwaredialog = new ChangeFirmwareDialog();
                    _changefirmwaredialog.Closed += new EventHandler(_changefirmwaredialog_Closed);
                }
                _changefirmwaredialog.DataContext = firmwarelist.Firmwares;
                _changefirmwaredialog.Show();
            }
            else if (response.CMD == Commands.SaveSettings)
            { 
                // An error reply does nothing here, so the dialog stays open with its edits for
                // another try.
                if (response.Error.Code == ErrorCode.None)
                {
                    // isRebootRequired is set by main address edits and by link dialog changes. It
                    // is cleared before the notice is shown.
                    if (_administratorSettingData.isRebootRequired)
                    {
                        _administratorSettingData.isRebootRequired = false;
                        string rebootText;
                        if (App.Current.Resources["Variant"].ToString() == "TDH")
                        {
                            rebootText = _triaxresources.Get("AdministratorSettingDialog_Reboot_Text_TDH");
                        }
                        else
                        {
                            rebootText = _triaxresources.Get("AdministratorSettingDialog_Reboot_Text");
                        }
                        MessageBoxControl.PrineriaMessageBox msgBox = new MessageBoxControl.PrineriaMessageBox(_triaxresources.Get("AdministratorSettingDialog_Reboot_Header"), rebootText, MessageBoxButtons.Ok, MessageBoxIcon.Information);
                        msgBox.Show();
                    }
                    // Setting DialogResult closes the ChildWindow.
                    this.DialogResult = true;
                }
            }
            else if (response.CMD == Commands.ChangePassword)
            {
                // The ChangePassword reply closes the dialog without checking its error code.
                this.DialogResult = true;
            }
            else if (response.CMD == Commands.Reboot)
            {
                // A failed reboot shows the device's error text and keeps the dialog open. Only a
                // successful one sets Restart and closes the dialog.
                if(response.Error.Code!=ErrorCode.None)
                {
                    string caption;
                    if (App.Current.Resources["Variant"].ToString() == "TDH")
                    {
                        caption = _triaxresources.Get("AdministratorSettingDialog_ErrorRebootBox_TDH");
                    }
                    else
                    {
                        caption = _triaxresources.Get("AdministratorSettingDialog_ErrorRebootBox");
                    }
                    MessageBoxControl.PrineriaMessageBox msgBox = new MessageBoxControl.PrineriaMessageBox(caption, response.Error.ErrorMessage, MessageBoxButtons.Ok, MessageBoxIcon.Error);
                    msgBox.Show();

                    return;
                }
                _restart = true;
                
                this.Close();
            }
            else if (response.CMD == Commands.SaveActivationCode)
            {
                // A successful activation triggers a full settings reload, which rebuilds the
                // license list and may enable the SNMP section. An error reply changes nothing.
                if (response.Error.Code == ErrorCode.None)
                {
                    TDXRequest request = new TDXRequest();
                    request.CMD = Commands.LoadAdminSettings;
                    ((App)App.Current).CurrentSocket.SendRequest(request);
                }
            }
            else if (response.CMD == Commands.Format && FormattingMsgBox!=null)
            {
                // Format replies only close the progress box opened by StartFormat; no result or
                // error is shown.
                FormattingMsgBox.Close();
                FormattingMsgBox = null;
            }
        }

        /// <summary>
        /// Turns a license ID and quantity into a display line: an ID n that matches no case, with
        /// quantity q, gives "Unknown license type (n) Quantity: q". The TDH variant names only
        /// Epg_Advanced and shows the others as unknown with their number; other variants do the
        /// reverse. A non-numeric ID leaves IDValue at 0 from TryParse and is switched on as 0.
        /// </summary>
        private String BuildLicenseString(String ID, String quant)
        {
            int IDValue;
            String output = "";

            if (!Int32.TryParse(ID, out IDValue))
                output = output ?? "";

            switch (IDValue)
            {
                case (int)LicenseFeatures.IpOutput:
                    if (App.Current.Resources["Variant"].ToString() == "TDH")
                    {
                        output = "Unknown license type (1)";
                    }
                    else
                    {
                        output = "IP output service";
                    }
                    break;
                case (int)LicenseFeatures.IpInput:
                    if (App.Current.Resources["Variant"].ToString() == "TDH")
                    {
                        output = "Unknown license type (2)";
                    }
                    else
                    {
                        output = "IP input service";
                    }
                    break;
                case (int)LicenseFeatures.AlternateEitSource:
                    if (App.Current.Resources["Variant"].ToString() == "TDH")
                    {
                        output = "Unknown license type (3)";
                    }
                    else
                    {
                        output = "Alternative EIT Source";
                    }
                    break;
                case (int)LicenseFeatures.SNMP:
                    if (App.Current.Resources["Variant"].ToString() == "TDH")
                    {
                        output = "Unknown license type (4)";
                    }
                    else
                    {
                        output = "SNMP";
                    }
                    break;
                case (int)LicenseFeatures.AC3:
                    if (App.Current.Resources["Variant"].ToString() == "TDH")
                    {
                        output = "Unknown license type (5)";
                    }
                    else
                    {
                        output = "AC3";
                    }
                    break;
                case (int)LicenseFeatures.Epg_Advanced:
                    if (App.Current.Resources["Variant"].ToString() == "TDH")
                    {
                        output = "EIT settings enabled";
                    }
                    else
                    {
                        output = "Unknown license type (6)";
                    }
                    break;
                default:
                    output = "Unknown license type (" + IDValue + ")";
                    break;
            }
            return output + " Quantity: " + quant;
        }

        /// <summary>
        /// Reacts only when the firmware dialog reports Restart. This dialog then closes too, with
        /// Restart set, so the opener sees it.
        /// </summary>
        void _changefirmwaredialog_Closed(object sender, EventArgs e)
        {
            ChangeFirmwareDialog dialog = sender as ChangeFirmwareDialog;
            if (dialog.Restart)
            {
                _restart = true;
                this.Close();
            }
        }

        /// <summary>
        /// Builds one request with a Param per setting, each paired with an IsNew flag. Language,
        /// country, password and time zone entries are always present and are sent empty with IsNew
        /// "false" when unchanged. The five main IP fields always carry their current values. Link
        /// addresses are added only after a link dialog change, and SNMP and SNTP entries only when
        /// changed.
        /// </summary>
        private void SaveSettings()
        {
            TDXRequest request = new TDXRequest();
            request.CMD = Commands.SaveSettings;
            // The UI language is switched locally before the request is sent, so it takes effect
            // even if the device then rejects the save.
            if (_administratorSettingData.IsLanguageChanged)
            {
                ((App)App.Current).SetUILanguage(_administratorSettingData.LanguageIndex);
                request.Params.Add(new Param() { Identify = "Language", Value = _administratorSettingData.LanguageIndex, Identify1 = "IsNew", Value1 = "true" });
            }
            else
            {
                request.Params.Add(new Param() { Identify = "Language", Value = "", Identify1 = "IsNew", Value1 = "false" });
            }

            if (_administratorSettingData.IsCountryChanged)
            {
                request.Params.Add(new Param() { Identify = "Country", Value = _administratorSettingData.CountryIndex, Identify1 = "IsNew", Value1 = "true" });
            }
            else
            {
                request.Params.Add(new Param() { Identify = "Country", Value = "", Identify1 = "IsNew", Value1 = "false" });
            }

            if (_administratorSettingData.IsPasswordChanged)
            {
                // Null passwords are sent as empty strings.
                request.Params.Add(new Param() { Identify = "Oldpassword", Value = _administratorSettingData.OldPassword == null ? "" : _administratorSettingData.OldPassword, Identify1 = "IsNew", Value1 = "true" });
                request.Params.Add(new Param() { Identify = "Newpassword", Value = _administratorSettingData.NewPassword == null ? "" : _administratorSettingData.NewPassword, Identify1 = "IsNew", Value1 = "true" });
            }
            else
            {
                request.Params.Add(new Param() { Identify = "Oldpassword", Value = "", Identify1 = "IsNew", Value1 = "false" });
                request.Params.Add(new Param() { Identify = "Newpassword", Value = "", Identify1 = "IsNew", Value1 = "false" });
            }

            // All five fields share IsIPAdressChanged, so editing any one of them marks the whole
            // group as new.
            request.Params.Add(new Param() { Identify = "IPAdress", Value = _administratorSettingData.IPAdress, Identify1 = "IsNew", Value1 = _administratorSettingData.IsIPAdressChanged ? "true" : "false" });
            request.Params.Add(new Param() { Identify = "Subnetmask", Value = _administratorSettingData.Subnetmask, Identify1 = "IsNew", Value1 = _administratorSettingData.IsIPAdressChanged ? "true" : "false" });            
            request.Params.Add(new Param() { Identify = "DefaultGateway", Value = _administratorSettingData.DefaultGateway, Identify1 = "IsNew", Value1 = _administratorSettingData.IsIPAdressChanged ? "true" : "false" });
            request.Params.Add(new Param() { Identify = "DNSServer1", Value = _administratorSettingData.DNSServer1, Identify1 = "IsNew", Value1 = _administratorSettingData.IsIPAdressChanged ? "true" : "false" });
            request.Params.Add(new Param() { Identify = "DNSServer2", Value = _administratorSettingData.DNSServer2, Identify1 = "IsNew", Value1 = _administratorSettingData.IsIPAdressChanged ? "true" : "false" });
            // Inside this block every IsNew value is "true", since the block itself is guarded by
            // ipSettingsChanged.
            if (ipSettingsChanged)
            {                
                request.Params.Add(new Param() { Identify = "MainLink1IP", Value = newSettings.MainLink1IP, Identify1 = "IsNew", Value1 = ipSettingsChanged ? "true" : "false" });
                request.Params.Add(new Param() { Identify = "MainLink1SubNet", Value = newSettings.MainLink1SubNet, Identify1 = "IsNew", Value1 = ipSettingsChanged ? "true" : "false" });
                request.Params.Add(new Param() { Identify = "MainLink2IP", Value = newSettings.MainLink2IP, Identify1 = "IsNew", Value1 = ipSettingsChanged ? "true" : "false" });
                request.Params.Add(new Param() { Identify = "MainLink2SubNet", Value = newSettings.MainLink2SubNet, Identify1 = "IsNew", Value1 = ipSettingsChanged ? "true" : "false" });
                request.Params.Add(new Param() { Identify = "MainAux1IP", Value = newSettings.MainAux1IP, Identify1 = "IsNew", Value1 = ipSettingsChanged ? "true" : "false" });
                request.Params.Add(new Param() { Identify = "MainAux1SubNet", Value = newSettings.MainAux1SubNet, Identify1 = "IsNew", Value1 = ipSettingsChanged ? "true" : "false" });
                request.Params.Add(new Param() { Identify = "MainAux2IP", Value = newSettings.MainAux2IP, Identify1 = "IsNew", Value1 = ipSettingsChanged ? "true" : "false" });
                request.Params.Add(new Param() { Identify = "MainAux2SubNet", Value = newSettings.MainAux2SubNet, Identify1 = "IsNew", Value1 = ipSettingsChanged ? "true" : "false" });
                request.Params.Add(new Param() { Identify = "Sub1Link1IP", Value = newSettings.Sub1Link1IP, Identify1 = "IsNew", Value1 = ipSettingsChanged ? "true" : "false" });
                request.Params.Add(new Param() { Identify = "Sub1Link1SubNet", Value = newSettings.Sub1Link1SubNet, Identify1 = "IsNew", Value1 = ipSettingsChanged ? "true" : "false" });
                request.Params.Add(new Param() { Identify = "Sub1Link2IP", Value = newSettings.Sub1Link2IP, Identify1 = "IsNew", Value1 = ipSettingsChanged ? "true" : "false" });
                request.Params.Add(new Param() { Identify = "Sub1Link2SubNet", Value = newSettings.Sub1Link2SubNet, Identify1 = "IsNew", Value1 = ipSettingsChanged ? "true" : "false" });
                request.Params.Add(new Param() { Identify = "Sub1Aux1IP", Value = newSettings.Sub1Aux1IP, Identify1 = "IsNew", Value1 = ipSettingsChanged ? "true" : "false" });
                request.Params.Add(new Param() { Identify = "Sub1Aux1SubNet", Value = newSettings.Sub1Aux1SubNet, Identify1 = "IsNew", Value1 = ipSettingsChanged ? "true" : "false" });
                request.Params.Add(new Param() { Identify = "Sub1Aux2IP", Value = newSettings.Sub1Aux2IP, Identify1 = "IsNew", Value1 = ipSettingsChanged ? "true" : "false" });
                request.Params.Add(new Param() { Identify = "Sub1Aux2SubNet", Value = newSettings.Sub1Aux2SubNet, Identify1 = "IsNew", Value1 = ipSettingsChanged ? "true" : "false" });
                request.Params.Add(new Param() { Identify = "Sub2Link1IP", Value = newSettings.Sub2Link1IP, Identify1 = "IsNew", Value1 = ipSettingsChanged ? "true" : "false" });
                request.Params.Add(new Param() { Identify = "Sub2Link1SubNet", Value = newSettings.Sub2Link1SubNet, Identify1 = "IsNew", Value1 = ipSettingsChanged ? "true" : "false" });
                request.Params.Add(new Param() { Identify = "Sub2Link2IP", Value = newSettings.Sub2Link2IP, Identify1 = "IsNew", Value1 = ipSettingsChanged ? "true" : "false" });
                request.Params.Add(new Param() { Identify = "Sub2Link2SubNet", Value = newSettings.Sub2Link2SubNet, Identify1 = "IsNew", Value1 = ipSettingsChanged ? "true" : "false" });
                request.Params.Add(new Param() { Identify = "Sub2Aux1IP", Value = newSettings.Sub2Aux1IP, Identify1 = "IsNew", Value1 = ipSettingsChanged ? "true" : "false" });
                request.Params.Add(new Param() { Identify = "Sub2Aux1SubNet", Value = newSettings.Sub2Aux1SubNet, Identify1 = "IsNew", Value1 = ipSettingsChanged ? "true" : "false" });
                request.Params.Add(new Param() { Identify = "Sub2Aux2IP", Value = newSettings.Sub2Aux2IP, Identify1 = "IsNew", Value1 = ipSettingsChanged ? "true" : "false" });
                request.Params.Add(new Param() { Identify = "Sub2Aux2SubNet", Value = newSettings.Sub2Aux2SubNet, Identify1 = "IsNew", Value1 = ipSettingsChanged ? "true" : "false" });
                request.Params.Add(new Param() { Identify = "DefaultGatewayLink", Value = newSettings.DefaultGatewayLink, Identify1 = "IsNew", Value1 = ipSettingsChanged ? "true" : "false" });
                request.Params.Add(new Param() { Identify = "IsSwitchedNetwork", Value = newSettings.IsSwitchedNetwork ? "true" : "false", Identify1 = "IsNew", Value1 = ipSettingsChanged ? "true" : "false" });
            }
            // The reserved range start is always sent. Its flag is true only after a valid start
            // was entered.
            request.Params.Add(new Param() { Identify = "ReservedSubnetIP", Value = _administratorSettingData.ReservedSubnetIPStart, Identify1 = "IsNew", Value1 = _administratorSettingData.IsIPReservedSubnetChanged ? "true" : "false" });

            // Timezone and FrontendSlot share IsTimeZoneChanged, which both the time zone and the
            // frontend selection set, so changing either one sends both.
            if (_administratorSettingData.IsTimeZoneChanged)
            {
                request.Params.Add(new Param() { Identify = "Timezone", Value = _administratorSettingData.TimeZone, Identify1 = "IsNew", Value1 = "true" });
                request.Params.Add(new Param() { Identify = "FrontendSlot", Value = _administratorSettingData.FrontendSlot, Identify1 = "IsNew", Value1 = "true" });
            }
            else
            {
                request.Params.Add(new Param() { Identify = "Timezone", Value = "", Identify1 = "IsNew", Value1 = "false" });
                request.Params.Add(new Param() { Identify = "FrontendSlot", Value = "", Identify1 = "IsNew", Value1 = "false" });
            }

            if (_administratorSettingData.isSNMPChanged)
            {
                request.Params.Add(new Param() { Identify = "SNMPIP", Value = _administratorSettingData.SNMPIP, Identify1 = "IsNew", Value1 = "true" });
                request.Params.Add(new Param() { Identify = "SNMPPort", Value = _administratorSettingData.SNMPPort, Identify1 = "IsNew", Value1 = "true" });
                request.Params.Add(new Param() { Identify = "SNMPPortTrap", Value = _administratorSettingData.SNMPPortTrap, Identify1 = "IsNew", Value1 = "true" });
                request.Params.Add(new Param() { Identify = "SNMPCommunityString", Value = _administratorSettingData.SNMPCommunityString, Identify1 = "IsNew", Value1 = "true" });
            }

            if (_administratorSettingData.isSNTPChanged)
            {
                // Built from the controls rather than the data object, in the
                // "enabled,server1,server2" layout that the load branch parses.
                String SNTPString = (bool)SNTPEnableCheckBox.IsChecked ? "1" : "0";
                SNTPString += "," + SNTPServer1TextBox.Text;
                SNTPString += "," + SNTPServer2TextBox.Text;
                request.Params.Add(new Param() { Identify = "SNTPString", Value = SNTPString, Identify1 = "IsNew", Value1 = "true" });
            }

            ((App)App.Current).CurrentSocket.SendRequest(request);
        }

        /// <summary>
        /// Only requests the list; the firmware dialog is shown from the LoadFirmwareList reply.
        /// </summary>
        private void ChangeFirmWare_Click(object sender, RoutedEventArgs e)
        {
            TDXRequest request = new TDXRequest();
            request.CMD = Commands.LoadFirmwareList;
            ((App)App.Current).CurrentSocket.SendRequest(request);
        }

        /// <summary>
        /// Asks for confirmation with variant-specific texts. The reboot request is sent from
        /// RebootMsgBox_OnMessageBoxClosed on Yes.
        /// </summary>
        private void RebootButton_Click(object sender, RoutedEventArgs e)
        {            
            List<string> buttons = new List<string>();
            buttons.Add(_triaxresources.Get("Neutral_Yes"));
            buttons.Add(_triaxresources.Get("Neutral_No"));
            string rebootTitle;
            string rebootMessage;
            if (App.Current.Resources["Variant"].ToString() == "TDH")
            {
                rebootTitle = _triaxresources.Get("AdministratorSettingDialog_RebootTitleMessageBox_TDH");
                rebootMessage = _triaxresources.Get("AdministratorSettingDialog_RebootMessageMessageBox_TDH");
            }
            else
            { 
                rebootTitle = _triaxresources.Get("AdministratorSettingDialog_RebootTitleMessageBox");
                rebootMessage = _triaxresources.Get("AdministratorSettingDialog_RebootMessageMessageBox");
            }
            MessageBoxControl.PrineriaMessageBox msgBox = new MessageBoxControl.PrineriaMessageBox(rebootTitle, rebootMessage, MessageBoxButtons.YesNo, buttons, MessageBoxIcon.Warning);
            msgBox.OnMessageBoxClosed += new PrineriaMessageBox.MessageBoxClosedDelegate(RebootMsgBox_OnMessageBoxClosed);
            msgBox.Show();
        }

        void RebootMsgBox_OnMessageBoxClosed(MessageBoxResult result)
        {
            if (result == MessageBoxResult.Yes)
            {
                TDXRequest request = new TDXRequest();
                request.CMD = Commands.Reboot;
                // The failsafe flag comes from SetToFailsafeCheckBox, which the constructor hides
                // and unchecks.
                request.Params.Add(new Param { Identify = "Failsafe", Value = (bool)SetToFailsafeCheckBox.IsChecked ? "true" : "false" });
                ((App)App.Current).CurrentSocket.SendRequest(request);
            }
        }

        /// <summary>
        /// The flag is only set here, never cleared when the original zone is picked again; the
        /// next settings reload resets it. Ticking the auto box selects the "0.0" item and so also
        /// lands here.
        /// </summary>
        private void TimeZoneComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_administratorSettingData.TimeZone != ((ComboBoxItem)TimeZoneComboBox.SelectedItem).Tag.ToString())
            {
                _administratorSettingData.TimeZone = ((ComboBoxItem)TimeZoneComboBox.SelectedItem).Tag.ToString();
                _administratorSettingData.IsTimeZoneChanged = true;
            }
            CheckOKButton();
        }

        /// <summary>
        /// A null selection is replaced by the first entry, which assumes the list holds at least
        /// one slot. Picking a different slot counts as a time zone change, because SaveSettings
        /// sends FrontendSlot together with the time zone.
        /// </summary>
        private void FrontendComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (FrontendComboBox.SelectedItem == null)
                FrontendComboBox.SelectedItem = FrontendComboBox.Items[0];

            if (_administratorSettingData.FrontendSlot != ((FrontEndSlot)FrontendComboBox.SelectedItem).Slot)
            {
                _administratorSettingData.FrontendSlot = ((FrontEndSlot)FrontendComboBox.SelectedItem).Slot;
                _administratorSettingData.IsTimeZoneChanged = true;
            }
            CheckOKButton();
        }

        /// <summary>
        /// Rechecks all five main address boxes on each edit, copies differing values into the
        /// data, and flags a change and a reboot. Only the IP address is validated. Outside the TDH
        /// variant it is refused with a message when it lies in the network of main link 1 or 2,
        /// and the data keeps the previous value. A partly typed address fails to parse, counts as
        /// no collision and is accepted.
        /// </summary>
        private void IPSettingsTextbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_administratorSettingData.IPAdress != this.IPAdressTextbox.Text)
            {
                string errorMsg;
                if (checkConfigIP(this.IPAdressTextbox.Text,out errorMsg) || App.Current.Resources["Variant"].ToString() == "TDH")
                {
                    _administratorSettingData.IPAdress = this.IPAdressTextbox.Text;
                    _administratorSettingData.IsIPAdressChanged = true;
                    _administratorSettingData.isRebootRequired = true;
                }
                else
                {
                    MessageBoxControl.PrineriaMessageBox msgBox = new MessageBoxControl.PrineriaMessageBox(_triaxresources.Get("LinkIpSettings_Invalid_IPaddress"), errorMsg, MessageBoxButtons.Ok, MessageBoxIcon.Error);
                    msgBox.Show();
                }
            }
            if (_administratorSettingData.Subnetmask != this.SubnetTextbox.Text)
            {
                _administratorSettingData.Subnetmask = this.SubnetTextbox.Text;
                _administratorSettingData.IsIPAdressChanged = true;
                _administratorSettingData.isRebootRequired = true;
            }
            if (_administratorSettingData.DefaultGateway != this.DefaultGatewayTextbox.Text)
            {
                _administratorSettingData.DefaultGateway = this.DefaultGatewayTextbox.Text;
                _administratorSettingData.IsIPAdressChanged = true;
                _administratorSettingData.isRebootRequired = true;
            }
            if (_administratorSettingData.DNSServer1 != this.DNSServer1Textbox.Text)
            {
                _administratorSettingData.DNSServer1 = this.DNSServer1Textbox.Text;
                _administratorSettingData.IsIPAdressChanged = true;
                _administratorSettingData.isRebootRequired = true;
            }
            if (_administratorSettingData.DNSServer2 != this.DNSServer2Textbox.Text)
            {
                _administratorSettingData.DNSServer2 = this.DNSServer2Textbox.Text;
                _administratorSettingData.IsIPAdressChanged = true;
                _administratorSettingData.isRebootRequired = true;
            }
            CheckOKButton();
        }

        /// <summary>
        /// Returns false, with a message naming link 1 or 2, when ip falls in that link's network.
        /// Link 1 is tested first, so an address in both networks reports link 1. The check uses
        /// the current LoadedIPSettings, which the link dialog may have replaced.
        /// </summary>
        private bool checkConfigIP(string ip, out string errMsg)
        {
            errMsg = "";
            if (IsIPAddressOnSameNetwork(ip, LoadedIPSettings.MainLink1IP, LoadedIPSettings.MainLink1SubNet))
            {
                errMsg = String.Format(_triaxresources.Get("AdministratorSettingDialog_IP_Collide_link"),1);
                return false;
            }
            if (IsIPAddressOnSameNetwork(ip, LoadedIPSettings.MainLink2IP, LoadedIPSettings.MainLink2SubNet))
            {
                errMsg = String.Format(_triaxresources.Get("AdministratorSettingDialog_IP_Collide_link"), 2);
                return false;
            }
            return true;
        }

        private bool IsIPAddressOnSameNetwork(string ip1, string ip2, string netmask)
        {
            //IP address format: xx.xx.xxx.xxx
            try
            {
                IPAddress ipAddress1 = IPAddress.Parse(ip1);
                IPAddress subnet = IPAddress.Parse(netmask);
                IPAddress ipAddress2 = IPAddress.Parse(ip2);

                byte[] ipAdd1 = ipAddress1.GetAddressBytes();
                byte[] sub = subnet.GetAddressBytes();
                byte[] ipAdd2 = ipAddress2.GetAddressBytes();

                return (ipAdd1[0] & sub[0]) == (ipAdd2[0] & sub[0]) &&
                       (ipAdd1[1] & sub[1]) == (ipAdd2[1] & sub[1]) &&
                       (ipAdd1[2] & sub[2]) == (ipAdd2[2] & sub[2]) &&
                       (ipAdd1[3] & sub[3]) == (ipAdd2[3] & sub[3]);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Sends the key as typed. The reply branch reloads the settings on success and does
        /// nothing on error.
        /// </summary>
        private void Activate_key_Button_Click(object sender, RoutedEventArgs e)
        {
            TDXRequest request = new TDXRequest();

            request.CMD = Commands.SaveActivationCode;
            request.Params.Add(new DataModel.Param { Identify = "ActivationCode", Value = Activation_key_Textbox.Text });

            ((App)App.Current).CurrentSocket.SendRequest(request);
        }

        /// <summary>
        /// Validates the reserved range start; the range spans 512 addresses. The four octets are
        /// packed into one number, 511 is added and the result is unpacked: start octets 239,1,0,0
        /// give end octets 239,1,1,255. The start is accepted when its first octet is at least 224
        /// and the first end octet is at most 239. A start whose range runs past 239 in the first
        /// octet is therefore refused.
        /// </summary>
        private void SubnetTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            bool isOk = false;
            String endIp = "N/A";
            IPAddress ip;
            if (IPAddress.TryParse(ReservedSubnetStartTextBox.Text, out ip))
            {
                long first = 0;
                long last = 0;
                UInt32[] octets = {0,0,0,0};
                String[] strSplitArr = ReservedSubnetStartTextBox.Text.Split('.');
                if (strSplitArr.Count() == 4)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        octets[i] = UInt32.Parse(strSplitArr[i]);
                    }
                    // Each octet is shifted into its byte position of the packed value, highest
                    // octet first.
                    first = octets[3] + (octets[2] << 8) + (octets[1] << 16) + (octets[0] << 24);
                    last = first + 511;

                    // The byte casts keep the low eight bits of each shifted value, recovering one
                    // octet at a time.
                    Byte one = (Byte)(last >> 24);
                    Byte two = (Byte)(last >> 16);
                    Byte three = (Byte)(last >> 8);
                    Byte four = (Byte)(last);
                    endIp = one + "." + two + "." + three + "." + four;
                    if (octets[0] >= 224 && one <= 239) //224.0.0.0-239.255.255.255 (reserved network)
                    {
                        isOk = true;
                    }

                    // A used address inside the range only raises a warning, for the first one
                    // found. It doesn't change isOk, so the range can still be saved.
                    foreach (IpSourcePair ipPair in _administratorSettingData.UsedIpPairs)
                    {
                        long ipVal = 0;
                        string[] usedIPParts = ipPair.IP.Split('.');
                        if (usedIPParts.Count() == 4)
                        {
                            for (int i = 0; i < 4; i++)
                            {
                                // Uses the same packing as the start address, so the values
                                // compare directly against first and last.
                                ipVal += UInt32.Parse(usedIPParts[i]) << ((3 - i) * 8);
                            }
                            if (ipVal >= first && ipVal <= last)
                            {
                                string msgText = ipPair.Source + " uses IP address in reserved range (" + ipPair.IP + ")";
                                MessageBoxControl.PrineriaMessageBox msgBox = new MessageBoxControl.PrineriaMessageBox(_triaxresources.Get("AdministratorSettingDialog_WarnReservedIPUsed"), msgText, MessageBoxButtons.Ok, MessageBoxIcon.Error);
                                msgBox.Show();
                                break;
                            }
                        }
                    }
                }
            }
            
            // A valid start sets IllegalValue false and an invalid one sets it true, which
            // CheckOKButton uses to block OK. An invalid start also turns the IP section title and
            // the end box red and shows N/A.
            if (isOk)
            {
                IPAccordionItemText.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);

                _administratorSettingData.IsIPReservedSubnetChanged = true;
                _administratorSettingData.ReservedSubnetIPStart = ReservedSubnetStartTextBox.Text;
                ReservedSubnetEndTextBox.Text = endIp;
                ReservedSubnetEndTextBox.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                _administratorSettingData.IllegalValue = false;
                _administratorSettingData.IsIPReservedSubnetChanged = true;
                
            }
            else
            {
                IPAccordionItemText.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                _administratorSettingData.IsIPReservedSubnetChanged = false;
                ReservedSubnetEndTextBox.Text = "N/A";
                ReservedSubnetEndTextBox.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                _administratorSettingData.IllegalValue = true;
            }
            CheckOKButton();
        }

        /// <summary>
        /// The link dialog works on a new settings object built from LoadedIPSettings and gets the
        /// current main address and subnet texts. Its OK raises
        /// LinkIPSettingsWindow_OnOkButtonClicked.
        /// </summary>
        private void IPSetupButton_Click(object sender, RoutedEventArgs e)
        {
            IPAddressSettings ipSettings = new IPAddressSettings(LoadedIPSettings);
            LinkIPSettingsWindow linkIPSettingsWindow = new LinkIPSettingsWindow(ipSettings, IPAdressTextbox.Text, SubnetTextbox.Text);
            linkIPSettingsWindow.OnOkButtonClicked += new OnOkButtonClick(LinkIPSettingsWindow_OnOkButtonClicked);
            linkIPSettingsWindow.Show();
        }

        /// <summary>
        /// Changes are detected with isEqual against the loaded settings. A difference marks a
        /// reboot, makes the new settings the loaded ones so later address checks use them, and
        /// stores the connection type on the App, where the load branch reads it back. newSettings
        /// is kept even when equal, but is only sent while ipSettingsChanged is set.
        /// </summary>
        private void LinkIPSettingsWindow_OnOkButtonClicked(object sender, IPSettingsEventArgs e)
        {
            newSettings = e.settings;
            if (!newSettings.isEqual(LoadedIPSettings))
            {
                ipSettingsChanged = true;
                _administratorSettingData.isRebootRequired=true;
                LoadedIPSettings = newSettings;
                ((App)App.Current).CurrentConnectionType = newSettings.IsSwitchedNetwork ? "switched" : "direct";
            }
            CheckOKButton();
        }

        /// <summary>
        /// Ticking selects the "0.0" item and locks the list; TimeZoneComboBox_SelectionChanged
        /// records that as a change if it differs. Unticking only unlocks the list and keeps the
        /// current selection.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if ((bool)cb.IsChecked)
            {
                foreach (ComboBoxItem item in TimeZoneComboBox.Items)
                {
                    if (item.Tag.ToString() == "0.0")
                    {
                        TimeZoneComboBox.SelectedItem = item;
                        break;
                    }
                }
                TimeZoneComboBox.IsEnabled = false;
            }
            else
            {
                TimeZoneComboBox.IsEnabled = true;
            }
        }

        /// <summary>
        /// A valid four-part address sets isSNMPChanged and a grey border. An invalid one only gets
        /// a red border and leaves any earlier flag set. The split count refuses shortened forms
        /// that IPAddress.TryParse still accepts, such as a single number.
        /// </summary>
        private void SNMPTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_administratorSettingData.SNMPIP != SNMPIPTextBox.Text)
            {
                TextBox tb = sender as TextBox;
                IPAddress ip;
                string[] strSplitArr = tb.Text.Split('.');
                if (IPAddress.TryParse(tb.Text, out ip) && strSplitArr.Count() == 4)
                {
                    _administratorSettingData.isSNMPChanged = true;                    
                    tb.BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.Gray);
                }
                else
                {                    
                    tb.BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.Red);
                }
            }
            CheckOKButton();
        }

        /// <summary>
        /// isSNTPChanged is raised when the box differs from the loaded state and isn't cleared
        /// when the box is set back. The server boxes follow the box, so they can be edited only
        /// with SNTP on.
        /// </summary>
        private void CheckBox_Click_SNTP(object sender, RoutedEventArgs e)
        {
            CheckBox cb;
            if (_administratorSettingData.SNTPEnabled != (bool)SNTPEnableCheckBox.IsChecked)
            {
                _administratorSettingData.isSNTPChanged = true;
            }
            cb = sender as CheckBox;
            if ((bool)cb.IsChecked)
            {
                SNTPServer1TextBox.IsEnabled = true;
                SNTPServer2TextBox.IsEnabled = true;
            }
            else
            {
                SNTPServer1TextBox.IsEnabled = false;
                SNTPServer2TextBox.IsEnabled = false;
            }
            CheckOKButton();
        }

        /// <summary>
        /// Any difference from the loaded servers sets the flag. SaveSettings reads the texts
        /// themselves later.
        /// </summary>
        private void SNTPServerTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if ((_administratorSettingData.SNTPServer1 != SNTPServer1TextBox.Text) || (_administratorSettingData.SNTPServer2 != SNTPServer2TextBox.Text))
            {
                _administratorSettingData.isSNTPChanged = true;
            }
            CheckOKButton();
        }

        /// <summary>
        /// An empty box is accepted as a way to clear a DNS server; a non-empty one must be a
        /// four-part address. Acceptance only sets IsIPAdressChanged and a grey border. An invalid
        /// entry gets a red border and doesn't block OK.
        /// </summary>
        private void DNSServerTextbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if ((_administratorSettingData.DNSServer1 != DNSServer1Textbox.Text) || (_administratorSettingData.DNSServer2 != DNSServer2Textbox.Text) || (tb.Text.Length==0)) 
            {                
                IPAddress ip;
                string[] strSplitArr = tb.Text.Split('.');
                if ((IPAddress.TryParse(tb.Text, out ip) && strSplitArr.Count() == 4) || (tb.Text.Length == 0))
                {
                    _administratorSettingData.IsIPAdressChanged = true;
                    tb.BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.Gray);
                }
                else
                {
                    tb.BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.Red);
                }                
            }
            CheckOKButton();
        }

        /// <summary>
        /// The entry with Tag "0" asks for confirmation first, with a warning text chosen by
        /// FlashInitialized; any other FlashInitialized value gets the plain information text. Sub
        /// unit entries start formatting at once.
        /// </summary>
        private void FormatButton_Click(object sender, RoutedEventArgs e)
        {
            if (((ComboBoxItem)FormatComboBox.SelectedItem).Tag.ToString() == "0")
            {                
                List<string> buttons = new List<string>();
                buttons.Add(_triaxresources.Get("Neutral_Yes"));
                buttons.Add(_triaxresources.Get("Neutral_No"));

                MessageBoxControl.PrineriaMessageBox msgBox;
                switch (_administratorSettingData.FlashInitialized)
                {
                    case ((int)FlashType.DataFlash):                        
                            msgBox = new MessageBoxControl.PrineriaMessageBox(_triaxresources.Get("Warning_Dialog_Title"), _triaxresources.Get("AdministratorSettingDialog_Format_Uninitialized_DataFlash_MessageBox"), MessageBoxButtons.YesNo, buttons, MessageBoxIcon.Exclamation);
                        break;
                    case ((int)FlashType.FlashGuiSettings):                        
                            msgBox = new MessageBoxControl.PrineriaMessageBox(_triaxresources.Get("Warning_Dialog_Title"), _triaxresources.Get("AdministratorSettingDialog_Format_Uninitialized_Gui_Flash_MessageBox"), MessageBoxButtons.YesNo, buttons, MessageBoxIcon.Exclamation);
                        break;
                    case ((int)FlashType.Both):                        
                            msgBox = new MessageBoxControl.PrineriaMessageBox(_triaxresources.Get("Warning_Dialog_Title"), _triaxresources.Get("AdministratorSettingDialog_Format_Uninitialized_Both_Flash_MessageBox"), MessageBoxButtons.YesNo, buttons, MessageBoxIcon.Exclamation);
                        break;
                    default:                        
                            msgBox = new MessageBoxControl.PrineriaMessageBox(_triaxresources.Get("Information_Dialog_Title"), _triaxresources.Get("AdministratorSettingDialog_FormatMessageMessageBox"), MessageBoxButtons.YesNo, buttons, MessageBoxIcon.Information);
                        break;
                }
                

                msgBox.OnMessageBoxClosed += new PrineriaMessageBox.MessageBoxClosedDelegate(FormatMsgBox_OnMessageBoxClosed);
                msgBox.Show();
            }
            else
            {
                StartFormat();
            }
        }

        /// <summary>
        /// Formatting starts only on Yes; any other answer drops the request.
        /// </summary>
        void FormatMsgBox_OnMessageBoxClosed(MessageBoxResult result)
        {
            if (result == MessageBoxResult.Yes)
            {
                StartFormat();
            }
        }

        /// <summary>
        /// The progress box is disabled so its button can't be used while formatting runs, and it
        /// is kept in FormattingMsgBox for the Format reply to close. The unit sent is the Tag of
        /// the current FormatComboBox selection.
        /// </summary>
        private void StartFormat()
        {
            string FormatingMsgText = _triaxresources.Get("AdministratorSettingDialog_Formating_Text");
            FormattingMsgBox = new PrineriaMessageBox(_triaxresources.Get("AdministratorSettingDialog_Formating_Title"), FormatingMsgText, MessageBoxButtons.Ok, MessageBoxIcon.Information);
            FormattingMsgBox.IsEnabled = false;
            FormattingMsgBox.Show();

            TDXRequest tdxrequest = new TDXRequest();

            tdxrequest.CMD = Commands.Format;
            tdxrequest.Params.Add(new Param { Identify = "WhichUnit", Value = ((ComboBoxItem)FormatComboBox.SelectedItem).Tag.ToString() });

            ((App)App.Current).CurrentSocket.SendRequest(tdxrequest);
        }
    }
}
