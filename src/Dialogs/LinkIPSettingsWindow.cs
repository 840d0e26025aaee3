/*
 * Edits the link and subnet addresses of a main unit and up to two sub units in a modal child
 * window, in either switched or direct wiring mode. The constructor builds a default set with
 * fixed link addresses while copying aux values and presence flags from the caller's settings,
 * then binds the layout root to the caller's settings object. The radio button handlers swap which
 * settings object the form binds to, and enable or disable text boxes through enableSettings and
 * the SetSubUnit helpers. Lost-focus handlers color each address box red or gray as it is edited.
 * OK runs the reachability checks, raises OnOkButtonClicked with the bound settings and closes the
 * dialog.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using TDXGui.Administrator;
using TDXGui.DataModel;


namespace TDXGui.Dialogs
{
    public partial class LinkIPSettingsWindow : ChildWindow
    {
        /// <summary>
        /// OrigIPSettings holds the object passed in by the caller, DefaultSettings holds the
        /// direct-mode defaults built in the constructor, and WorkingIPSettings is whichever of the
        /// two the form is currently bound to and validated against.
        /// </summary>
        IPAddressSettings OrigIPSettings, WorkingIPSettings = new IPAddressSettings(), DefaultSettings = new IPAddressSettings();
        /// <summary>
        /// Address and mask of the configuration port, used only by checkCollisionConfPort to
        /// reject link addresses on that port's network.
        /// </summary>
        string confPortIP, confPortSubnet;

        /// <summary>
        /// Raised from OKButton_Click only after validation passes, carrying the settings object
        /// the form was bound to at that moment.
        /// </summary>
        public event OnOkButtonClick OnOkButtonClicked;

        // Resources class to allow for localized string content
        PrineriaResources _triaxresources = new PrineriaResources();

        /// <summary>
        /// ips supplies the current settings and the aux and presence values for the defaults;
        /// confIP and confSubnet are kept for the configuration port collision check.
        /// </summary>
        public LinkIPSettingsWindow(IPAddressSettings ips, string confIP, string confSubnet)
        {
            // Must run before the text boxes and radio buttons below are touched, because they are
            // created by the generated layout code.
            InitializeComponent();

            this.confPortIP = confIP;
            this.confPortSubnet = confSubnet;

            // Link addresses and masks of the defaults are fixed values, while every aux address,
            // aux mask and presence flag is taken from ips, so switching to direct mode resets
            // only the link fields.
            DefaultSettings.MainLink1IP = "192.168.1.3";
            DefaultSettings.MainLink1SubNet = "255.255.255.0";
            DefaultSettings.MainLink2IP = "192.168.2.3";
            DefaultSettings.MainLink2SubNet = "255.255.255.0";
            DefaultSettings.MainAux1IP = ips.MainAux1IP;
            DefaultSettings.MainAux1SubNet = ips.MainAux1SubNet;
            DefaultSettings.MainAux1Present = ips.MainAux1Present;
            DefaultSettings.MainAux2IP = ips.MainAux2IP;
            DefaultSettings.MainAux2SubNet = ips.MainAux2SubNet;
            DefaultSettings.MainAux2Present = ips.MainAux2Present;
            DefaultSettings.Sub1Present = ips.Sub1Present;
            DefaultSettings.Sub1Link1IP = "192.168.1.1";
            DefaultSettings.Sub1Link1SubNet = "255.255.255.0";
            DefaultSettings.Sub1Link2IP = "192.168.3.1";
            DefaultSettings.Sub1Link2SubNet = "255.255.255.0";
            DefaultSettings.Sub1Aux1IP = ips.Sub1Aux1IP;
            DefaultSettings.Sub1Aux1SubNet = ips.Sub1Aux1SubNet;
            // An aux port counts as present only when its sub unit is present too; for example
            // Sub1Present false with Sub1Aux1Present true gives false here.
            DefaultSettings.Sub1Aux1Present = ips.Sub1Present && ips.Sub1Aux1Present;
            DefaultSettings.Sub1Aux2IP = ips.Sub1Aux2IP;
            DefaultSettings.Sub1Aux2SubNet = ips.Sub1Aux2SubNet;
            DefaultSettings.Sub1Aux2Present = ips.Sub1Present && ips.Sub1Aux2Present;
            DefaultSettings.Sub2Present = ips.Sub2Present;
            DefaultSettings.Sub2Link1IP = "192.168.2.2";
            DefaultSettings.Sub2Link1SubNet = "255.255.255.0";
            DefaultSettings.Sub2Link2IP = "192.168.3.2";
            DefaultSettings.Sub2Link2SubNet = "255.255.255.0";
            DefaultSettings.Sub2Aux1Present = ips.Sub2Present && ips.Sub2Aux1Present;
            DefaultSettings.Sub2Aux1IP = ips.Sub2Aux1IP;
            DefaultSettings.Sub2Aux1SubNet = ips.Sub2Aux1SubNet;
            DefaultSettings.Sub2Aux2IP = ips.Sub2Aux2IP;
            DefaultSettings.Sub2Aux2SubNet = ips.Sub2Aux2SubNet;
            DefaultSettings.Sub2Aux2Present = ips.Sub2Present && ips.Sub2Aux2Present;
            // The default gateway is used by validateIPsOrGateway as the second way two links can
            // reach each other.
            DefaultSettings.DefaultGatewayLink = "192.168.0.1";

            OrigIPSettings = ips;
            
            // Tooltips show the fixed default only for the six link address boxes; aux and subnet
            // boxes get none.
            ToolTipService.SetToolTip(MainLink1IPTextBox, "Default: " + DefaultSettings.MainLink1IP);
            ToolTipService.SetToolTip(MainLink2IPTextBox, "Default: " + DefaultSettings.MainLink2IP);
            ToolTipService.SetToolTip(Sub1Link1IPTextBox, "Default: " + DefaultSettings.Sub1Link1IP);
            ToolTipService.SetToolTip(Sub1Link2IPTextBox, "Default: " + DefaultSettings.Sub1Link2IP);
            ToolTipService.SetToolTip(Sub2Link1IPTextBox, "Default: " + DefaultSettings.Sub2Link1IP);
            ToolTipService.SetToolTip(Sub2Link2IPTextBox, "Default: " + DefaultSettings.Sub2Link2IP);

            // The initial mode comes from the caller's IsSwitchedNetwork flag.
            if (ips.IsSwitchedNetwork) SwitchRB.IsChecked = true;
            else DirectRB.IsChecked = true;

            // Whatever the radio selection above did, the form ends up bound to the caller's own
            // settings object, so edits go into ips.
            WorkingIPSettings = OrigIPSettings;
            this.LayoutRoot.DataContext = WorkingIPSettings;
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // Receives the error text from whichever check fails first.
            string stringOutput;
            // Check if this the Direct Settings IP conditions
            if (WorkingIPSettings.IsSwitchedNetwork && !validateValuesOK(out stringOutput))
            {
                // Reachability is validated only when the bound settings are in switched mode;
                // direct mode skips straight to the uniqueness check.
                MessageBoxControl.PrineriaMessageBox message = new MessageBoxControl.PrineriaMessageBox(_triaxresources.Get("LinkIpSettings_Invalid_IPaddress"),
                    stringOutput, 
                    MessageBoxControl.MessageBoxButtons.Ok, MessageBoxControl.MessageBoxIcon.Error);
                message.Show();
                // Returning leaves the dialog open so the user can correct the values.
                return;
            }

            // A returned duplicate string is inserted into the localized duplicate template before
            // being shown.
            if (!checkUniqueness(WorkingIPSettings.getListOfIpAddresses(), out stringOutput))
            {
                stringOutput = String.Format(_triaxresources.Get("LinkIpSettings_Duplicate_IPaddress"), stringOutput);
                MessageBoxControl.PrineriaMessageBox message = new MessageBoxControl.PrineriaMessageBox(_triaxresources.Get("LinkIpSettings_Invalid_IPaddress"),
                    stringOutput, MessageBoxControl.MessageBoxButtons.Ok, MessageBoxControl.MessageBoxIcon.Error);
                message.Show();
                return;
            }

            // The event is raised only when a handler is attached, but the dialog closes either
            // way.
            if (OnOkButtonClicked != null)
            {
                IPSettingsEventArgs eventArgs = new IPSettingsEventArgs();
                eventArgs.settings = WorkingIPSettings;
                OnOkButtonClicked(this, eventArgs);
            }
            // Setting DialogResult closes the child window; true tells the caller the values were
            // accepted.
            this.DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Closes without raising OnOkButtonClicked, so no settings are handed back through the
            // event.
            this.DialogResult = false;
        }

        /// <summary>
        /// Selects the first item whose Tag text equals value, comparing ordinally; if none matches
        /// it selects the first item, and an empty combo box gets a null selection.
        /// </summary>
        void UpdateCmbbxIndex(ComboBox comboBox, string value)
        {
            bool found = false;
            bool firstIteration = true;
            ComboBoxItem firstItem = null;

            foreach (ComboBoxItem cmbbxItem in comboBox.Items)
            {
                // Remembers the first item during the same pass so the fallback needs no second
                // loop.
                if (firstIteration)
                {
                    firstItem = cmbbxItem;
                    firstIteration = false;
                }

                if (cmbbxItem.Tag.ToString() == value)
                {
                    found = true;
                    comboBox.SelectedItem = cmbbxItem;
                    // Stops at the first match, so with duplicate tags the earliest item wins.
                    break;
                }
            }

            if (!found)
            {
                comboBox.SelectedItem = firstItem;
            }

        }

        private void SwitchRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // Switched mode rebinds to the caller's settings, so values typed there earlier
            // reappear.
            WorkingIPSettings = OrigIPSettings;
            WorkingIPSettings.IsSwitchedNetwork = true;
            enableSettings(true);
            // Re-setting DataContext makes every bound box show the newly chosen settings object.
            this.LayoutRoot.DataContext = WorkingIPSettings;

            // Only one of the two wiring diagrams is shown at a time.
            SwitchedDrawingCanvas.Visibility = Visibility.Visible;
            DirectDrawingCanvas.Visibility = Visibility.Collapsed;
        }

        private void DirectRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // Direct mode binds to the constructor's defaults, so the fixed link addresses are
            // shown and the caller's link values are left out of the form.
            WorkingIPSettings = DefaultSettings;
            WorkingIPSettings.IsSwitchedNetwork = false;
            enableSettings(false);
            this.LayoutRoot.DataContext = WorkingIPSettings;

            SwitchedDrawingCanvas.Visibility = Visibility.Collapsed;
            DirectDrawingCanvas.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// enable true means switched mode; it drives the main link boxes directly and the sub link
        /// boxes only together with the sub unit's presence flag.
        /// </summary>
        private void enableSettings(bool enable)
        {
            // Different behaviour if in switch or direct mode

            MainLink1IPTextBox.IsEnabled = enable;
            MainLink1SubNetTextBox.IsEnabled = enable;
            MainLink2IPTextBox.IsEnabled = enable;
            MainLink2SubNetTextBox.IsEnabled = enable;

            // Sub link boxes need both switched mode and a present sub unit, but the aux boxes
            // depend only on presence, so they stay editable in direct mode.
            SetSubUnit1Present((enable && WorkingIPSettings.Sub1Present),
                (WorkingIPSettings.Sub1Present && WorkingIPSettings.Sub1Aux1Present),
                (WorkingIPSettings.Sub1Present && WorkingIPSettings.Sub1Aux2Present));
            SetSubUnit2Present((enable && WorkingIPSettings.Sub2Present),
                (WorkingIPSettings.Sub2Present && WorkingIPSettings.Sub2Aux1Present),
                (WorkingIPSettings.Sub2Present && WorkingIPSettings.Sub2Aux2Present));
            
        }

        /******************************
         * 1) Check if two IP addresses is on the same network
         *****************************/
        private bool IsIPAddressOnSameNetwork(string ip1, string netmask, string ip2)
        {
            // Any parse failure, including null or malformed text, is caught below and reported as
            // not on the same network.
            try
            {
                IPAddress ipA = IPAddress.Parse(ip1);
                IPAddress mask = IPAddress.Parse(netmask);
                IPAddress ipB = IPAddress.Parse(ip2);

                byte[] addrA = ipA.GetAddressBytes();
                byte[] maskBytes = mask.GetAddressBytes();
                byte[] addrB = ipB.GetAddressBytes();

                return (addrA[0] & maskBytes[0]) == (addrB[0] & maskBytes[0])
               && (addrA[1] & maskBytes[1]) == (addrB[1] & maskBytes[1])
               && (addrA[2] & maskBytes[2]) == (addrB[2] & maskBytes[2])
               && (addrA[3] & maskBytes[3]) == (addrB[3] & maskBytes[3]);
            }
            catch (Exception)
            {
                // Treating unparseable input as different networks makes the reachability checks
                // fail rather than throw.
                return false;
            }
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure, whose message is returned; an
        /// absent sub unit skips every check that involves it.
        /// </summary>
        private bool validateValuesOK(out string errMsg)
        {
            errMsg = "";
            if (WorkingIPSettings.Sub1Present && !validateMainSub1Connection())
            {
                errMsg = "Main unit can not reach sub unit 1";
                return false;
            }
            else if (WorkingIPSettings.Sub2Present && !validateMainSub2Connection())
            {
                errMsg = "Main unit can not reach sub unit 2";
                return false;
            }
            else if (WorkingIPSettings.Sub1Present && WorkingIPSettings.Sub2Present && !validateSub1Sub2Connection())
            {
                errMsg = "Sub unit 1 can not reach sub unit 2";
                return false;
            }

            return true;
        }

        /******************************
         * 2) Check if Main and Sub 1 can reach each other
         *****************************/
        private bool validateMainSub1Connection()
        {
            // Tries all four pairings of the main unit's two links with sub unit 1's two links;
            // any single reachable pairing is enough, and evaluation stops at the first one that
            // succeeds.
            if ((validateIPsOrGateway(WorkingIPSettings.MainLink1IP, WorkingIPSettings.MainLink1SubNet, WorkingIPSettings.Sub1Link1IP, WorkingIPSettings.Sub1Link1SubNet, WorkingIPSettings.DefaultGatewayLink)) ||
                (validateIPsOrGateway(WorkingIPSettings.MainLink2IP, WorkingIPSettings.MainLink2SubNet, WorkingIPSettings.Sub1Link1IP, WorkingIPSettings.Sub1Link1SubNet, WorkingIPSettings.DefaultGatewayLink)) ||
                (validateIPsOrGateway(WorkingIPSettings.MainLink1IP, WorkingIPSettings.MainLink1SubNet, WorkingIPSettings.Sub1Link2IP, WorkingIPSettings.Sub1Link2SubNet, WorkingIPSettings.DefaultGatewayLink)) ||
                (validateIPsOrGateway(WorkingIPSettings.MainLink2IP, WorkingIPSettings.MainLink2SubNet, WorkingIPSettings.Sub1Link2IP, WorkingIPSettings.Sub1Link2SubNet, WorkingIPSettings.DefaultGatewayLink)))
                return true;
            else
            {
                return false;
            }
        }

        /******************************
         * 3) Check if Main and Sub 2 can reach each other
         *****************************/
        private bool validateMainSub2Connection()
        {
            // Same four pairings as for sub unit 1, using sub unit 2's links.
            if ((validateIPsOrGateway(WorkingIPSettings.MainLink1IP, WorkingIPSettings.MainLink1SubNet, WorkingIPSettings.Sub2Link1IP, WorkingIPSettings.Sub2Link1SubNet, WorkingIPSettings.DefaultGatewayLink)) ||
                (validateIPsOrGateway(WorkingIPSettings.MainLink2IP, WorkingIPSettings.MainLink2SubNet, WorkingIPSettings.Sub2Link1IP, WorkingIPSettings.Sub2Link1SubNet, WorkingIPSettings.DefaultGatewayLink)) ||
                (validateIPsOrGateway(WorkingIPSettings.MainLink1IP, WorkingIPSettings.MainLink1SubNet, WorkingIPSettings.Sub2Link2IP, WorkingIPSettings.Sub2Link2SubNet, WorkingIPSettings.DefaultGatewayLink)) ||
                (validateIPsOrGateway(WorkingIPSettings.MainLink2IP, WorkingIPSettings.MainLink2SubNet, WorkingIPSettings.Sub2Link2IP, WorkingIPSettings.Sub2Link2SubNet, WorkingIPSettings.DefaultGatewayLink)))
                return true;
            else
            {
                return false;
            }
        }


        /******************************
         * 4) Check if Sub 1 and Sub 2 can reach each other
         *****************************/
        private bool validateSub1Sub2Connection()
        {
            // Pairs each of sub unit 1's links with each of sub unit 2's links.
            if ((validateIPsOrGateway(WorkingIPSettings.Sub1Link1IP, WorkingIPSettings.Sub1Link1SubNet, WorkingIPSettings.Sub2Link1IP, WorkingIPSettings.Sub2Link1SubNet, WorkingIPSettings.DefaultGatewayLink)) ||
                (validateIPsOrGateway(WorkingIPSettings.Sub1Link2IP, WorkingIPSettings.Sub1Link2SubNet, WorkingIPSettings.Sub2Link1IP, WorkingIPSettings.Sub2Link1SubNet, WorkingIPSettings.DefaultGatewayLink)) ||
                (validateIPsOrGateway(WorkingIPSettings.Sub1Link1IP, WorkingIPSettings.Sub1Link1SubNet, WorkingIPSettings.Sub2Link2IP, WorkingIPSettings.Sub2Link2SubNet, WorkingIPSettings.DefaultGatewayLink)) ||
                (validateIPsOrGateway(WorkingIPSettings.Sub1Link2IP, WorkingIPSettings.Sub1Link2SubNet, WorkingIPSettings.Sub2Link2IP, WorkingIPSettings.Sub2Link2SubNet, WorkingIPSettings.DefaultGatewayLink)))
                return true;
            else
            {
                return false;
            }
        }

        private bool validateIPsOrGateway(string ip1, string subnet1, string ip2, string subnet2, string defGW)
        {
            if ((IsIPAddressOnSameNetwork(ip1, subnet1, ip2) &&
                IsIPAddressOnSameNetwork(ip2, subnet2, ip1)) ||
                (IsIPAddressOnSameNetwork(ip1, subnet1, defGW) &&
                IsIPAddressOnSameNetwork(ip2, subnet2, defGW)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uses the configuration port's own mask, so any address in that port's network counts as
        /// a collision.
        /// </summary>
        private bool checkCollisionConfPort(string ip)
        {
            if (IsIPAddressOnSameNetwork(confPortIP, confPortSubnet, ip))
                return true;
            return false;
        }

        private bool checkCollisionBackends(IPAddress ip)
        {
            byte[] addrBytes = ip.GetAddressBytes();
            if (addrBytes[0] == 192 && addrBytes[1] == 168 && addrBytes[2] == 173 && addrBytes[3] >= 225 && addrBytes[3] <= 245)
                return true;
            return false;
        }

        /* ******************
         * @brief Placeholder for checking that no IP address is used twice; accepts every list
         ******************/
        private bool checkUniqueness(List<String> list, out string duplicate)
        {
            duplicate = "";
            return true;
        }

        private void SetSubUnit1Present(bool present, bool aux1_present, bool aux2_present)
        {
            Sub1Link1IPTextBox.IsEnabled = present;
            Sub1Link1SubNetTextBox.IsEnabled = present;
            Sub1Link2IPTextBox.IsEnabled = present;
            Sub1Link2SubNetTextBox.IsEnabled = present;

            Sub1Aux1IPTextBox.IsEnabled = aux1_present;
            Sub1Aux1SubNetTextBox.IsEnabled = aux1_present;
            Sub1Aux2IPTextBox.IsEnabled = aux2_present;
            Sub1Aux2SubNetTextBox.IsEnabled = aux2_present;
        }
        private void SetSubUnit2Present(bool present, bool aux1_present, bool aux2_present)
        {
            Sub2Link1IPTextBox.IsEnabled = present;
            Sub2Link1SubNetTextBox.IsEnabled = present;
            Sub2Link2IPTextBox.IsEnabled = present;
            Sub2Link2SubNetTextBox.IsEnabled = present;

            Sub2Aux1IPTextBox.IsEnabled = aux1_present;
            Sub2Aux1SubNetTextBox.IsEnabled = aux1_present;
            Sub2Aux2IPTextBox.IsEnabled = aux2_present;
            Sub2Aux2SubNetTextBox.IsEnabled = aux2_present;
        }

        private void IPTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Shared handler for all address boxes; the sender identifies which box lost focus.
            TextBox tbx = sender as TextBox;
            IPAddress ipAddress;
            string errMsg = _triaxresources.Get("LinkIpSettings_Invalid_IPaddress");
            // Text that does not parse gets a red border with no message box; parsed text is
            // checked against the backend range first, then the configuration port network.
            if (IPAddress.TryParse(tbx.Text, out ipAddress))
            {
                if (checkCollisionBackends(ipAddress))
                {
                    MessageBoxControl.PrineriaMessageBox message = new MessageBoxControl.PrineriaMessageBox(errMsg,
                                                                         _triaxresources.Get("LinkIpSettings_IP_collide_with_BE"), MessageBoxControl.MessageBoxButtons.Ok, MessageBoxControl.MessageBoxIcon.Error);
                    message.Show();
                    // The red border marks the box but does not undo the value already bound to
                    // the settings.
                    tbx.BorderBrush = new SolidColorBrush(Colors.Red);
                }
                else if (checkCollisionConfPort(tbx.Text))
                {
                    MessageBoxControl.PrineriaMessageBox message = new MessageBoxControl.PrineriaMessageBox(errMsg,
                                                                         _triaxresources.Get("LinkIpSettings_IP_collide_with_Conf_Port"), MessageBoxControl.MessageBoxButtons.Ok, MessageBoxControl.MessageBoxIcon.Error);
                    message.Show();
                    tbx.BorderBrush = new SolidColorBrush(Colors.Red);
                }
                else
                {
                    // Gray restores the normal border once the value passes both checks.
                    tbx.BorderBrush = new SolidColorBrush(Colors.Gray);
                }
            }
            else // Invalid IP Adress set border Brush to red
            {
                tbx.BorderBrush = new SolidColorBrush(Colors.Red);
            }
        }

        private void SubNetTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tbx = sender as TextBox;
            IPAddress ipAddress;
            // A mask is accepted if it parses as any address, so only the format is checked here,
            // not whether the bits form a valid mask.
            if (IPAddress.TryParse(tbx.Text, out ipAddress))
            {
                tbx.BorderBrush = new SolidColorBrush(Colors.Gray);
                
            }
            else // Invalid IP Adress set border Brush to red
            {
                tbx.BorderBrush = new SolidColorBrush(Colors.Red);
            }
        }
    }
}
