/*
 * Lets the user edit a front-end slot's DiSEqC settings and sends them to the unit. The
 * constructor loads the passed DiSEqC object into the radio buttons, check box and two combo
 * boxes, then keeps it in diseqcSettings. The selection and click handlers write the user's
 * choices back into that object as strings. OK builds a SaveDiSEqCSettings request from those
 * fields plus the App's current unit and slot, sends it over the current socket and closes the
 * window; Cancel closes without sending.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using TDXGui.DataModel;
namespace TDXGui.Dialogs
{
    public partial class DiSEqCSettingsWindow : ChildWindow
    {
        private PrineriaResources _triaxresources = new PrineriaResources();
        DataModel.DiSEqC diseqcSettings = new DataModel.DiSEqC();
        /// <summary>
        /// Sixteen image names indexed by DiSEqC11ComboBox tag minus one, so tags 1 to 16 map to
        /// entries 0 to 15; the order steps through SB1 to SB4 for each SA in turn, matching the
        /// tag formula (SatAPos - 1) * 4 + SatBPos.
        /// </summary>
        private string[] pictures = new string[] { "SA1_SB1.jpg", "SA1_SB2.jpg", "SA1_SB3.jpg", "SA1_SB4.jpg", "SA2_SB1.jpg", "SA2_SB2.jpg",
                             "SA2_SB3.jpg", "SA2_SB4.jpg", "SA3_SB1.jpg", "SA3_SB2.jpg", "SA3_SB3.jpg", "SA3_SB4.jpg", 
                             "SA4_SB1.jpg", "SA4_SB2.jpg", "SA4_SB3.jpg", "SA4_SB4.jpg"  };

        public DiSEqCSettingsWindow(DataModel.DiSEqC diseqc)
        {
            InitializeComponent();
            this.Title = _triaxresources.Get("DiSEqCDialogTitel");
            pictogram1.Source = new BitmapImage(new Uri("/TDXGui;component/Image/SA1_SB1.jpg", UriKind.Relative));
            // Both positions are stored as strings and parsed here; int.Parse throws if either is
            // not a whole number.
            int SatAPos = int.Parse(diseqc.SatAPos);
            int SatBPos = int.Parse(diseqc.SatBPos);

            if (diseqc.UseExtDiSEqC == "True")
            {
                extendedDiSEqcEnable.IsChecked = true;
            }
            else
            {
                extendedDiSEqcEnable.IsChecked = false;
            }

            UpdateCmbbxIndex(SatPosComboBox, diseqc.SatAPos);
            // Combines the two positions into one combo tag, e.g. SatAPos 2 and SatBPos 3 give (2
            // - 1) * 4 + 3 = 7, the inverse of the split in DiSEqC11ComboBox_SelectionChanged.
            int tagValue = ((SatAPos - 1) * 4 + SatBPos);
            UpdateCmbbxIndex(DiSEqC11ComboBox, tagValue.ToString());
            Version11RadioButton.Visibility = Visibility.Collapsed;
            // Only "1.0" selects the 1.0 option; any other stored version, including "1.1", shows
            // the OFF option with both detail panels hidden, and the 1.1 radio button stays
            // collapsed.
            if (diseqc.DiSEqCVersion == "1.0")
            {
                VersionOFFRadioButton.IsChecked = false;
                Version10RadioButton.IsChecked = true;
                Version11RadioButton.IsChecked = false;
                Version10StackPanel.Visibility = Visibility.Visible;
                Version11StackPanel.Visibility = Visibility.Collapsed;
            }
            else
            {
                VersionOFFRadioButton.IsChecked = true;
                Version10RadioButton.IsChecked = false;
                Version11RadioButton.IsChecked = false;
                Version10StackPanel.Visibility = Visibility.Collapsed;
                Version11StackPanel.Visibility = Visibility.Collapsed;
            }
            // Assigned last, so from here on the handlers write into the caller's own object and
            // OK reads from it.
            diseqcSettings = diseqc;

        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            TDXRequest request = new TDXRequest();
            request.CMD = Commands.SaveDiSEqCSettings;
            request.Params.Add(new Param { Identify = "Unit", Value = ((App)Application.Current).CurrentFrontEndSlot.Unit });
            request.Params.Add(new Param { Identify = "Slot", Value = ((App)Application.Current).CurrentFrontEndSlot.Slot });
            request.Params.Add(new Param { Identify = "DiSEqCVersion", Value = diseqcSettings.DiSEqCVersion });
            request.Params.Add(new Param { Identify = "SatAPos", Value = diseqcSettings.SatAPos });
            request.Params.Add(new Param { Identify = "SatBPos", Value = diseqcSettings.SatBPos });
            // A null IsChecked counts as unchecked, so the flag is sent as "True" or "False", the
            // same strings the constructor compares against.
            request.Params.Add(new Param { Identify = "UseExtDiSEqC", Value = (extendedDiSEqcEnable.IsChecked ?? false) ? "True" : "False" });
            ((App)Application.Current).CurrentSocket.SendRequest(request);
            // Setting DialogResult closes the ChildWindow and reports true to the caller.
            DialogResult = true;
        }
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void DiSEqC11ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int tagValue = int.Parse(((ComboBoxItem)DiSEqC11ComboBox.SelectedItem).Tag.ToString());
            string uriString = "/TDXGui;component/Image/" + pictures[tagValue - 1];
            pictogram1.Source = new BitmapImage(new Uri(uriString, UriKind.Relative));
            DiSEqC11ComboBox.UpdateLayout();
            // Splits the tag back into positions in blocks of 4: tag 7 gives 7 % 4 = 3 and (7 - 3)
            // / 4 + 1 = 2; a remainder of 0 means the last in the block, so tag 8 gives SatBPos 4
            // and SatAPos (8 - 4) / 4 + 1 = 2.
            int SatBPos = (tagValue % 4);
            if (SatBPos == 0) { SatBPos = 4; }
            int SatAPos = ((tagValue - SatBPos) / 4) + 1;
            diseqcSettings.SatBPos = SatBPos.ToString();
            diseqcSettings.SatAPos = SatAPos.ToString();
        }
        private void SatPosComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string satAPos, satBPos;

            // Tags 1 to 4 map to the letter pairs A/A, A/B, B/A, B/B and the same SatAPos digit;
            // any other tag falls to the last branch as 4 with B/B.
            if (((ComboBoxItem)SatPosComboBox.SelectedItem).Tag.ToString() == "1")
            {
                satAPos = "A"; satBPos = "A";
                diseqcSettings.SatAPos = "1";
            }
            else if (((ComboBoxItem)SatPosComboBox.SelectedItem).Tag.ToString() == "2")
            {
                satAPos = "A"; satBPos = "B";
                diseqcSettings.SatAPos = "2";
            }
            else if (((ComboBoxItem)SatPosComboBox.SelectedItem).Tag.ToString() == "3")
            {
                satAPos = "B"; satBPos = "A";
                diseqcSettings.SatAPos = "3";
            }
            else
            {
                satAPos = "B"; satBPos = "B";
                diseqcSettings.SatAPos = "4";
            }


            // The resource string is a format pattern that takes the two letters as its first and
            // second arguments.
            SatPosResultBlock.Text = string.Format(_triaxresources.Get("DiSEqCDialog_Satpos_Result"), satAPos, satBPos);
        }
        /// <summary>
        /// Selects the first item whose Tag text equals value; if none matches it falls back to the
        /// first item, and on an empty combo box the selection becomes null.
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

        private void VersionRadioButton_Click(object sender, RoutedEventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            // The button's Tag carries the version string, which is stored as-is and then decides
            // which detail panel is shown; any tag other than "1.0" or "1.1" hides both.
            diseqcSettings.DiSEqCVersion = rb.Tag.ToString();

            if (diseqcSettings.DiSEqCVersion == "1.0")
            {
                Version10StackPanel.Visibility = Visibility.Visible;
                Version11StackPanel.Visibility = Visibility.Collapsed;
            }
            else if (diseqcSettings.DiSEqCVersion == "1.1")
            {
                Version10StackPanel.Visibility = Visibility.Collapsed;
                Version11StackPanel.Visibility = Visibility.Visible;
            }
            else
            {
                Version10StackPanel.Visibility = Visibility.Collapsed;
                Version11StackPanel.Visibility = Visibility.Collapsed;
            }
        }
    }
}
