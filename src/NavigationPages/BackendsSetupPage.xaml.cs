/*
 * Code-behind for a page that loads, shows and saves the settings of one back-end output, the one
 * held in App.CurrentBackEndSlot, by exchanging TDXRequest commands over the application's shared
 * socket. UpdateGUI runs from the constructor and picks which panels are visible for PAL, QAM,
 * COFDM or unknown hardware. OnNavigatedTo then subscribes to socket responses, requests the PAL
 * or non-PAL settings, and starts a one-shot status timer that each status reply re-arms.
 * OnResponseRecieve is the single dispatcher: it fills the controls from deserialized XML,
 * refreshes the status grid and payload bar, opens the frontend or service pickers, and navigates
 * back to the Backends page after saves. Edits turn the submit text red once loading has finished,
 * and submitting first checks the channel plan for collisions and asks for confirmation.
 * OnNavigatedFrom disposes the timer and unsubscribes, which balances the subscription made in
 * OnNavigatedTo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Xml.Serialization;
using System.IO;
using System.Xml.Linq;
using System.Reflection;
using System.Windows.Threading;
using TDXGui.DataModel;
using MessageBoxControl;
using TDXGui.Resources;
using TDXGui.TDXControls;
using System.ComponentModel.DataAnnotations;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Collections.ObjectModel;
using System.Windows.Data;
using TDXGui.Dialogs;
using System.Threading;

namespace TDXGui.NavigationPages
{
    public partial class BackendsSetupPage : BaseNavigationPage
    {
        /// <summary>
        /// Polling timer for the status window. It is replaced by a new instance on every
        /// StartRequestStatusTimer call, and each instance disposes itself on its first tick, so
        /// the live timer is always the most recently started one.
        /// </summary>
        private Timer CheckStatusTimer;

        /// <summary>
        /// Filled from the LoadFrontendsList reply and reused by ChooseButton_Click, so the list is
        /// requested only once per page instance. Because the same objects are reused, the
        /// isSelected flags set on its slots carry over between openings of the picker.
        /// </summary>
        private FrontendsList frontendlist;
        /// <summary>
        /// Filled from the LoadBackendServiceList reply and reused by ChooseButton_Click, so the
        /// service picker opens from this cached copy after the first request.
        /// </summary>
        private BackendServiceList backendservicelist;

        /// <summary>
        /// Channel names the four outputs of this slot would occupy after the current choice. Index
        /// 0 is the channel picked for output 1, and indexes 1 to 3 hold the channels one, two and
        /// three numbers above it. Only CheckForCollision writes and reads it, and as a field it
        /// keeps its contents between calls.
        /// </summary>
        private string[] outputChannelName = new string[] { "", "", "", "" };
        /// <summary>
        /// Channel string from the last PAL or non-PAL reply. CheckForCollision compares the
        /// current selection against it to decide whether output 1's channel has changed at all.
        /// </summary>
        private string outputChannelName_orig = "";

        /// <summary>
        /// Stays false while the page is filled from a load reply. Filling the controls raises
        /// their change handlers, and those call UpdateSubmitButton; this flag keeps those calls
        /// from marking the form as edited until each load branch sets it true at its end.
        /// </summary>
        private bool CanUpdateSubmitButton = false;
        /// <summary>
        /// Last non-PAL reply. UpdatePayloadProgressbarCOFDM falls back to its Mode, FEC,
        /// Guardinterval and Bandwidth whenever the matching combo box has no selection.
        /// </summary>
        private BackendNonPAL backendnonpal;
        /// <summary>
        /// Index n is true when output n+1 of this slot appears in the channel-usage list.
        /// SystemComboBox_SelectionChanged sets entries from the "-1" to "-4" suffixes and only
        /// ever sets them to true. CheckForCollision reads it to know which outputs were active
        /// before the edit.
        /// </summary>
        private bool[] outputsEnabled_orig = new bool[4];
        /// <summary>
        /// Occupied channels and where they are used, taken from the last PAL or non-PAL reply. It
        /// must be assigned before SystemComboBox changes selection, because
        /// SystemComboBox_SelectionChanged iterates it.
        /// </summary>
        private ObservableCollection<ChannelUsageModel> CurrentChannelUsageList;
        /// <summary>
        /// Unit and slot text built by UpdateGUI, for example "Main unit, Slot 3", or just "Slot 3"
        /// on the TDH variant. A usage entry whose location contains this text counts as belonging
        /// to this slot.
        /// </summary>
        private string unitSlot_str = "";

        /// <summary>
        /// A SaveBackendServiceList request built when the service picker closes with OK but not
        /// yet sent. It is sent only after the reply to the output's own save arrives, and a later
        /// OK in the picker replaces it.
        /// </summary>
        private TDXGui.DataModel.TDXRequest currentSelectedBackendServiceListrequest;

        private string _freqtext;
        /// <summary>
        /// Bound frequency text. The setter validates the input and snaps it to a 250 grid. A
        /// thrown ValidationException leaves the stored value and the submit flag unchanged.
        /// </summary>
        public string FreqText
        {
            get { return _freqtext; }
            set
            {
                if (!(Int32.TryParse(value, out int temp)))
                {
                    throw new ValidationException(string.Format(_triaxresources.Get("Validation_NotValidNumber"), "Frequency"));
                }

                // The remainder decides the snapping below. For example, 474130 leaves 130 and
                // 474100 leaves 100.
                int rest = temp % 250;
    
                // The range check runs on the value as typed, before it is snapped to the grid.
                if (temp < ConstValidationValues.Outputs_Frequency_Min || temp > ConstValidationValues.Outputs_Frequency_Max)
                {
                    throw new ValidationException(String.Format(_triaxresources.Get("Validation_NotValidRange"), "Frequency", ConstValidationValues.Outputs_Frequency_Min, ConstValidationValues.Outputs_Frequency_Max));
                }

               

                // This rounds to the nearest multiple of 250, and a remainder of exactly 125
                // rounds up. Traced: 474130 has remainder 130, which is at least 125, so 120 is
                // added to give 474250. 474100 has remainder 100, so 100 is subtracted to give
                // 474000. A value already on the grid is kept as typed.
                if (rest != 0)
                {
                    if (rest < 125)
                    {
                        temp -= rest;
                    }
                    else
                    { 
                        temp += (250-rest);
                    }
                    value = temp.ToString();
                }

                // The stored text is the snapped value. The notification lets a bound text box
                // show the corrected number instead of what was typed.
                _freqtext = value;
                UpdateSubmitButton();
                NotifyPropertyChanged("FreqText");
            }
        }

        private string _symbolratetext;
        public string SymbolRateText
        {
            get { return _symbolratetext; }
            set
            {
                if (!(Int32.TryParse(value, out int temp)))
                {
                    throw new ValidationException(String.Format(_triaxresources.Get("Validation_NotValidNumber"), "Symbolrate"));

                }
                // A symbol rate of 0 is accepted without the range check. Any other number must
                // lie within the symbol-rate limits.
                if (temp != 0)
                {
                    if (temp < ConstValidationValues.Outputs_Symbolrate_Min || temp > ConstValidationValues.Outputs_Symbolrate_Max)
                    {
                        throw new ValidationException(String.Format(_triaxresources.Get("Validation_NotValidRange"), "Symbolrate", ConstValidationValues.Outputs_Symbolrate_Min, ConstValidationValues.Outputs_Symbolrate_Max));
                    }
                }
                // The raw text is stored and later sent unchanged as the Symbolrate parameter by
                // SubmitButton_Click_OK.
                _symbolratetext = value;
                UpdateSubmitButton();
                NotifyPropertyChanged("SymbolRateText");
            }
        }

        private string _subtitleOffsetText;
        public string SubtitleOffsetText
        {
            get { return _subtitleOffsetText; }
            set
            {
                // Unlike the symbol rate, 0 gets no exemption here; every value must be a number
                // inside the subtitle-offset range.
                if (!(Int32.TryParse(value, out int temp)))
                {
                    throw new ValidationException(String.Format(_triaxresources.Get("Validation_NotValidNumber"), "Subtitle offset"));
                }

                if (temp < ConstValidationValues.Outputs_SubtitleOffset_Min || temp > ConstValidationValues.Outputs_SubtitleOffset_Max)
                {
                    throw new ValidationException(String.Format(_triaxresources.Get("Validation_NotValidRange"), "Subtitle offset", ConstValidationValues.Outputs_SubtitleOffset_Min, ConstValidationValues.Outputs_SubtitleOffset_Max));
                }

                _subtitleOffsetText = value;
                UpdateSubmitButton();
                NotifyPropertyChanged("SubtitleOffsetText");
            }
        }

        /// <summary>
        /// Lookup for localized strings used in message boxes, validation messages and combo-box
        /// labels.
        /// </summary>
        private PrineriaResources _triaxresources = new PrineriaResources();
        
        /// <summary>
        /// Frontend choice for non-PAL outputs. It starts as an empty object, is replaced by the
        /// Select object from the non-PAL reply, and is later edited by the pickers and the Select
        /// combo box.
        /// </summary>
        private TDXGui.DataModel.SelectObject currentSelect = new TDXGui.DataModel.SelectObject();
        /// <summary>
        /// One shared language list serves as the item source for all four audio and subtitle
        /// auto-complete boxes built in the PAL branch.
        /// </summary>
        private List<AudioLanguage> choices = AudioLanguage.GetLanguageChoices();

        /// <summary>
        /// DataContext is set to the page itself so XAML bindings to FreqText, SymbolRateText and
        /// SubtitleOffsetText resolve here. UpdateGUI reads App.CurrentBackEndSlot, so that slot
        /// must already be set when the page is created.
        /// </summary>
        public BackendsSetupPage()
        {
            InitializeComponent();
            this.DataContext = this;
            ClearStatusWindow();
            UpdateGUI();
        }

        /// <summary>
        /// Blanks all twelve label/value rows of the status grid; UpdateStatusWindow then fills
        /// them by name.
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
        /// Writes up to eleven status entries into the Label/Value rows. For any hardware other
        /// than PAL, PAL HD-&gt;SD or NONE, it then recomputes the payload maximum, shows the used
        /// bit rate, colours the bar by load and writes the maximum payload into the next free row.
        /// </summary>
        private void UpdateStatusWindow(BackendStatus backendstatus)
        {
            int labelindex = 1;
            foreach (Status backendstatusvalue in backendstatus.StatusList)
            {
                // The rows are found by name, so the text blocks Label1 to Label12 and Value1 to
                // Value12 must exist in the XAML. A missing name gives null and the next line
                // throws.
                TextBlock labeltextblock = (TextBlock)this.FindName("Label" + labelindex);
                TextBlock valuetextblock = (TextBlock)this.FindName("Value" + labelindex);
                labeltextblock.Text = backendstatusvalue.Label;
                valuetextblock.Text = backendstatusvalue.Value;

                labelindex++;
                // Rows 1 to 11 are available for status entries. With 3 entries, rows 1 to 3 are
                // filled and labelindex ends at 4. With 11 or more, the loop stops at 12, which
                // leaves row 12 for the max-payload line.
                if (labelindex > 11)
                    break;
            }

            // These types show no payload bar, so the method returns before the payload code and
            // the max-payload row is not written.
            if (((App)Application.Current).CurrentBackEndSlot.HWInstall == "PAL" || 
                ((App)Application.Current).CurrentBackEndSlot.HWInstall == "PAL HD->SD" || 
                ((App)Application.Current).CurrentBackEndSlot.HWInstall == "NONE")
            {
                PayloadStackPanel.Visibility = Visibility.Collapsed;
                return;
            }

            // The maximum is recomputed from the current combo and text-box values before Value is
            // set, so the bar scales against the payload those settings allow.
            if (((App)Application.Current).CurrentBackEndSlot.HWInstall == "QAM")
            { 
                UpdatePayloadProgressbarQAM();
            }

            if (((App)Application.Current).CurrentBackEndSlot.HWInstall == "COFDM")
            {
                UpdatePayloadProgressbarCOFDM();
            }
            PayloadStackPanel.Visibility = Visibility.Visible;

            int tempUsedBitRate;
            // Unparsable bit-rate text counts as 0. A used rate of 0 skips the recolouring, so the
            // bar keeps its previous foreground.
            if (!(Int32.TryParse(backendstatus.UsedBitRate, out tempUsedBitRate)))
            {
                tempUsedBitRate = 0;
            }
            PayloadProgressbar.Value = tempUsedBitRate;

            if (tempUsedBitRate != 0)
            {
                 //Changes the color of the progressbar by finding the positions on the scale
                double percentageUsed = (100 * (double)tempUsedBitRate) / PayloadProgressbar.Maximum;
                
                // Each stop offset is threshold / percentageUsed. A threshold at half of
                // percentageUsed gets offset 0.5, the middle of the filled bar, so colours change
                // where the scale crosses each load level. A Maximum of 0 makes percentageUsed
                // infinite, and that reaches the solid-red branch.
                GradientStop green = new GradientStop();
                green.Color = Colors.Green;
                green.Offset = Math.Round(ConstValues.Outputs_eightyPercentLoad / percentageUsed, 2);

                GradientStop yellow = new GradientStop();
                yellow.Color = Colors.Yellow;
                yellow.Offset = Math.Round(ConstValues.Outputs_ninetyPercentLoad / percentageUsed, 2);

                GradientStop orange = new GradientStop();
                orange.Color = Colors.Orange;
                orange.Offset = Math.Round(ConstValues.Outputs_ninetyfivePercentLoad / percentageUsed, 2);

                GradientStop red = new GradientStop();
                red.Color = Colors.Red;

                GradientStopCollection gsc = new GradientStopCollection();
                
                // Only the stops reached by the current load are added. The highest colour reached
                // has its offset forced to 1 so it runs to the right edge, and a load below the
                // first threshold gives a solid green bar.
                if (percentageUsed < ConstValues.Outputs_eightyPercentLoad)
                {
                    green.Offset = 1;
                    gsc.Add(green);
                }     
                else if (percentageUsed < ConstValues.Outputs_ninetyPercentLoad)
                {
                    yellow.Offset = 1;
                    gsc.Add(green);
                    gsc.Add(yellow);
                }
                else if (percentageUsed < ConstValues.Outputs_ninetyfivePercentLoad)
                {
                    orange.Offset = 1;
                    gsc.Add(green);
                    gsc.Add(yellow);
                    gsc.Add(orange);
                }
                else if (percentageUsed < 100)
                {
                    red.Offset = 1;
                    gsc.Add(green);
                    gsc.Add(yellow);
                    gsc.Add(orange);
                    gsc.Add(red);
                }
                else
                {
                    // At or above 100 percent, the whole bar is a single red stop.
                    red.Offset = 1;
                    gsc.Add(red);
                }
                
                

                
                //Gets the brush of revert effect (left-right)
                LinearGradientBrush myLinearGradientBrush = new LinearGradientBrush(gsc, 0);
                // The brush is built with an angle of 0, which makes the gradient run horizontally
                // from left to right.
                PayloadProgressbar.Foreground = myLinearGradientBrush;
            }
                      
            // labelindex now points to the row after the last status entry written.
            TextBlock labeltb1 = (TextBlock)this.FindName("Label" + labelindex);
            TextBlock valuetb1 = (TextBlock)this.FindName("Value" + labelindex);
            labeltb1.Text = "Max payload";
            // The maximum is divided by 1000 and shown with one decimal. A maximum of 38000
            // displays as "38.0 Mb/s".
            double megabits = PayloadProgressbar.Maximum / 1000;
            valuetb1.Text = ((float) megabits).ToString("0.0") + " Mb/s";



        }

        /// <summary>
        /// Runs after the constructor, so the collapsed panels set here override what UpdateGUI
        /// made visible. The colour-system and subtitle-offset panels come back only when the PAL
        /// reply arrives. Then the matching load request is sent and status polling starts.
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            DefaultButton.Visibility = Visibility.Collapsed;
            ColourSystemStackPanel.Visibility = Visibility.Collapsed;
            SubtitleOffsetStackPanel.Visibility = Visibility.Collapsed;
            ((App)Application.Current).CurrentSocket.OnResponseRecieve += new TDXGui.TDXSocket.OnResponseRecieveEventHandler(OnResponseRecieve);
            TDXRequest tdxRequest = new TDXRequest();

            // The hardware type is shown in the page title.
            BackendTypeTitel.Text = ((App)Application.Current).CurrentBackEndSlot.HWInstall + " ";

            // An empty slot cannot be submitted. Its load command follows TypeConfig instead of
            // HWInstall, so it still fetches the settings of the configured type.
            if (((App)Application.Current).CurrentBackEndSlot.HWInstall == "NONE")
            {
                
                SubmitButton.IsEnabled = false;
                if (((App)Application.Current).CurrentBackEndSlot.TypeConfig == "PAL" ||
                    ((App)Application.Current).CurrentBackEndSlot.TypeConfig == "PAL HD->SD")
                {
                    tdxRequest.CMD = Commands.LoadBackendPAL;
                }
                else
                {
                    tdxRequest.CMD = Commands.LoadBackendNonPAL;
                }
            }
            else
            {
                SubmitButton.IsEnabled = true;
                if (((App)Application.Current).CurrentBackEndSlot.HWInstall == "PAL" ||
                    ((App)Application.Current).CurrentBackEndSlot.HWInstall == "PAL HD->SD")
                {
                    tdxRequest.CMD = Commands.LoadBackendPAL;
                }
                else
                {
                    tdxRequest.CMD = Commands.LoadBackendNonPAL;
                }
            }

            // Unit, Slot and Output identify the output, and Type carries HWInstall. For an empty
            // slot that is "NONE", even though the command was chosen from TypeConfig.
            tdxRequest.Params.Add(new Param { Identify = "Unit", Value = ((App)Application.Current).CurrentBackEndSlot.Unit });
            tdxRequest.Params.Add(new Param { Identify = "Slot", Value = ((App)Application.Current).CurrentBackEndSlot.Slot });
            tdxRequest.Params.Add(new Param { Identify = "Output", Value = ((App)Application.Current).CurrentBackEndSlot.Output });
            tdxRequest.Params.Add(new Param { Identify = "Type", Value = ((App)Application.Current).CurrentBackEndSlot.HWInstall });
            ((App)Application.Current).CurrentSocket.SendRequest(tdxRequest);

            // The first status request goes out five seconds later; see StartRequestStatusTimer.
            StartRequestStatusTimer();
        }

        /// <summary>
        /// One handler for every reply on the shared socket, dispatched on response.CMD. Each
        /// command has its own if block, and only one of them matches a given reply.
        /// </summary>
        private void OnResponseRecieve(object sender, TDXResponse response)
        {
            StringReader stringReader;
            XmlSerializer serializer;
            // An error reply only shows a message box. No branch below runs for it, including the
            // status branch that re-arms the polling timer, so an error on LoadBackendStatus ends
            // polling.
            if (response.Error.Code != ErrorCode.None)
            {
                string tempMessageString = "Error in command " + response.CMD + "\r\r" + response.Error.ErrorMessage;
                List<string> MessageboxOkButton = new List<string>();
                MessageboxOkButton.Add(_triaxresources.Get("Neutral_OK"));
                PrineriaMessageBox tempMessageBox = new PrineriaMessageBox(_triaxresources.Get("ErrorDialog_Title"), tempMessageString, MessageBoxButtons.Button1, MessageboxOkButton, MessageBoxIcon.Error);
                tempMessageBox.Show();
                return;
            }

            // PAL reply. The deserialized BackendPAL fills every PAL control, and
            // CanUpdateSubmitButton is set true only at the end so the fill itself does not mark
            // the form as edited.
            if (response.CMD == Commands.LoadBackendPAL)
            {
                ColourSystemStackPanel.Visibility = Visibility.Visible;
                SubtitleOffsetStackPanel.Visibility = Visibility.Visible;
                stringReader = new StringReader(response.Result);
                serializer = new XmlSerializer(typeof(BackendPAL));
                BackendPAL backendpal = (BackendPAL)serializer.Deserialize(stringReader);

                SystemTextBlock.Text = _triaxresources.Get("BackendsSetup_ChannelPlanNameForPal");
                // The usage list is assigned before the System selection below, because selecting
                // a system can raise SystemComboBox_SelectionChanged, which builds the channel
                // list from it.
                CurrentChannelUsageList = backendpal.ChannelUsageList;
                // This goes through the validating setter, which also calls UpdateSubmitButton.
                // That call has no effect yet because CanUpdateSubmitButton is still false.
                SubtitleOffsetText = backendpal.SubtitleOffset;
                // The TextChanged handler is attached only after the loaded value is in place.
                SubtitleOffsetTxtBx.TextChanged += new TextChangedEventHandler(SubtitleOffsetTxtBx_TextChanged);
                DisabledOutput.IsChecked = (backendpal.Disabled == "true");
                // UpdateCmbbx matches item Content, while UpdateCmbbxIndex on the next line
                // matches item Tag. Each control uses whichever property its XAML items carry for
                // the stored value.
                UpdateCmbbx(SystemComboBox, backendpal.System);
                UpdateCmbbxIndex(ColourSystemComboBox, backendpal.ColourSystem);

                //*************** PreAudio ********************

                AutoCompleteBox tempACBPreAudio = new AutoCompleteBox();
                // A zero prefix length lets the suggestion list open with empty text, and the 100
                // ms delay throttles filtering while typing. The same settings are repeated for
                // the other three boxes.
                tempACBPreAudio.ItemsSource = choices;

                tempACBPreAudio.Width = 207;
                tempACBPreAudio.Height = 27;
                tempACBPreAudio.MinimumPopulateDelay = 100;
                tempACBPreAudio.MinimumPrefixLength = 0;
                tempACBPreAudio.Style = Application.Current.Resources["EditableComboStyle"] as Style;

                tempACBPreAudio.Text = backendpal.PreAudio.ToString();
                tempACBPreAudio.Margin = new Thickness(0, 0, 0, 0);
                // SubmitButton_Click_OK reads the first item of this list, so the box added here
                // is the one whose text gets saved.
                PreAudioList.Items.Add(tempACBPreAudio);


                //*************** AltAudio ********************

                AutoCompleteBox tempACBAltAudio = new AutoCompleteBox();
                tempACBAltAudio.ItemsSource = choices;

                tempACBAltAudio.Width = 207;
                tempACBAltAudio.Height = 27;
                tempACBAltAudio.MinimumPopulateDelay = 100;
                tempACBAltAudio.MinimumPrefixLength = 0;
                tempACBAltAudio.Style = Application.Current.Resources["EditableComboStyle"] as Style;

                tempACBAltAudio.Text = backendpal.AltAudio.ToString();
                tempACBAltAudio.Margin = new Thickness(0, 0, 0, 0);
                AltAudioList.Items.Add(tempACBAltAudio);

                UpdateCmbbxIndex(AudioComboBox, backendpal.AudioSystem);
                // The channel is selected after the system, because the channel combo's items are
                // built in SystemComboBox_SelectionChanged.
                UpdateCmbChannel(ChannelComboBox, backendpal.Channel);
                // Kept so CheckForCollision can tell whether output 1's channel was changed.
                outputChannelName_orig = backendpal.Channel;
                UpdateCmbbxIndex(AudioLevelComboBox, backendpal.AudioLevel);
                //*************** PreSubTitle ********************

                AutoCompleteBox tempACBPreSub = new AutoCompleteBox();
                tempACBPreSub.ItemsSource = choices;

                tempACBPreSub.Width = 207;
                tempACBPreSub.Height = 27;
                tempACBPreSub.MinimumPopulateDelay = 100;
                tempACBPreSub.MinimumPrefixLength = 0;
                tempACBPreSub.Style = Application.Current.Resources["EditableComboStyle"] as Style;

                tempACBPreSub.Text = backendpal.PreSubTitle.ToString();
                tempACBPreSub.Margin = new Thickness(0, 0, 0, 0);
                PreSubtitlingList.Items.Add(tempACBPreSub);

                //*************** AltSubtitle ********************

                AutoCompleteBox tempACBAltSub = new AutoCompleteBox();
                tempACBAltSub.ItemsSource = choices;

                tempACBAltSub.Width = 207;
                tempACBAltSub.Height = 27;
                tempACBAltSub.MinimumPopulateDelay = 100;
                tempACBAltSub.MinimumPrefixLength = 0;
                tempACBAltSub.Style = Application.Current.Resources["EditableComboStyle"] as Style;

                tempACBAltSub.Text = backendpal.AltSubTitle.ToString();
                tempACBAltSub.Margin = new Thickness(0, 0, 0, 0);
                AltSubtitlingList.Items.Add(tempACBAltSub);


                UpdateCmbbxIndex(SubtitlingTypeComboBox, backendpal.SubTitleType);
                UpdateCmbbx(AspectComboBox, backendpal.AspectRatio);
                DisableTeleCheckbox.IsChecked = (backendpal.DisTeleText == "true");
                UpdateCmbbxIndex(RFLevelCorrectionComboBox, backendpal.RFLevelCorrection);
                UpdateCmbbxIndex(AudSubCarrierComboBox, backendpal.AudioSubCarrierAtt);
                UpdateCmbbxIndex(ChannelSpacingComboBox, backendpal.Bandwidth);
                AltDecoderCheckbox.IsChecked = (backendpal.AltDecoderSettings == "true");
                DisabledPCR.IsChecked = (backendpal.DisablePCR == "true");


                // The frequency text box is written directly here and does not pass through the
                // FreqText setter.
                ChannelFrequenceTxtBx.Text = backendpal.ChannelFreq;

                // A manual frequency and channel spacing can be edited only on output 1. For a
                // plan channel, spacing stays locked and follows the chosen channel.
                if (backendpal.Channel == "Frequency") //if Frequency is chosen
                {
                    if (((App)Application.Current).CurrentBackEndSlot.Output == "1") //if output = 1
                    {
                        ChannelSpacingComboBox.IsEnabled = true;
                        ChannelFrequenceTxtBx.IsEnabled = true;
                    }
                    else
                    {
                        ChannelSpacingComboBox.IsEnabled = false;
                        ChannelFrequenceTxtBx.IsEnabled = false;
                    }
                    
                }
                else
                {
                    ChannelSpacingComboBox.IsEnabled = false;
                }

                CanUpdateSubmitButton = true;
            }

            // Non-PAL (QAM or COFDM) reply. The object is kept in backendnonpal for the COFDM
            // payload fallback, and currentSelect takes its frontend selection.
            if (response.CMD == Commands.LoadBackendNonPAL)
            {
                stringReader = new StringReader(response.Result);
                serializer = new XmlSerializer(typeof(BackendNonPAL));
                backendnonpal = (BackendNonPAL)serializer.Deserialize(stringReader);
                CurrentChannelUsageList = backendnonpal.ChannelUsageList;
                DisabledOutput.IsChecked = (backendnonpal.Disabled == "true");
                currentSelect = backendnonpal.Select;
                // The Select combo is matched by localized display text. An InputType of
                // "Transparent" selects the transparent label, and any other value selects the
                // services label.
                UpdateCmbbx(SelectComboBox, "Transparent" == currentSelect.InputType ? _triaxresources.Get("BackendsSetup_Transparent") : _triaxresources.Get("BackendsSetup_Services"));
                UpdateCmbbx(SystemComboBox, backendnonpal.System);
                UpdateCmbbx(GuardintervalComboBox, backendnonpal.Guardinterval);
                UpdateCmbbx(TransmissionModeComboBox, backendnonpal.TransmissionMode);

                // QAM and COFDM keep their modes in separate combo boxes, so the reply's Mode goes
                // to the one matching the hardware.
                if (((App)Application.Current).CurrentBackEndSlot.HWInstall == "QAM")
                {
                    UpdateCmbbx(ModeQAMComboBox, backendnonpal.Mode);
                }
                else
                {
                    UpdateCmbbx(ModeCOFDMComboBox, backendnonpal.Mode);
                }


                UpdateCmbChannel(ChannelComboBox, backendnonpal.Channel);
                outputChannelName_orig = backendnonpal.Channel;
                UpdateCmbbx(FECComboBox, backendnonpal.FEC);
                UpdateCmbbxIndex(ChannelSpacingComboBox, backendnonpal.Bandwidth);
                UpdateCmbbxIndex(RFLevelCorrectionComboBox, backendnonpal.RFLevelCorrection);
                TransportstreamIDTextBox.Text = backendnonpal.TransportstreamID;
                SDTVersionTextBox.Text = backendnonpal.SDT_Version;

                // An SDT_Version of "-1" means no manual version. Man_SDT_Checkbox_Click writes
                // the same "-1" when the box is cleared.
                if (backendnonpal.SDT_Version == "-1")
                {
                    Man_SDT_Checkbox.IsChecked = false;
                    SDTVersionTextBox.IsEnabled = false;
                }
                else
                {
                    Man_SDT_Checkbox.IsChecked = true;
                    SDTVersionTextBox.IsEnabled = true;

                }
                
                // This goes through the validating setter. The flag is still false, so no edit
                // marker appears.
                SymbolRateText = backendnonpal.Symbolrate;

                ChannelFrequenceTxtBx.Text = backendnonpal.ChannelFreq;

                if (backendnonpal.Channel == "Frequency") //if Frequency is chosen
                {
                    if (((App)Application.Current).CurrentBackEndSlot.Output == "1") //if output = 1
                    {
                        ChannelSpacingComboBox.IsEnabled = true;
                        ChannelFrequenceTxtBx.IsEnabled = true;
                    }
                    else
                    {
                        ChannelSpacingComboBox.IsEnabled = false;
                        ChannelFrequenceTxtBx.IsEnabled = false;
                    }

                }
                else
                {
                    ChannelSpacingComboBox.IsEnabled = false;
                }

                // Modulation settings can be edited only on output 1; on other outputs they are
                // shown read-only.
                if (((App)Application.Current).CurrentBackEndSlot.Output == "1") //if output = 1
                {
                    FECComboBox.IsEnabled = true;
                    GuardintervalComboBox.IsEnabled = true;
                    ModeCOFDMComboBox.IsEnabled = true;
                    ModeQAMComboBox.IsEnabled = true;
                    SymbolrateTxtBx.IsEnabled = true;
                    TransmissionModeComboBox.IsEnabled = true;
                }
                else
                {
                    FECComboBox.IsEnabled = false;
                    GuardintervalComboBox.IsEnabled = false;
                    ModeCOFDMComboBox.IsEnabled = false;
                    ModeQAMComboBox.IsEnabled = false;
                    SymbolrateTxtBx.IsEnabled = false;
                    TransmissionModeComboBox.IsEnabled = false;
                }

                // For COFDM the payload maximum depends on several combos at once, so it is
                // recomputed after all of them are filled.
                if (((App)Application.Current).CurrentBackEndSlot.HWInstall == "COFDM")
                {
                    UpdatePayloadProgressbarCOFDM();
                }
                
                CanUpdateSubmitButton = true;
            }

            // Status reply. The next poll is armed first, then the status grid and payload bar are
            // refreshed.
            if (response.CMD == Commands.LoadBackendStatus)
            {
                StartRequestStatusTimer();
                stringReader = new StringReader(response.Result);
                serializer = new XmlSerializer(typeof(BackendStatus));
                BackendStatus backendstatus = (BackendStatus)serializer.Deserialize(stringReader);
                UpdateStatusWindow(backendstatus);
            }

            // The service list is cached and the picker opens right away. That is the second half
            // of ChooseButton_Click when no cached list existed.
            if (response.CMD == Commands.LoadBackendServiceList)
            {
                stringReader = new StringReader(response.Result);
                serializer = new XmlSerializer(typeof(BackendServiceList));
                backendservicelist = (BackendServiceList)serializer.Deserialize(stringReader);
                ShowBackendServiceListWindow();
            }

            // The frontend list is cached and the frontend picker opens, which finishes
            // ChooseButton_Click's request path.
            if (response.CMD == Commands.LoadFrontendsList)
            {
                stringReader = new StringReader(response.Result);
                serializer = new XmlSerializer(typeof(FrontendsList));
                frontendlist = (FrontendsList)serializer.Deserialize(stringReader);
                ShowBackendSelectFrontendWindow();
            }

            // The condition reduces to "PAL type, or the Select combo is set to SERVICES". For PAL
            // types, short-circuiting means the Select combo is not read. A pending service-list
            // save is sent now; its reply in the next block navigates back. Otherwise the page
            // returns to Backends at once.
            if (response.CMD == Commands.SaveBackendNonPAL || response.CMD == Commands.SaveBackendPAL)      //reload the page
            { 
                if (((App)Application.Current).CurrentBackEndSlot.HWInstall == "PAL" ||
                        ((App)Application.Current).CurrentBackEndSlot.HWInstall == "PAL HD->SD" ||
                        ((App)Application.Current).CurrentBackEndSlot.HWInstall != "PAL" && 
                        ((App)Application.Current).CurrentBackEndSlot.HWInstall != "PAL HD->SD" &&
                        ((ComboBoxItem)SelectComboBox.SelectedItem).Tag.ToString() == "SERVICES")
                {
                    if (currentSelectedBackendServiceListrequest != null)
                    {
                        ((App)Application.Current).CurrentSocket.SendRequest(currentSelectedBackendServiceListrequest);
                    }
                    else
                    {
                        NavigationService.Navigate(new Uri("Backends", UriKind.Relative));
                    }
                }
                else
                {
                    NavigationService.Navigate(new Uri("Backends", UriKind.Relative));
                }

                
            }

            // The second step of a services save has finished, so the page goes back to the list
            // of back ends.
            if (response.CMD == Commands.SaveBackendServiceList)      //reload the page
            {
                NavigationService.Navigate(new Uri("Backends", UriKind.Relative));
            }

            // After a reset to defaults, the page reloads the settings with the same load command
            // chosen by hardware type. This request carries Unit, Slot and Output only.
            if (response.CMD == Commands.SetDefault)      //reload the page
            {
                TDXRequest tdxRequest = new TDXRequest();
                if (((App)Application.Current).CurrentBackEndSlot.HWInstall == "PAL" ||
                    ((App)Application.Current).CurrentBackEndSlot.HWInstall == "PAL HD->SD")
                {
                    tdxRequest.CMD = Commands.LoadBackendPAL;
                }
                else
                {
                    tdxRequest.CMD = Commands.LoadBackendNonPAL;
                }

                tdxRequest.Params.Add(new Param { Identify = "Unit", Value = ((App)Application.Current).CurrentBackEndSlot.Unit });
                tdxRequest.Params.Add(new Param { Identify = "Slot", Value = ((App)Application.Current).CurrentBackEndSlot.Slot });
                tdxRequest.Params.Add(new Param { Identify = "Output", Value = ((App)Application.Current).CurrentBackEndSlot.Output });
                ((App)Application.Current).CurrentSocket.SendRequest(tdxRequest);
            }
        }

        /// <summary>
        /// Marks the frontend currently chosen in currentSelect, keeps only the usable frontends on
        /// this back end's unit, and opens the picker over them.
        /// </summary>
        private void ShowBackendSelectFrontendWindow()
        {
            if (currentSelect != null)
            {
                // Only the first slot matching both Slot and Unit is marked. Marks from earlier
                // openings stay on the cached objects and are not cleared here.
                foreach (FrontEndSlot slot in frontendlist.Slots)
                {
                    if (slot.Slot == currentSelect.Slot && slot.Unit == currentSelect.Unit)
                    {
                        slot.isSelected = true;
                        break;
                    }
                }
            }

            ObservableCollection<FrontEndSlot> slots = new ObservableCollection<FrontEndSlot>();
            foreach (FrontEndSlot slot in frontendlist.Slots) //Removes unitmodules that are not online, that are not a frontend or an outputroute that is not online anymore
            {
                // A slot is dropped if it is empty, is an A/V or HDMI module, is already in use,
                // or sits on a different unit than this back end.
                if (slot.HWInstall != "NONE" && 
                    slot.HWInstall != "A/V Module" && 
                    slot.HWInstall != "HDMI Module" && 
                    slot.isAllreadyUsed != "true" && 
                    slot.Unit == ((App)Application.Current).CurrentBackEndSlot.Unit)
                {
                    slots.Add(slot);
                }
            }

            
            // The items are grouped by Unit. Because the filter keeps one unit only, the grid
            // shows at most one group.
            PagedCollectionView groupedSlots = new PagedCollectionView(slots);
            groupedSlots.GroupDescriptions.Add(new PropertyGroupDescription("Unit"));


            // The object initializer sets ItemsSource on the window's existing UnitDataGrid. The
            // answer is handled in BackendSelectFrontendWindow_Closed.
            BackendSelectFrontendWindow TSWindow = new BackendSelectFrontendWindow {UnitDataGrid = {ItemsSource = groupedSlots}};
            TSWindow.Closed += BackendSelectFrontendWindow_Closed; 
            TSWindow.Show();
        }

        /// <summary>
        /// Opens the service picker on the cached list. Its result is handled in
        /// BackendServiceListWindow_Closed.
        /// </summary>
        private void ShowBackendServiceListWindow()
        {
            OutputServiceListWindow servicelistWindow = new OutputServiceListWindow(backendservicelist);
            servicelistWindow.Closed += BackendServiceListWindow_Closed;
            servicelistWindow.Show();
        }
          
        /// <summary>
        /// Index 0 is selected first, which is the "Frequency" entry inserted by
        /// SystemComboBox_SelectionChanged. A value that matches no ChannelString therefore leaves
        /// manual frequency selected.
        /// </summary>
        private void UpdateCmbChannel(ComboBox comboBox, string value)
        {
            comboBox.SelectedIndex = 0;
            if (comboBox.Items != null)
            {
                foreach (ChannelListElement c in comboBox.Items)
                {
                    if (c.ChannelString == value)
                    {
                        comboBox.SelectedItem = c;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Selects the item whose Content text equals value. If none matches, it falls back to the
        /// first item, and an empty item list leaves the selection unchanged.
        /// </summary>
        private void UpdateCmbbx(ComboBox comboBox, string value)
        {

            bool found = false;
            bool setFirstItemSelected = true;
            ComboBoxItem firstItem = null; 
            if (comboBox.Items != null)
            {
                foreach (ComboBoxItem i in comboBox.Items)
                {
                    if (setFirstItemSelected)
                    {
                        firstItem = i;
                        setFirstItemSelected = false;
                    }

                    // Every item must be a ComboBoxItem with non-null Content, or the cast or
                    // ToString throws.
                    string name = i.Content.ToString();
                    if (name == value)
                    {
                        found = true;
                        comboBox.SelectedItem = i;
                        break;
                    }
                }
                if (!found)
                {
                    comboBox.SelectedItem = firstItem;
                }
            }
        }

        /// <summary>
        /// Same as UpdateCmbbx but matches on Tag, so each item needs a non-null Tag. The stored
        /// value is a code, while the display text can differ.
        /// </summary>
        private void UpdateCmbbxIndex(ComboBox comboBox, string value)
        {
            bool found = false;
            bool setFirstItemSelected = true;
            ComboBoxItem firstItem = null;
            foreach (ComboBoxItem i in comboBox.Items)
            {
                if (setFirstItemSelected)
                {
                    firstItem = i;
                    setFirstItemSelected = false;
                }

                string name = i.Tag.ToString();
                if (name == value)
                {
                    found = true;
                    comboBox.SelectedItem = i;
                    break;
                }
            }
            if (!found)
            {
                comboBox.SelectedItem = firstItem;
            }
            
        }

        /// <summary>
        /// Disposes the live polling timer and removes the socket subscription. Removing with a new
        /// delegate works because delegates compare by target and method.
        /// </summary>
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);

            if (CheckStatusTimer != null)
            {
                CheckStatusTimer.Dispose();
            }
            
            ((App)Application.Current).CurrentSocket.OnResponseRecieve -= new TDXGui.TDXSocket.OnResponseRecieveEventHandler(OnResponseRecieve);
        }
        
        /// <summary>
        /// Sets panel visibility and enabled state for the slot's hardware type and builds the page
        /// title and unitSlot_str. Any HWInstall/TypeConfig combination not matched below keeps the
        /// XAML defaults.
        /// </summary>
        private void UpdateGUI()
        {
            // Any PAL or PAL HD->SD install takes this branch, and an empty slot when TypeConfig
            // is "PAL" or "PAL HD->SD".
            if (((App)Application.Current).CurrentBackEndSlot.HWInstall == "PAL" ||
                ((App)Application.Current).CurrentBackEndSlot.HWInstall == "PAL HD->SD" ||
                (((App)Application.Current).CurrentBackEndSlot.HWInstall == "NONE" &&
                (((App)Application.Current).CurrentBackEndSlot.TypeConfig == "PAL" ||
                ((App)Application.Current).CurrentBackEndSlot.TypeConfig == "PAL HD->SD")))
            {
                ConfigurationHeadline.Visibility = Visibility.Visible;
                ConfigurationNotPossibleHeadline.Visibility = Visibility.Collapsed;
                ColourSystemStackPanel.Visibility = Visibility.Visible;
                SubtitleOffsetStackPanel.Visibility = Visibility.Visible;
                PayloadStackPanel.Visibility = Visibility.Collapsed;
                TransportstreamIDStackPanel.Visibility = Visibility.Collapsed;
                SelectComboBox.Visibility = Visibility.Collapsed;
                TransmissionModeStackPanel.Visibility = Visibility.Collapsed;
                ModeQAMStackPanel.Visibility = Visibility.Collapsed;
                ModeCOFDMStackPanel.Visibility = Visibility.Collapsed;
                SymbolrateStackPanel.Visibility = Visibility.Collapsed;
                GuardIntervalStackPanel.Visibility = Visibility.Collapsed;

                PreAudioStackPanel.Visibility = Visibility.Visible;
                AltAudioStackPanel.Visibility = Visibility.Visible;
                AudioStackPanel.Visibility = Visibility.Visible;
                FECStackPanel.Visibility = Visibility.Collapsed;  
                AudioLevelStackPanel.Visibility = Visibility.Visible;
                PreSubtitlingStackPanel.Visibility = Visibility.Visible;
                AltSubtitlingStackPanel.Visibility = Visibility.Visible;
                SubtitlingTypeStackPanel.Visibility = Visibility.Visible;
                AspectStackPanel.Visibility = Visibility.Visible;
                DisableTeleStackPanel.Visibility = Visibility.Visible;
                SDTVersionStackPanel.Visibility = Visibility.Collapsed;
                AltDecoderStackPanel.Visibility = Visibility.Visible;
                AudSubCarrierPanel.Visibility = Visibility.Visible;
                DisabledPCRStackPanel.Visibility = Visibility.Visible;
            }
            else if (((App)Application.Current).CurrentBackEndSlot.HWInstall == "QAM" ||
                (((App)Application.Current).CurrentBackEndSlot.HWInstall == "NONE" &&
                ((App)Application.Current).CurrentBackEndSlot.TypeConfig == "QAM"))
            {
                // QAM, or an empty slot configured as QAM: transport-stream, QAM mode,
                // symbol-rate, payload and SDT panels are shown, and all PAL audio and subtitle
                // panels are hidden.
                ConfigurationHeadline.Visibility = Visibility.Visible;
                ConfigurationNotPossibleHeadline.Visibility = Visibility.Collapsed;
                PayloadStackPanel.Visibility = Visibility.Visible;
                TransportstreamIDStackPanel.Visibility = Visibility.Visible;
                GuardIntervalStackPanel.Visibility = Visibility.Collapsed;
                SelectComboBox.Visibility = Visibility.Visible;
                TransmissionModeStackPanel.Visibility = Visibility.Collapsed;
                ModeQAMStackPanel.Visibility = Visibility.Visible;
                ModeCOFDMStackPanel.Visibility = Visibility.Collapsed;
                SymbolrateStackPanel.Visibility = Visibility.Visible;

                PreAudioStackPanel.Visibility = Visibility.Collapsed;
                AltAudioStackPanel.Visibility = Visibility.Collapsed;
                AudioStackPanel.Visibility = Visibility.Collapsed;
                FECStackPanel.Visibility = Visibility.Collapsed;  
                AudioLevelStackPanel.Visibility = Visibility.Collapsed;
                PreSubtitlingStackPanel.Visibility = Visibility.Collapsed;
                AltSubtitlingStackPanel.Visibility = Visibility.Collapsed;
                SubtitlingTypeStackPanel.Visibility = Visibility.Collapsed;
                AspectStackPanel.Visibility = Visibility.Collapsed;
                DisableTeleStackPanel.Visibility = Visibility.Collapsed;
                SDTVersionStackPanel.Visibility = Visibility.Visible;


                AltDecoderStackPanel.Visibility = Visibility.Collapsed;
                AudSubCarrierPanel.Visibility = Visibility.Collapsed;
                DisabledPCRStackPanel.Visibility = Visibility.Collapsed;
            }
            else if (((App)Application.Current).CurrentBackEndSlot.HWInstall == "COFDM" ||
                (((App)Application.Current).CurrentBackEndSlot.HWInstall == "NONE" &&
                ((App)Application.Current).CurrentBackEndSlot.TypeConfig == "COFDM"))
            {
                // COFDM differs from QAM here by showing guard interval, transmission mode, COFDM
                // mode and FEC, and by hiding the symbol rate.
                ConfigurationHeadline.Visibility = Visibility.Visible;
                ConfigurationNotPossibleHeadline.Visibility = Visibility.Collapsed;
                PayloadStackPanel.Visibility = Visibility.Visible;
                TransportstreamIDStackPanel.Visibility = Visibility.Visible;
                GuardIntervalStackPanel.Visibility = Visibility.Visible;
                SelectComboBox.Visibility = Visibility.Visible;
                TransmissionModeStackPanel.Visibility = Visibility.Visible;
                ModeQAMStackPanel.Visibility = Visibility.Collapsed;
                ModeCOFDMStackPanel.Visibility = Visibility.Visible;
                SymbolrateStackPanel.Visibility = Visibility.Collapsed;

                PreAudioStackPanel.Visibility = Visibility.Collapsed;
                AltAudioStackPanel.Visibility = Visibility.Collapsed;
                AudioStackPanel.Visibility = Visibility.Collapsed;
                FECStackPanel.Visibility = Visibility.Visible;  
                AudioLevelStackPanel.Visibility = Visibility.Collapsed;
                PreSubtitlingStackPanel.Visibility = Visibility.Collapsed;
                AltSubtitlingStackPanel.Visibility = Visibility.Collapsed;
                SubtitlingTypeStackPanel.Visibility = Visibility.Collapsed;
                AspectStackPanel.Visibility = Visibility.Collapsed;
                DisableTeleStackPanel.Visibility = Visibility.Collapsed;
                SDTVersionStackPanel.Visibility = Visibility.Visible;

                AltDecoderStackPanel.Visibility = Visibility.Collapsed;
                AudSubCarrierPanel.Visibility = Visibility.Collapsed;
                DisabledPCRStackPanel.Visibility = Visibility.Collapsed;
            }
            else if (((App)Application.Current).CurrentBackEndSlot.HWInstall == "UNKNOWN")
            {
                // Unknown hardware hides every settings panel and both action buttons, so only the
                // "configuration not possible" headline remains.
                ConfigurationHeadline.Visibility = Visibility.Collapsed;
                ConfigurationNotPossibleHeadline.Visibility = Visibility.Visible;
                DisabledStackPanel.Visibility = Visibility.Collapsed;
                SystemStackPanel.Visibility = Visibility.Collapsed;
                ChannelStackPanel.Visibility = Visibility.Collapsed;
                ChannelFrequenceStackPanel.Visibility = Visibility.Collapsed;
                ChannelSpacingStackPanel.Visibility = Visibility.Collapsed;
                SelectStackPanel.Visibility = Visibility.Collapsed;
                RFLevelCorrectionPanel.Visibility = Visibility.Collapsed;
                AudSubCarrierPanel.Visibility = Visibility.Collapsed;
                PayloadStackPanel.Visibility = Visibility.Collapsed;
                TransportstreamIDStackPanel.Visibility = Visibility.Collapsed;
                GuardIntervalStackPanel.Visibility = Visibility.Collapsed;
                SelectComboBox.Visibility = Visibility.Collapsed;
                TransmissionModeStackPanel.Visibility = Visibility.Collapsed;
                ModeQAMStackPanel.Visibility = Visibility.Collapsed;
                ModeCOFDMStackPanel.Visibility = Visibility.Collapsed;
                SymbolrateStackPanel.Visibility = Visibility.Collapsed;

                PreAudioStackPanel.Visibility = Visibility.Collapsed;
                AltAudioStackPanel.Visibility = Visibility.Collapsed;
                AudioStackPanel.Visibility = Visibility.Collapsed;
                FECStackPanel.Visibility = Visibility.Collapsed;  
                AudioLevelStackPanel.Visibility = Visibility.Collapsed;
                PreSubtitlingStackPanel.Visibility = Visibility.Collapsed;
                AltSubtitlingStackPanel.Visibility = Visibility.Collapsed;
                SubtitlingTypeStackPanel.Visibility = Visibility.Collapsed;
                AspectStackPanel.Visibility = Visibility.Collapsed;
                DisableTeleStackPanel.Visibility = Visibility.Collapsed;
                SDTVersionStackPanel.Visibility = Visibility.Collapsed;
                DefaultButton.Visibility = Visibility.Collapsed;
                SubmitButton.Visibility = Visibility.Collapsed;

                AltDecoderStackPanel.Visibility = Visibility.Collapsed;
                DisabledPCRStackPanel.Visibility = Visibility.Collapsed;
            }

            // Outputs other than 1 cannot change channel, system, colour system, RF level or audio
            // sub-carrier.
            if (((App)Application.Current).CurrentBackEndSlot.Output != "1")
            {
                ChannelComboBox.IsEnabled = false;
                SystemComboBox.IsEnabled = false;
                ColourSystemComboBox.IsEnabled = false;
                RFLevelCorrectionComboBox.IsEnabled = false;
                AudSubCarrierComboBox.IsEnabled = false;
            }

            String unit;
            // Unit "1" is shown as "Main unit" and "2" as "Unit 1". Every other value becomes
            // "Unit 2".
            if (((App)Application.Current).CurrentBackEndSlot.Unit == "1")
            {
                unit = "Main unit";
            }
            else if (((App)Application.Current).CurrentBackEndSlot.Unit == "2")
            {
                unit = "Unit 1";
            }
            else
            {
                unit = "Unit 2";
            }
            
            // On the TDH variant the unit is left out of both the title and unitSlot_str. Usage
            // matching in SystemComboBox_SelectionChanged then looks only for "Slot n".
            if (((App)Application.Current).Resources["Variant"].ToString() == "TDH")
            { 
                UnitSlotTitel.Text = "Slot " + ((App)Application.Current).CurrentBackEndSlot.Slot + " - Output " + ((App)Application.Current).CurrentBackEndSlot.Output;
                unitSlot_str = "Slot " + ((App)Application.Current).CurrentBackEndSlot.Slot;
            }
            else
            {
                UnitSlotTitel.Text = unit + " - Slot " + ((App)Application.Current).CurrentBackEndSlot.Slot + " - Output " + ((App)Application.Current).CurrentBackEndSlot.Output;
                unitSlot_str = unit + ", Slot " + ((App)Application.Current).CurrentBackEndSlot.Slot;
            }
            
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("Backends", UriKind.Relative));
        }

        /// <summary>
        /// Opens the picker for the current input mode. PAL types, or a Select combo set to
        /// SERVICES, use the service list; otherwise the frontend list is used. A cached list opens
        /// the picker at once, and if none is cached, the request's reply opens it.
        /// </summary>
        private void ChooseButton_Click(object sender, RoutedEventArgs e)
        {
            if (((App)Application.Current).CurrentBackEndSlot.HWInstall == "PAL" ||
                ((App)Application.Current).CurrentBackEndSlot.HWInstall == "PAL HD->SD" || 
                ((App)Application.Current).CurrentBackEndSlot.HWInstall != "PAL" && 
                ((App)Application.Current).CurrentBackEndSlot.HWInstall != "PAL HD->SD" && 
                ((ComboBoxItem)SelectComboBox.SelectedItem).Tag.ToString() == "SERVICES")
            {
                // InputType is set before the picker opens, so a save made without confirming the
                // picker still sends "Services".
                currentSelect.InputType = "Services";
                if (backendservicelist != null)
                {
                    ShowBackendServiceListWindow();
                }
                else
                {
                    TDXRequest tdxRequest = new TDXRequest();
                    tdxRequest.CMD = Commands.LoadBackendServiceList;
                    tdxRequest.Params.Add(new Param { Identify = "Unit", Value = ((App)Application.Current).CurrentBackEndSlot.Unit });
                    tdxRequest.Params.Add(new Param { Identify = "Slot", Value = ((App)Application.Current).CurrentBackEndSlot.Slot });
                    tdxRequest.Params.Add(new Param { Identify = "Output", Value = ((App)Application.Current).CurrentBackEndSlot.Output });
                    ((App)Application.Current).CurrentSocket.SendRequest(tdxRequest);
                }
            }
            else
            {
                if (frontendlist != null)
                {
                    ShowBackendSelectFrontendWindow();
                }
                else
                {
                    TDXRequest tdxRequest = new TDXRequest();
                    tdxRequest.CMD = Commands.LoadFrontendsList;
                    // Transparent=true is sent with the frontend-list request; the frontends are
                    // filtered again locally in ShowBackendSelectFrontendWindow.
                    tdxRequest.Params.Add(new Param { Identify = "Transparent", Value = "true" });
                    tdxRequest.Params.Add(new Param { Identify = "Unit", Value = ((App)Application.Current).CurrentBackEndSlot.Unit });
                    tdxRequest.Params.Add(new Param { Identify = "Slot", Value = ((App)Application.Current).CurrentBackEndSlot.Slot });
                    tdxRequest.Params.Add(new Param { Identify = "Output", Value = ((App)Application.Current).CurrentBackEndSlot.Output });
                    ((App)Application.Current).CurrentSocket.SendRequest(tdxRequest);
                }
            }
        }

        /// <summary>
        /// Only an OK result changes the selection. The frontend unit and slot become those of the
        /// first marked row, or "0"/"0" if no row is marked, and InputType becomes "Transparent".
        /// </summary>
        private void BackendSelectFrontendWindow_Closed(object sender, EventArgs e)
        {
            BackendSelectFrontendWindow window = (BackendSelectFrontendWindow)sender;
            // DialogResult is a nullable bool, so a window closed without an answer is treated as
            // cancel.
            if (window.DialogResult.HasValue && window.DialogResult.Value)
            {
                if (currentSelect == null)
                {
                    currentSelect = new SelectObject();
                    currentSelect.InputType = "Transparent";
                }
                currentSelect.Unit = "0";
                currentSelect.Slot = "0";

                // The grid's ItemsSource is the grouped view, and enumerating it yields the
                // FrontEndSlot items.
                foreach (FrontEndSlot tempslot in window.UnitDataGrid.ItemsSource)
                {
                    if (tempslot.isSelected)
                    {
                        currentSelect.Unit = tempslot.Unit;
                        currentSelect.Slot = tempslot.Slot;
                        break;
                    }
                }
                currentSelect.InputType = "Transparent";
            }
        }

        /// <summary>
        /// On OK, builds the SaveBackendServiceList request from the mux name and every ticked
        /// service, then marks the form as edited. The request is sent only after the next save
        /// reply arrives, in OnResponseRecieve.
        /// </summary>
        private void BackendServiceListWindow_Closed(object sender, EventArgs e)
        {
            OutputServiceListWindow window = (OutputServiceListWindow)sender;
            if (window.DialogResult.HasValue && window.DialogResult.Value)
            {
                currentSelectedBackendServiceListrequest = new TDXRequest();
                currentSelectedBackendServiceListrequest.CMD = Commands.SaveBackendServiceList;
                currentSelectedBackendServiceListrequest.Params.Add(new Param { Identify = "Unit", Value = ((App)Application.Current).CurrentBackEndSlot.Unit });
                currentSelectedBackendServiceListrequest.Params.Add(new Param { Identify = "Slot", Value = ((App)Application.Current).CurrentBackEndSlot.Slot });
                currentSelectedBackendServiceListrequest.Params.Add(new Param { Identify = "Output", Value = ((App)Application.Current).CurrentBackEndSlot.Output });
                currentSelectedBackendServiceListrequest.Params.Add(new Param { Identify = "Inputtype", Value = "Services" });
                currentSelectedBackendServiceListrequest.Params.Add(new Param { Identify = "Muxname", Value = window.MuxTextbox.Text });

                // Each selected service adds one Param that holds both its service ID and its
                // output service ID.
                foreach (TDXGui.DataModel.Service service in window.ServiceDatagrid.ItemsSource)
                {
                    if (service.Selected)
                    {
                        currentSelectedBackendServiceListrequest.Params.Add(new Param { Identify = "ServiceID", Value = service.Sid.ToString(), Identify1 = "OutputSID", Value1 = service.OutputSid });
                    }
                }
                UpdateSubmitButton();
            }
        }

        /// <summary>
        /// Each call creates a new timer. The old reference is dropped without being disposed here,
        /// but an old timer that has already fired has disposed itself in RequestStatus.
        /// </summary>
        private void StartRequestStatusTimer()
        {
            CheckStatusTimer = new Timer(RequestStatus);
            // The first callback fires after 5000 ms. The 5000 ms period does not repeat in
            // practice, because the callback disposes the timer.
            CheckStatusTimer.Change(5000, 5000);
        }
        
        /// <summary>
        /// Timer callback, which runs on a thread-pool thread. It disposes the timer passed as
        /// state, so polling continues only when the status reply calls StartRequestStatusTimer
        /// again.
        /// </summary>
        void RequestStatus(object state)
        {
            Timer t = (Timer)state;
            t.Dispose();
            TDXRequest tdxRequest = new TDXRequest();
            tdxRequest.CMD = Commands.LoadBackendStatus;

            tdxRequest.Params.Add(new Param { Identify = "Unit", Value = ((App)Application.Current).CurrentBackEndSlot.Unit });
            tdxRequest.Params.Add(new Param { Identify = "Slot", Value = ((App)Application.Current).CurrentBackEndSlot.Slot });
            tdxRequest.Params.Add(new Param { Identify = "Output", Value = ((App)Application.Current).CurrentBackEndSlot.Output });

            ((App)Application.Current).CurrentSocket.SendRequest(tdxRequest);
        }
 
        /// <summary>
        /// Saves straight away when CheckForCollision finds nothing. Otherwise it shows a Yes/No
        /// box with the collision text, and only Yes reaches SubmitButton_Click_OK.
        /// </summary>
        private void SubmitButton_Click(object sender, RoutedEventArgs e)
        {

            string collisionString;
            collisionString = CheckForCollision();

            if (collisionString.Length > 0)
            {
               
                List<string> MessageboxOKandCancelButton = new List<string>();
                MessageboxOKandCancelButton.Add(_triaxresources.Get("Neutral_Yes"));
                MessageboxOKandCancelButton.Add(_triaxresources.Get("Neutral_No"));

                PrineriaMessageBox tempMessageBox = new PrineriaMessageBox(_triaxresources.Get("BackendsSetupPage_OutputChannelConfig_Confirm"), collisionString, MessageBoxButtons.Button2, MessageboxOKandCancelButton, MessageBoxIcon.Question);
                tempMessageBox.OnMessageBoxClosed += new PrineriaMessageBox.MessageBoxClosedDelegate(ConfirmSubmitMsgBox_OnMessageBoxClosed);
                tempMessageBox.Show();
            }
            else
            {
                SubmitButton_Click_OK();
            }
        }

        /// <summary>
        /// Returns a localized warning, or "" when no clash is found. Two cases are checked: output
        /// 1 moving its channel block onto channels used elsewhere, and another output being
        /// re-enabled on an occupied channel.
        /// </summary>
        private string CheckForCollision()
        {
            string collisionString = "";

            //find selected channelname for each output (if any)
           
            string selectedOutputChannel = GetSelectedChannel(ChannelComboBox);

            //adds the current output frequency
            if (("1" == ((App)Application.Current).CurrentBackEndSlot.Output) && (!selectedOutputChannel.Equals(outputChannelName_orig)))
            { 
                // The check runs only on output 1, and only when its channel differs from the
                // loaded one. An unchanged channel returns "".
                outputChannelName[0] = selectedOutputChannel;

                // The channel plan follows the selected system's display text. PAL types use the
                // PAL plan and all others use DVB-T.
                ChannelList channellist = new ChannelList(GetSelectedItem(SystemComboBox));
                List<ChannelListElement> channelsBase;

                if (((App)Application.Current).CurrentBackEndSlot.HWInstall == "PAL" ||
                   ((App)Application.Current).CurrentBackEndSlot.HWInstall == "PAL HD->SD")
                {
                    channelsBase = channellist.CurrentPAL;
                }
                else
                {
                    channelsBase = channellist.CurrentDVBT;
                }

                int selectedChannelNumber = 0;
                // finds selected channelnumber
                foreach (ChannelListElement tempchannellist in channelsBase)
                {
                    // Until the selected channel is passed, selectedChannelNumber is 0. Entries
                    // numbered 1 to 3 can then briefly fill slots before being overwritten, which
                    // assumes the list is ordered by channel number.
                    if (selectedOutputChannel == tempchannellist.ChannelString)
                    {
                        selectedChannelNumber = tempchannellist.ChannelNumber;
                        continue;
                    }
                    if (1 + selectedChannelNumber == tempchannellist.ChannelNumber)
                    {
                        outputChannelName[1] = tempchannellist.ChannelString;
                        continue;
                    }
                    if (2 + selectedChannelNumber == tempchannellist.ChannelNumber)
                    {
                        outputChannelName[2] = tempchannellist.ChannelString;
                        continue;
                    }
                    if (3 + selectedChannelNumber == tempchannellist.ChannelNumber)
                    {
                        outputChannelName[3] = tempchannellist.ChannelString;
                        continue;
                    }
                }

                // This loop repeats the offset search for the channels the slot used before the
                // edit. An offset is filled only if that output was active originally, and index 0
                // is the loaded channel itself.
                int origChannelNumber = 0;
                string[] outputUsedChannelName = new string[] { "", "", "", ""};

                outputUsedChannelName[0] = outputChannelName_orig;
                // finds selected channelnumber
                foreach (ChannelListElement tempchannellist in channelsBase)
                {
                    if (outputChannelName_orig == tempchannellist.ChannelString)
                    {
                        origChannelNumber = tempchannellist.ChannelNumber;
                        continue;
                    }
                    if (1 + origChannelNumber == tempchannellist.ChannelNumber && outputsEnabled_orig[1]) 
                    {
                        outputUsedChannelName[1] = tempchannellist.ChannelString;
                        continue;
                    }
                    if (2 + origChannelNumber == tempchannellist.ChannelNumber && outputsEnabled_orig[2])
                    {
                        outputUsedChannelName[2] = tempchannellist.ChannelString;
                        continue;
                    }
                    if (3 + origChannelNumber == tempchannellist.ChannelNumber && outputsEnabled_orig[3])
                    {
                        outputUsedChannelName[3] = tempchannellist.ChannelString;
                        continue;
                    }
                 }
                

                //Finds all channels created on all outputs.
                foreach (ChannelUsageModel tempchanneloccupied in CurrentChannelUsageList)
                {
                    // Outputs 2 to 4 (indexes 1 to 3) are checked. An output counts only if it was
                    // active, its new channel appears in the usage list, and the channel is not
                    // one this slot already used. Example: old channel number 21 with outputs 2
                    // and 3 active, new number 22. The used set is 21, 22 and 23. Output 2 moves
                    // to 23, which is in that set, so it is fine. Output 3 moves to 24; if 24 is
                    // in use, the collision text is set.
                    for (int i = 1; i < 4; i++)
                    {
                        //If there is one used channel that is the same as a channel we just has created for channels from this one or previus outputs.
                        if (outputsEnabled_orig[i] && outputChannelName[i] == tempchanneloccupied.Channel)
                        { 
                            // A match against the slot's own old channels means the usage entry is
                            // this slot itself, not another output.
                            bool collisionFound = false;
                            for (int j = 0; j < 4; j++)
                            {
                                if (outputChannelName[i] == outputUsedChannelName[j])
                                {
                                    collisionFound = true;
                                }
                            }

                            if (!collisionFound)
                            { 
                                // The message names the selected channel for output 1, not the
                                // clashing channel. Later matches overwrite it with the same text.
                                collisionString = _triaxresources.Get("BackendsSetupPage_CollisionByChosing_Part1") + " " + selectedOutputChannel + " " + _triaxresources.Get("BackendsSetupPage_CollisionByChosing_Part2");
                            }
                        }
                    }
                }
            }
            else if ("1" != ((App)Application.Current).CurrentBackEndSlot.Output)
            { 
                // Output "2" maps to index 1 of outputsEnabled_orig, and so on up to output "4".
                bool outputEnabled = outputsEnabled_orig[Int32.Parse(((App)Application.Current).CurrentBackEndSlot.Output) - 1];
                bool isEnabled = !DisabledOutput.IsChecked.Value;

                if (outputEnabled != isEnabled)
                {
                    // The warning applies only to switching a previously unused output on
                    // (unchecking Disabled). It fires when the output's selected channel appears
                    // anywhere in the usage list.
                    if (!outputEnabled)
                    { 
                        foreach (ChannelUsageModel tempchanneloccupied in CurrentChannelUsageList)
                        {
                            if (selectedOutputChannel == tempchanneloccupied.Channel)
                            {
                                collisionString = _triaxresources.Get("BackendsSetupPage_CollisionByEnabling");
                            }
                        }
                    }
                }
            }
            return collisionString;
        }

        /// <summary>
        /// Only Yes saves; No leaves the edits on the page unsaved.
        /// </summary>
        private void ConfirmSubmitMsgBox_OnMessageBoxClosed(MessageBoxResult result)
        {
            if (result == MessageBoxResult.Yes)
            {
                SubmitButton_Click_OK();
            }
        }
        

        /// <summary>
        /// Builds the save request. Identifiers, state, system, channel, frequency, RF level and
        /// bandwidth are common; PAL and non-PAL then add their own fields. The reply is handled in
        /// the save branch of OnResponseRecieve.
        /// </summary>
        private void SubmitButton_Click_OK()
        {
            TDXRequest tdxRequest = new TDXRequest();

            tdxRequest.Params.Add(new Param { Identify = "Unit", Value = ((App)Application.Current).CurrentBackEndSlot.Unit });
            tdxRequest.Params.Add(new Param { Identify = "Slot", Value = ((App)Application.Current).CurrentBackEndSlot.Slot });
            tdxRequest.Params.Add(new Param { Identify = "Output", Value = ((App)Application.Current).CurrentBackEndSlot.Output });

            tdxRequest.Params.Add(new Param { Identify = "Type", Value = ((App)Application.Current).CurrentBackEndSlot.HWInstall });

            // Booleans go out as the strings "true" and "false", the same form the load replies
            // are compared against.
            tdxRequest.Params.Add(new Param { Identify = "Disabled", Value = DisabledOutput.IsChecked.Value == true ? "true" : "false" });
            tdxRequest.Params.Add(new Param { Identify = "System", Value = GetSelectedItem(SystemComboBox) });
            tdxRequest.Params.Add(new Param { Identify = "Channel", Value = GetSelectedChannel(ChannelComboBox) });
            // FreqText is the snapped frequency, either typed or copied from the selected plan
            // channel.
            tdxRequest.Params.Add(new Param { Identify = "ChannelFreq", Value = FreqText});
            // These casts assume the combo has a selection. A null SelectedItem would throw here,
            // and the same holds for every other Tag read below.
            tdxRequest.Params.Add(new Param { Identify = "RFLevelCorrection", Value = ((ComboBoxItem)RFLevelCorrectionComboBox.SelectedItem).Tag.ToString() });
            tdxRequest.Params.Add(new Param { Identify = "Bandwidth", Value = ((ComboBoxItem)ChannelSpacingComboBox.SelectedItem).Tag.ToString() });
            if (((App)Application.Current).CurrentBackEndSlot.HWInstall == "PAL" || ((App)Application.Current).CurrentBackEndSlot.HWInstall == "PAL HD->SD")
            {
                tdxRequest.CMD = Commands.SaveBackendPAL;
                // Free-text languages are read from the auto-complete box added to each list by
                // the PAL load.
                tdxRequest.Params.Add(new Param { Identify = "PreAudio", Value = ((AutoCompleteBox)PreAudioList.Items.First()).Text });
                tdxRequest.Params.Add(new Param { Identify = "AltAudio", Value = ((AutoCompleteBox)AltAudioList.Items.First()).Text });
                tdxRequest.Params.Add(new Param { Identify = "AudioSystem", Value = ((ComboBoxItem)AudioComboBox.SelectedItem).Tag.ToString() });
                
                tdxRequest.Params.Add(new Param { Identify = "AudioLevel", Value = ((ComboBoxItem)AudioLevelComboBox.SelectedItem).Tag.ToString() });

                tdxRequest.Params.Add(new Param { Identify = "PreSubTitle", Value = ((AutoCompleteBox)PreSubtitlingList.Items.First()).Text });
                tdxRequest.Params.Add(new Param { Identify = "AltSubTitle", Value = ((AutoCompleteBox)AltSubtitlingList.Items.First()).Text });
                tdxRequest.Params.Add(new Param { Identify = "SubTitleType", Value = ((ComboBoxItem)SubtitlingTypeComboBox.SelectedItem).Tag.ToString() });
                
                
                // GetSelectedItem sends Content text; the Tag-based parameters above send codes.
                tdxRequest.Params.Add(new Param { Identify = "AspectRatio", Value = GetSelectedItem(AspectComboBox) });
                tdxRequest.Params.Add(new Param { Identify = "DisableTeletext", Value = DisableTeleCheckbox.IsChecked.Value == true ? "true" : "false" });

                tdxRequest.Params.Add(new Param { Identify = "ColourSystem", Value = ((ComboBoxItem)ColourSystemComboBox.SelectedItem).Tag.ToString() });
                tdxRequest.Params.Add(new Param { Identify = "SubtitleOffset", Value = SubtitleOffsetText });
                tdxRequest.Params.Add(new Param { Identify = "AltDecoderSettings", Value = AltDecoderCheckbox.IsChecked.Value == true ? "true" : "false" });
                tdxRequest.Params.Add(new Param { Identify = "AudioSubCarrierAtt", Value = ((ComboBoxItem)AudSubCarrierComboBox.SelectedItem).Tag.ToString() });
                tdxRequest.Params.Add(new Param { Identify = "DisablePCR", Value = DisabledPCR.IsChecked.Value == true ? "true" : "false" });
            }
            else
            {
                tdxRequest.CMD = Commands.SaveBackendNonPAL;
                // The frontend choice comes from currentSelect, as edited by the pickers and the
                // Select combo.
                tdxRequest.Params.Add(new Param { Identify = "Select", Value = currentSelect.InputType });
                tdxRequest.Params.Add(new Param { Identify = "Frontendunit", Value = currentSelect.Unit });
                tdxRequest.Params.Add(new Param { Identify = "Frontendslot", Value = currentSelect.Slot });
                if (((App)Application.Current).CurrentBackEndSlot.HWInstall == "QAM")
                {
                    // Mode is read from the combo that matches the hardware; the other mode combo
                    // is hidden for that type.
                    tdxRequest.Params.Add(new Param { Identify = "Mode", Value = GetSelectedItem(ModeQAMComboBox) });
                }
                else
                {
                    tdxRequest.Params.Add(new Param { Identify = "Mode", Value = GetSelectedItem(ModeCOFDMComboBox) });
                }
                tdxRequest.Params.Add(new Param { Identify = "Symbolrate", Value = SymbolRateText });
                tdxRequest.Params.Add(new Param { Identify = "FEC", Value = GetSelectedItem(FECComboBox) });
                tdxRequest.Params.Add(new Param { Identify = "Guardinterval", Value = GetSelectedItem(GuardintervalComboBox) });
                tdxRequest.Params.Add(new Param { Identify = "TransportstreamID", Value = TransportstreamIDTextBox.Text });
                // "-1" here means no manual SDT version, as set by Man_SDT_Checkbox_Click.
                tdxRequest.Params.Add(new Param { Identify = "SDT_Version", Value = SDTVersionTextBox.Text });
            }

            ((App)Application.Current).CurrentSocket.SendRequest(tdxRequest);
        }

        /// <summary>
        /// Returns the selected plan channel's frequency as text, or "" when nothing is selected.
        /// </summary>
        private string GetSelectedChannelFreq(ComboBox comboBox)
        {
            if (comboBox.SelectedItem != null)
            {
                return ((ChannelListElement)comboBox.SelectedItem).Frequency.ToString();
            }
            return "";
        }

        /// <summary>
        /// Returns the selected channel's name, which may be "Frequency" for manual entry, or ""
        /// when nothing is selected.
        /// </summary>
        private string GetSelectedChannel(ComboBox comboBox)
        {
            if (comboBox.SelectedItem != null)
            {
                return ((ChannelListElement)comboBox.SelectedItem).ChannelString;
            }
            return "";
        }
        /// <summary>
        /// Returns the selected item's display Content as text, or "" when nothing is selected. The
        /// items must be ComboBoxItems.
        /// </summary>
        private string GetSelectedItem(ComboBox comboBox)
        {
            if (comboBox.SelectedItem != null)
            {
                return ((ComboBoxItem)comboBox.SelectedItem).Content.ToString();
            }
            return "";
        }
        

        /// <summary>
        /// Asks for confirmation before resetting to defaults. UpdateSubmitButton runs as soon as
        /// the box opens, whatever the answer.
        /// </summary>
        private void DefaultButton_Click(object sender, RoutedEventArgs e)
        {
            List<string> MessageboxOKandCancelButton = new List<string>();
            MessageboxOKandCancelButton.Add(_triaxresources.Get("Neutral_Yes"));
            MessageboxOKandCancelButton.Add(_triaxresources.Get("Neutral_No"));
            PrineriaMessageBox tempMessageBox = new PrineriaMessageBox(_triaxresources.Get("ConfirmDefaultTitleMessageBox"), _triaxresources.Get("ConfirmDefaultMessageMessageBox"), MessageBoxButtons.Button2, MessageboxOKandCancelButton, MessageBoxIcon.Question);
            tempMessageBox.OnMessageBoxClosed += new PrineriaMessageBox.MessageBoxClosedDelegate(ConfirmDefaultMsgBox_OnMessageBoxClosed);
            tempMessageBox.Show();
            UpdateSubmitButton();
        }

        /// <summary>
        /// On Yes, sends SetDefault for the whole back-end slot: Unit and Slot with HWtype "BE",
        /// without an Output. The reply reloads the page's settings.
        /// </summary>
        private void ConfirmDefaultMsgBox_OnMessageBoxClosed(MessageBoxResult result)
        {
            if (result == MessageBoxResult.Yes)
            {
                TDXRequest tdxRequest = new TDXRequest();
                tdxRequest.CMD = Commands.SetDefault;
                tdxRequest.Params.Add(new Param { Identify = "Unit", Value = ((App)Application.Current).CurrentBackEndSlot.Unit });
                tdxRequest.Params.Add(new Param { Identify = "HWtype", Value = "BE" });
                tdxRequest.Params.Add(new Param { Identify = "Slot", Value = ((App)Application.Current).CurrentBackEndSlot.Slot });
                ((App)Application.Current).CurrentSocket.SendRequest(tdxRequest);
            }
        }
        
        /// <summary>
        /// Estimates QAM payload as symbol rate × bits per symbol × a fixed ratio, rounded to an
        /// integer. Empty or non-numeric symbol rate text returns 0.
        /// </summary>
        public int Payload_QAM(string QAMMode, string Symbolrate)
        {
            if (Symbolrate.Length == 0)
            {
                return 0;
            }

            int symbolRateValue;
            if (!Int32.TryParse(Symbolrate, out symbolRateValue))
            {
                return 0;
            }

            // Bits per symbol are log2 of the constellation size, from 4 for 16-QAM to 8 for
            // 256-QAM. An unrecognized mode leaves 0, so the payload is 0.
            int bitsPerSymbol = 0;
            if (QAMMode == "16-QAM")
            {
                bitsPerSymbol = 4;
            }
            else if (QAMMode == "32-QAM")
            {
                bitsPerSymbol = 5;
            }
            else if (QAMMode == "64-QAM")
            {
                bitsPerSymbol = 6;
            }
            else if (QAMMode == "128-QAM")
            {
                bitsPerSymbol = 7;
            }
            else if (QAMMode == "256-QAM")
            {
                bitsPerSymbol = 8;
            }

            // Example: 6900 with "64-QAM" gives 6900 × 6 = 41400, times the ratio, then rounded.
            // The multiplication of the two ints is done in int before the ratio is applied.
            double value = symbolRateValue * bitsPerSymbol * ConstValues.Outputs_QAM_PayloadRatio;

            return (int) Math.Round(value, 0);
        }

        /// <summary>
        /// Looks up the COFDM payload in an embedded XML table chosen by bandwidth, keyed by
        /// modulation, code rate and guard interval. Any bandwidth without a table, or a key with
        /// no match, returns 0.
        /// </summary>
        public int Payload_COFDM(string QAMMode, string FEC, string Guardinterval, string Bandwidth)
        { 
            XDocument xDoc = null;
            Stream xmlstream = null;
            Assembly a = Assembly.GetExecutingAssembly();
            // Both "6 MHz" and "6" are accepted. A selected item passes its Content text, while
            // the backendnonpal fallback passes the stored bandwidth value, and the two can be
            // spelled differently.
            if (Bandwidth == "6 MHz" || Bandwidth == "6")
            {
                xmlstream = a.GetManifestResourceStream("TDXGui.XMLData.BitRate_DVB-T_6MHz.xml");
            }
            else if (Bandwidth == "7 MHz" || Bandwidth == "7")
            {
                xmlstream = a.GetManifestResourceStream("TDXGui.XMLData.BitRate_DVB-T_7MHz.xml");
            }
            else if (Bandwidth == "8 MHz" || Bandwidth == "8")
            {
                xmlstream = a.GetManifestResourceStream("TDXGui.XMLData.BitRate_DVB-T_8MHz.xml");
            }

            if (xmlstream != null)
            {
                xDoc = XDocument.Load(xmlstream);
                xmlstream.Close();

                // Descendants searches at any depth, so the table can nest its elements freely.
                // The first element whose id matches at each level wins.
                foreach (XElement modulations in xDoc.Descendants("modulation"))
                {
                    if (modulations.Attribute("id").Value == QAMMode)
                    {
                        foreach (XElement coderates in modulations.Descendants("coderate"))
                        {
                            if (coderates.Attribute("id").Value == FEC)
                            {
                                foreach (XElement guardintervals in coderates.Descendants("guardinterval"))
                                {
                                    if (guardintervals.Attribute("id").Value == Guardinterval)
                                    {
                                        // The matching guardinterval element's text is the
                                        // payload. Text that is not an integer makes Int32.Parse
                                        // throw.
                                        return Int32.Parse(guardintervals.Value);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Sets the payload bar's maximum from the QAM mode combo and the symbol-rate text box. It
        /// does nothing for other hardware.
        /// </summary>
        private void UpdatePayloadProgressbarQAM()
        {
            if (((App)Application.Current).CurrentBackEndSlot.HWInstall == "QAM")
            {
                // The text box is read directly instead of SymbolRateText, so the estimate follows
                // typing that has not yet passed validation.
                int maxpayload = Payload_QAM(GetSelectedItem(ModeQAMComboBox), SymbolrateTxtBx.Text);

                PayloadProgressbar.Maximum = maxpayload;
            }
        }

        /// <summary>
        /// Sets the bar maximum from the COFDM table. It does nothing for other hardware.
        /// </summary>
        private void UpdatePayloadProgressbarCOFDM()
        {
            if (((App)Application.Current).CurrentBackEndSlot.HWInstall == "COFDM")
            {
                // Each argument uses the combo's selection when there is one, and otherwise the
                // value from the last non-PAL reply. That fallback needs backendnonpal to be set.
                int maxValue = Payload_COFDM((ModeCOFDMComboBox.SelectedItem != null) ? GetSelectedItem(ModeCOFDMComboBox) : backendnonpal.Mode,
                (FECComboBox.SelectedItem != null) ? GetSelectedItem(FECComboBox) : backendnonpal.FEC,
                (GuardintervalComboBox.SelectedItem != null) ? GetSelectedItem(GuardintervalComboBox) : backendnonpal.Guardinterval,
                (ChannelSpacingComboBox.SelectedItem != null) ? GetSelectedItem(ChannelSpacingComboBox) : backendnonpal.Bandwidth);

                PayloadProgressbar.Maximum = maxValue;
            }
        }

        /// <summary>
        /// Reacts to a channel change. Manual frequency unlocks the frequency box and spacing. A
        /// plan channel copies its frequency and spacing and locks both controls.
        /// </summary>
        private void ChannelComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            ChannelListElement selectedItem = ChannelComboBox.SelectedItem as ChannelListElement;

            if (selectedItem != null)
            {
                
                // ChannelNumber -1 identifies the "Frequency" entry inserted at the top of the
                // list by SystemComboBox_SelectionChanged.
                if (selectedItem.ChannelNumber == -1) //test for freq
                {
                    ChannelFrequenceTxtBx.IsEnabled = true;
                    ChannelSpacingComboBox.IsEnabled = true;
                }
                else
                {
                    ChannelFrequenceTxtBx.IsEnabled = false;
                    // A plan channel may lie above the typed-entry maximum (System L CH70 and up),
                    // so it bypasses the setter's checks.
                    _freqtext = selectedItem.Frequency.ToString();
                    NotifyPropertyChanged("FreqText");

                    ChannelSpacingComboBox.IsEnabled = false;
                    // The spacing follows the plan channel's ChannelSpacing, which is matched
                    // against the item Tags.
                    UpdateCmbbxIndex(ChannelSpacingComboBox, selectedItem.ChannelSpacing);
                }
                UpdateSubmitButton();
            }

        }

        /// <summary>
        /// Rebuilds the channel list for the selected system and marks channels used by other slots
        /// as unavailable. It records which outputs of this slot are in use, puts a "Frequency"
        /// entry first, and sets which audio modes the system offers.
        /// </summary>
        private void SystemComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The display text picks the channel plan, upper-cased for ChannelList, and it also
            // selects the audio-mode branch below by its original spelling.
            String type = ((ComboBoxItem)SystemComboBox.SelectedItem).Content.ToString();

            ChannelComboBox.ItemsSource = null;
            ChannelList channellist = new ChannelList(type.ToUpper());

            List<ChannelListElement> channelsBase;

            

            // && binds tighter than ||, so this means PAL, PAL HD->SD, or an empty slot configured
            // as one of those two, the same rule as UpdateGUI.
            if (((App)Application.Current).CurrentBackEndSlot.HWInstall == "PAL" ||
                ((App)Application.Current).CurrentBackEndSlot.HWInstall == "PAL HD->SD" ||
                (((App)Application.Current).CurrentBackEndSlot.HWInstall == "NONE" &&
                ((App)Application.Current).CurrentBackEndSlot.TypeConfig == "PAL" ||
                ((App)Application.Current).CurrentBackEndSlot.HWInstall == "NONE" &&
                ((App)Application.Current).CurrentBackEndSlot.TypeConfig == "PAL HD->SD"))
            {
                channelsBase = channellist.CurrentPAL;
            }
            else
            {
                channelsBase = channellist.CurrentDVBT;
            }

            
            

            // Flags from a previous system selection are cleared before the usage marks are set
            // again.
            foreach (ChannelListElement tempchannellist in channelsBase)
            {
                tempchannellist.UsedBy = "";
                tempchannellist.IsEnabled = true;
            }

            //finds all combinations used
            foreach (ChannelListElement tempchannellist in channelsBase)
            {
                foreach (ChannelUsageModel tempchanneloccupied in CurrentChannelUsageList)
                {
                    if (tempchanneloccupied.Channel == tempchannellist.ChannelString)
                    {
                        tempchannellist.UsedBy = tempchanneloccupied.UsageLocation;
                        // A channel used by this slot stays selectable and sets the in-use flag
                        // for its output suffix. A channel used by any other location is disabled.
                        // Either way, UsedBy shows where it is used.
                        if (tempchanneloccupied.UsageLocation.Contains(unitSlot_str))
                        {
                            // The suffix order sets at most one flag per usage entry. A location
                            // containing both "-1" and another suffix counts as output 1.
                            if (tempchanneloccupied.UsageLocation.Contains("-1"))
                            {
                                outputsEnabled_orig[0] = true;
                            }

                            else if (tempchanneloccupied.UsageLocation.Contains("-2"))
                            {
                                outputsEnabled_orig[1] = true;
                            }

                            else if (tempchanneloccupied.UsageLocation.Contains("-3"))
                            {
                                outputsEnabled_orig[2] = true;
                            }

                            else if (tempchanneloccupied.UsageLocation.Contains("-4"))
                            {
                                outputsEnabled_orig[3] = true;
                            }
                        }
                        else
                        {
                            tempchannellist.IsEnabled = false;
                        }
                    }
                }
            }

            // The manual entry gets number -1 and sits at index 0. Both
            // ChannelComboBox_SelectionChanged and UpdateCmbChannel's default rely on that
            // position.
            channelsBase.Insert(0, new ChannelListElement(-1, 0, "Frequency"));
            ChannelComboBox.ItemsSource = channelsBase;

            // AudioComboBox's handler is detached while its items' visibility changes and attached
            // again afterwards, so any selection change during the update does not reach it.
            AudioComboBox.SelectionChanged -= new SelectionChangedEventHandler(AudioComboBox_SelectionChanged);
            MONO.Visibility = Visibility.Visible;
           
            // B/G offers every audio mode. D/K, I, L and New Zealand B/G lack A2 stereo, and
            // Australian B lacks both NICAM modes. Other names keep whatever visibility was last
            // set, apart from MONO, which is always shown.
            if (type == "B/G")
            {
                A2STEREO.Visibility = Visibility.Visible;
                A2DUALAUDIO.Visibility = Visibility.Visible;
                NICAMSTEREO.Visibility = Visibility.Visible;
                NICAMDUALAUDIO.Visibility = Visibility.Visible;
            }
            else if (type == "D/K" || type == "I" || type == "L" || type == "New Zealand B/G")
            {
                A2STEREO.Visibility = Visibility.Collapsed;
                A2DUALAUDIO.Visibility = Visibility.Visible;
                NICAMSTEREO.Visibility = Visibility.Visible;
                NICAMDUALAUDIO.Visibility = Visibility.Visible;
            }
            else if(type == "Australian B")
            {
                A2STEREO.Visibility = Visibility.Visible;
                A2DUALAUDIO.Visibility = Visibility.Visible;
                NICAMSTEREO.Visibility = Visibility.Collapsed;
                NICAMDUALAUDIO.Visibility = Visibility.Collapsed;
            }
            
            AudioComboBox.SelectionChanged += new SelectionChangedEventHandler(AudioComboBox_SelectionChanged);
            UpdateSubmitButton();
        }

        private void ColourSystemComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateSubmitButton();
        }

        private void SubtitleOffsetTxtBx_TextChanged(object sender, TextChangedEventArgs e)
        {
            UpdateSubmitButton();
        }

        /// <summary>
        /// The signature takes key-event args, so this runs on key events of the symbol-rate box
        /// and recomputes the QAM maximum from the box's current text.
        /// </summary>
        private void SymbolrateTxtBx_TextChanged(object sender, System.Windows.Input.KeyEventArgs e)
        {
            UpdatePayloadProgressbarQAM();
            UpdateSubmitButton();
        }
        private void ModeQAMComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdatePayloadProgressbarQAM();
            UpdateSubmitButton();
        }
        /// <summary>
        /// The COFDM handlers recompute the maximum whenever any table key changes.
        /// UpdatePayloadProgressbarCOFDM ignores them on other hardware.
        /// </summary>
        private void ModeCOFDMComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdatePayloadProgressbarCOFDM();
            UpdateSubmitButton();
        }

        private void GuardintervalComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdatePayloadProgressbarCOFDM();
            UpdateSubmitButton();
        }

        private void FECComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdatePayloadProgressbarCOFDM();
            UpdateSubmitButton();
        }

        private void ChannelSpacingComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdatePayloadProgressbarCOFDM();
            UpdateSubmitButton();
        }
        private void DisabledOutput_Click(object sender, RoutedEventArgs e)
        {
            UpdateSubmitButton();
        }
        private void SelectComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
            // The null check covers a selection event that arrives before the SelectComboBox field
            // has been assigned.
            if (SelectComboBox != null)
            {
                // The item Tag "SERVICES" picks service mode and every other tag picks
                // transparent, kept in currentSelect for the save.
                if (((ComboBoxItem)SelectComboBox.SelectedItem).Tag.ToString() == "SERVICES")
                {
                    currentSelect.InputType = "Services";
                }
                else
                {
                    currentSelect.InputType = "Transparent";
                }

                UpdateSubmitButton();
            }
        }
        private void PreAudioComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateSubmitButton();
        }
        private void AltAudioComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateSubmitButton();
        }

        private void AudioComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateSubmitButton();
        }

       

        private void RFLevelCorrectionComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateSubmitButton();
        }


        private void AudSubCarrierComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateSubmitButton();
        }
        private void DualAudioCheckbox_Click(object sender, RoutedEventArgs e)
        {
            UpdateSubmitButton();
        }

        private void AudioLevelComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateSubmitButton();
        }

        private void PreSubtitlingComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateSubmitButton();
        }
        private void AltSubtitlingComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateSubmitButton();
        }
        private void SubtitlingTypeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateSubmitButton();
        }

        
        private void AspectComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateSubmitButton();
        }


        private void DisableTeleCheckbox_Click(object sender, RoutedEventArgs e)
        {
            UpdateSubmitButton();
        }

        /// <summary>
        /// Marks unsaved edits by turning the submit text red. The colour is set only after a load
        /// reply has enabled CanUpdateSubmitButton, and it is not changed back anywhere on this
        /// page.
        /// </summary>
        private void UpdateSubmitButton()
        {
            if (SubmitButtonButtonText != null && CanUpdateSubmitButton)
            {
                SubmitButtonButtonText.Foreground = new SolidColorBrush(Colors.Red);
            }
        }

        
        
        
        /// <summary>
        /// Asks before resetting the whole back-end module. The request is sent from
        /// ConfirmResetMsgBox_OnMessageBoxClosed.
        /// </summary>
        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            //Show quesion that we will reset, reset all back-end outputs. continue?
            List<string> MessageboxOKandCancelButton = new List<string>();
            MessageboxOKandCancelButton.Add(_triaxresources.Get("Neutral_Yes"));
            MessageboxOKandCancelButton.Add(_triaxresources.Get("Neutral_No"));
            PrineriaMessageBox tempMessageBox = new PrineriaMessageBox(_triaxresources.Get("BackendsSetup_Confirm_Reset_Header"), _triaxresources.Get("BackendsSetup_Confirm_Reset_Text"), MessageBoxButtons.Button2, MessageboxOKandCancelButton, MessageBoxIcon.Question);
            tempMessageBox.OnMessageBoxClosed += new PrineriaMessageBox.MessageBoxClosedDelegate(ConfirmResetMsgBox_OnMessageBoxClosed);
            tempMessageBox.Show();
        }

        /// <summary>
        /// On Yes, sends ResetModule for the slot with ModuleType "BE". OnResponseRecieve has no
        /// branch for this command, so only an error reply shows anything.
        /// </summary>
        private void ConfirmResetMsgBox_OnMessageBoxClosed(MessageBoxResult result)
        {
            if (result == MessageBoxResult.Yes)
            {
                TDXRequest tdxRequest = new TDXRequest();
                tdxRequest.CMD = Commands.ResetModule;
                tdxRequest.Params.Add(new Param { Identify = "Unit", Value = ((App)Application.Current).CurrentBackEndSlot.Unit });
                tdxRequest.Params.Add(new Param { Identify = "Slot", Value = ((App)Application.Current).CurrentBackEndSlot.Slot });
                tdxRequest.Params.Add(new Param { Identify = "ModuleType", Value = "BE" });
                ((App)Application.Current).CurrentSocket.SendRequest(tdxRequest);
            }
        }

        /// <summary>
        /// Checking the box enables manual SDT versions and starts at "1". Clearing it writes the
        /// "-1" that means no manual version.
        /// </summary>
        private void Man_SDT_Checkbox_Click(object sender, RoutedEventArgs e)
        {
            if (Man_SDT_Checkbox.IsChecked == true)
            {
                SDTVersionTextBox.IsEnabled = true;
                SDTVersionTextBox.Text = "1";
            }
            else
            {
                SDTVersionTextBox.IsEnabled = false;
                SDTVersionTextBox.Text = "-1";
            }
        }

        private void AltDecoderCheckbox_Click(object sender, RoutedEventArgs e)
        {

        }

        private void DisabledPCR_Click(object sender, RoutedEventArgs e)
        {

        }
        
        /// <summary>
        /// Any key in the transport-stream ID box marks the form as edited; the text itself is read
        /// only on submit.
        /// </summary>
        private void TransportstreamIDTextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            UpdateSubmitButton();
        }
    }
    
}
