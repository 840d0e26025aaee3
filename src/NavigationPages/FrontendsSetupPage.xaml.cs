/*
 * Runs the setup page for one input: a frontend slot or an IP input, as chosen by the
 * application's CurrentInputType and its current slot or IP input objects. On navigation it
 * attaches to the shared socket, sends a load request and starts a self-disposing status timer.
 * Each tick sends a status request, and each successful status reply schedules the next tick;
 * while no list is bound or no SDT has been found, it also asks for the service list.
 * OnResponseRecieve receives every reply and either fills the controls, service grid and status
 * area or navigates back after a save. The page-level serviceList counters enforce the service
 * caps while rows are ticked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Xml.Serialization;
using System.IO;
using System.Threading;
using System.ComponentModel.DataAnnotations;
using System.Windows.Media;
using TDXGui.DataModel;
using MessageBoxControl;
using TDXGui.Dialogs;


namespace TDXGui.NavigationPages
{
    public partial class FrontendsSetupPage : BaseNavigationPage
    {
        #region Class variables

        /// <summary>
        /// Delay in milliseconds, as passed to Timer.Change, between a successful status reply and
        /// the next status request.
        /// </summary>
        private static int TIMEOUT = 5000;
        /// <summary>
        /// Delay in milliseconds before the first status request after navigating to the page,
        /// shorter than the regular polling delay.
        /// </summary>
        private static int TIMEOUT_FIRST_TIME = 1000;
        /// <summary>
        /// Refers to the most recently started status timer; OnNavigatedFrom and
        /// RestartRequestStatusTimer dispose the one it points to. Each timer disposes itself in
        /// ReqestStatus on its first tick, so polling goes on only because every status reply
        /// starts a new timer.
        /// </summary>
        private System.Threading.Timer CheckStatusTimer = null;
        /// <summary>
        /// Last service list deserialized from a service-list reply. The checkbox, select-all and
        /// select-none handlers adjust its NoServices and UsedIPInServices counters in place, and
        /// the A/V and HDMI save path edits Services[0] directly.
        /// </summary>
        ServiceList serviceList;
        /// <summary>
        /// Address and source pairs from the LoadIPInput reply; validateIPAdress rejects any typed
        /// address already listed here and names its source.
        /// </summary>
        List<IpSourcePair> myIPUsageList;
        /// <summary>
        /// Set by updateOK and cleared when the matching save reply arrives; while set, the
        /// SaveFrontend and SaveIPInput handlers keep the page open instead of navigating back to
        /// Frontends.
        /// </summary>
        bool IsUpdate = false;
        /// <summary>
        /// True when the loaded frontend reports isTransparent; it stops an empty grid from
        /// triggering a service-list request on each status reply.
        /// </summary>
        bool IsTransparent = false;
        /// <summary>
        /// SDTFound flag of the last non-empty service list handled. While false, every status
        /// reply asks for the service list again. For IP inputs, a change from false to true merges
        /// the ticks already in the grid into the new list.
        /// </summary>
        bool isSDTFound = false;
        /// <summary>
        /// Dotted start address of a 512-address block that validateIPAdress refuses; an empty
        /// string skips that check.
        /// </summary>
        private string ReservedIpRangeStart;
        /// <summary>
        /// From the IP input reply: the input already chosen as alternative EIT source, named in
        /// the warning when UseForAltEIT is ticked; empty means none.
        /// </summary>
        private string EITInputAllreadyChosenAs;
        /// <summary>
        /// Set from the load reply; non-empty text names the inputs that use this one as EIT source
        /// and triggers the warnings before a frontend save or when UseForAltEIT is cleared.
        /// </summary>
        private string WhoUsesMeAsEITSource;
        /// <summary>
        /// Backing fields of the validated properties below; each changes only after its setter's
        /// checks pass.
        /// </summary>
        private string _freqtext;
        private string _symbolratetext;
        private string _servicenametext;
        /// <summary>
        /// Resolves the resource keys used for dialog texts, validation messages, labels and titles
        /// throughout the page.
        /// </summary>
        PrineriaResources _triaxresources = new PrineriaResources();

		#endregion

        #region properties

        /// <summary>
        /// Frequency text, read and written through this validating property. The setter parses an
        /// int and throws ValidationException for non-numbers. DVB-S is checked against the DVB-S
        /// limits; DVB-T, DVB-C and DVB-T2 against the DVB-T limits, with 0 exempt from both.
        /// Example: "0" on a DVB-S slot is stored, "abc" throws. For other HWInstall values, such
        /// as an A/V or HDMI module, the text is parsed but neither stored nor notified.
        /// </summary>
        public string FreqText
        {
            get { return _freqtext; }
            set
            {
                int freq;
                if (!int.TryParse(value, out freq))
                {
                    throw new ValidationException(string.Format(_triaxresources.Get("Validation_NotValidNumber"), "Frequency"));
                }
                // The installed hardware is read from the application on every assignment, so the
                // same text can pass on one slot and be rejected on another.
                if (((App)Application.Current).CurrentFrontEndSlot.HWInstall == "DVB-S")
                {
                    // Zero bypasses the range check entirely, so it is stored for any tuner type.
                    if (freq != 0)
                    {
                        if (freq < TDXGui.Resources.ConstValidationValues.Inputs_DVBS_Frequency_Min || freq > TDXGui.Resources.ConstValidationValues.Inputs_DVBS_Frequency_Max)
                        {
                            throw new ValidationException(string.Format(_triaxresources.Get("Validation_NotValidRange"), "Frequency", TDXGui.Resources.ConstValidationValues.Inputs_DVBS_Frequency_Min, TDXGui.Resources.ConstValidationValues.Inputs_DVBS_Frequency_Max));
                        }
                    }
                    // Storing and notifying only after the checks means a thrown exception leaves
                    // the previous frequency text in place.
                    _freqtext = value;
                    NotifyPropertyChanged("FreqText");
                }
                else if (((App)Application.Current).CurrentFrontEndSlot.HWInstall == "DVB-T" || ((App)Application.Current).CurrentFrontEndSlot.HWInstall == "DVB-C" || ((App)Application.Current).CurrentFrontEndSlot.HWInstall == "DVB-T2")
                {
                    if (freq != 0)
                    {
                        if (freq < TDXGui.Resources.ConstValidationValues.Inputs_DVBT_Frequency_Min || freq > TDXGui.Resources.ConstValidationValues.Inputs_DVBT_Frequency_Max)
                        {
                            throw new ValidationException(string.Format(_triaxresources.Get("Validation_NotValidRange"), "Frequency", TDXGui.Resources.ConstValidationValues.Inputs_DVBT_Frequency_Min, TDXGui.Resources.ConstValidationValues.Inputs_DVBT_Frequency_Max));
                        }
                    }
                    _freqtext = value;
                    NotifyPropertyChanged("FreqText");
                }
            }
        }

        /// <summary>
        /// Symbol rate text. Unlike FreqText, zero gets no exemption and the same range applies to
        /// every hardware type. A non-integer or out-of-range value throws ValidationException and
        /// keeps the old text. The LoadFrontend handler assigns through this setter, so a server
        /// value outside the range throws there too.
        /// </summary>
        public string SymbolRateText
        {
            get { return _symbolratetext; }
            set
            {
                int symbolrate;
                if (!int.TryParse(value, out symbolrate))
                {
                    throw new ValidationException(string.Format(_triaxresources.Get("Validation_NotValidNumber"), "Symbolrate"));
                }
                if (symbolrate < TDXGui.Resources.ConstValidationValues.Inputs_Symbolrate_Min || symbolrate > TDXGui.Resources.ConstValidationValues.Inputs_Symbolrate_Max)
                {
                    throw new ValidationException(string.Format(_triaxresources.Get("Validation_NotValidRange"), "Symbolrate", TDXGui.Resources.ConstValidationValues.Inputs_Symbolrate_Min, TDXGui.Resources.ConstValidationValues.Inputs_Symbolrate_Max));
                }
                _symbolratetext = value;
                NotifyPropertyChanged("SymbolRateText");
            }
        }

        /// <summary>
        /// Service name limited to 16 characters. Assigning null is ignored and keeps the previous
        /// name. A longer value disables UpdateButton and throws; any accepted value re-enables it.
        /// Example: a 17-character name leaves UpdateButton disabled until a name of at most 16
        /// characters is accepted.
        /// </summary>
        public string ServiceNameText
        {
            get { return _servicenametext; }
            set
            {
                if (value == null)
                {
                    return;
                }
                if (value.Length > 16)
                {
                    UpdateButton.IsEnabled = false;
                    throw new ValidationException(string.Format(_triaxresources.Get("Validation_NotValidStringLength"), "Service name", "0", "16"));
                }
                _servicenametext = value;
                UpdateButton.IsEnabled = true;
                NotifyPropertyChanged("ServiceNameText");
            }
        }

        #endregion
        #region Constructors

        /// <summary>
        /// The page is its own DataContext, so data bindings resolve against FreqText,
        /// SymbolRateText and ServiceNameText. The service count stays collapsed until a
        /// service-list reply fills it in.
        /// </summary>
        public FrontendsSetupPage()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(FrontendsSetupPage_Loaded);
            this.DataContext = this;
            ServiceCount.Visibility = Visibility.Collapsed;
        }

        #endregion
        #region Events

        /// <summary>
        /// On each Loaded event, blanks the twelve status pairs and lays out the panels for the
        /// current input before any reply arrives.
        /// </summary>
        private void FrontendsSetupPage_Loaded(Object sender, RoutedEventArgs e)
        {
            ClearStatusWindow();
            UpdateGUI();
        }

        /// <summary>
        /// Blanks the twelve label and value text blocks. This is needed because UpdateStatusWindow
        /// only overwrites as many pairs as the status list has entries.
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
        /// Sets titles, button states and panel visibility from the current input. For a frontend,
        /// HWInstall picks the layout; when HWInstall is NONE, TypeConfig picks it instead. The
        /// HDMI Module branch and the final branch (any other value, such as A/V Module) hide the
        /// frequency box. An IP input gets one fixed layout with address and port fields. If
        /// CurrentInputType is neither FE nor IP, nothing is changed.
        /// </summary>
        void UpdateGUI()
        {
            string unit;
            if (((App)Application.Current).CurrentInputType == "FE")
            {
                // Column 1 is hidden for frontends; OnResponseRecieve may later swap columns 0 and
                // 1 for an IP service list without SDT.
                ServiceDatagrid.Columns[1].Visibility = Visibility.Collapsed;
                // The TDH variant titles by slot only. Other variants map Unit "1" to Main unit,
                // "2" to Unit 1 and any other value to Unit 2. Example: Unit "3", Slot "4" gives
                // "Unit 2 - Slot 4".
                if (((App)Application.Current).Resources["Variant"].ToString() == "TDH")
                {
                    UnitSlotTitel.Text = "Slot " + ((App)Application.Current).CurrentFrontEndSlot.Slot;
                }
                else
                {
                    if (((App)Application.Current).CurrentFrontEndSlot.Unit == "1")
                    {
                        unit = "Main unit";
                    }
                    else if (((App)Application.Current).CurrentFrontEndSlot.Unit == "2")
                    {
                        unit = "Unit 1";
                    }
                    else
                    {
                        unit = "Unit 2";
                    }
                    UnitSlotTitel.Text = unit + " - Slot " + ((App)Application.Current).CurrentFrontEndSlot.Slot;
                }
                ResetButton.Visibility = Visibility.Visible;
                // Submit is enabled only when hardware is installed and a service list is already
                // bound. On first load the grid is empty, so the service-list reply is what
                // enables the button.
                if (((App)Application.Current).CurrentFrontEndSlot.HWInstall == "NONE")
                {
                    SubmitButton.IsEnabled = false;
                }
                else if (ServiceDatagrid.ItemsSource != null)
                {
                    SubmitButton.IsEnabled = true;
                }
                else
                {
                    SubmitButton.IsEnabled = false;
                }


                // DVB-S layout: frequency in MHz, with polarity, symbol rate, DiSEqC button and
                // the EPG panel. The LNB detail panels are not touched here;
                // DefaultLNBComboBox_SelectionChanged decides their visibility.
                if (((App)Application.Current).CurrentFrontEndSlot.HWInstall == "DVB-S" || (((App)Application.Current).CurrentFrontEndSlot.HWInstall == "NONE" && ((App)Application.Current).CurrentFrontEndSlot.TypeConfig == "DVB-S"))
                {
                    FreqTextBox.IsEnabled = true;
                    FreqTextBlock.Text = _triaxresources.Get("Frontends_Freq_MHZ");
                    FrontendSetupTitel.Text = _triaxresources.Get("FrontendsSetup_DVBS");
                    BandWidthStackPanel.Visibility = Visibility.Collapsed;
                    PolarityStackPanel.Visibility = Visibility.Visible;
                    SymbolRateStackPanel.Visibility = Visibility.Visible;
                    SystemStackPanel.Visibility = Visibility.Collapsed;
                    ChannelStackPanel.Visibility = Visibility.Collapsed;
                    VideoCombFilterStackPanel.Visibility = Visibility.Collapsed;
                    BitRateStackPanel.Visibility = Visibility.Collapsed;
                    HDMIBitRateStackPanel.Visibility = Visibility.Collapsed;
                    EncodingStackPanel.Visibility = Visibility.Collapsed;
                    DiSEqCButton.Visibility = Visibility.Visible;
                    ServiceNameStackPanel.Visibility = Visibility.Collapsed;
                    ModulationStackPanel.Visibility = Visibility.Collapsed;
                    IPAdressStackPanel.Visibility = Visibility.Collapsed;
                    IPPortStackPanel.Visibility = Visibility.Collapsed;
                    ResetButton.Visibility = Visibility.Visible;
                    AudioEncodingStackPanel.Visibility = Visibility.Collapsed;
                    TSTimingRecoveryStackPanel.Visibility = Visibility.Collapsed;
                    // Alternative EIT selection is offered only in the TDX variant, here and in
                    // every other frontend branch.
                    if (((App)Application.Current).Resources["Variant"].ToString() == "TDX")
                    {
                        AltEITStackPanel.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        AltEITStackPanel.Visibility = Visibility.Collapsed;
                    }
                    UseForAltEITStackPanel.Visibility = Visibility.Collapsed;
                    PLPListStackPanel.Visibility = Visibility.Collapsed;
                    ViasatEPGPanel.Visibility = Visibility.Visible;
                }
                else if (((App)Application.Current).CurrentFrontEndSlot.HWInstall == "DVB-T" || (((App)Application.Current).CurrentFrontEndSlot.HWInstall == "NONE" && ((App)Application.Current).CurrentFrontEndSlot.TypeConfig == "DVB-T"))
                {
                    // The frequency box starts disabled. ChannelComboBox_SelectionChanged enables
                    // it when the selected channel element has ChannelNumber -1.
                    FreqTextBox.IsEnabled = false;
                    FreqTextBlock.Text = _triaxresources.Get("Frontends_Freq_KHZ");
                    FrontendSetupTitel.Text = _triaxresources.Get("FrontendsSetup_DVBT");
                    BandWidthStackPanel.Visibility = Visibility.Visible;
                    PolarityStackPanel.Visibility = Visibility.Collapsed;
                    SymbolRateStackPanel.Visibility = Visibility.Collapsed;
                    SystemStackPanel.Visibility = Visibility.Visible;
                    ChannelStackPanel.Visibility = Visibility.Visible;
                    BitRateStackPanel.Visibility = Visibility.Collapsed;
                    VideoCombFilterStackPanel.Visibility = Visibility.Collapsed;
                    HDMIBitRateStackPanel.Visibility = Visibility.Collapsed;
                    EncodingStackPanel.Visibility = Visibility.Collapsed;
                    DiSEqCButton.Visibility = Visibility.Collapsed;
                    ServiceNameStackPanel.Visibility = Visibility.Collapsed;
                    DefLNBStackPanel.Visibility = Visibility.Collapsed;
                    SatBandStackPanel.Visibility = Visibility.Collapsed;
                    LNBTypeStackPanel.Visibility = Visibility.Collapsed;
                    LOFLowStackPanel.Visibility = Visibility.Collapsed;
                    LOFHighStackPanel.Visibility = Visibility.Collapsed;
                    LOFSwitchStackPanel.Visibility = Visibility.Collapsed;
                    ModulationStackPanel.Visibility = Visibility.Collapsed;
                    IPAdressStackPanel.Visibility = Visibility.Collapsed;
                    IPPortStackPanel.Visibility = Visibility.Collapsed;
                    ResetButton.Visibility = Visibility.Visible;
                    AudioEncodingStackPanel.Visibility = Visibility.Collapsed;
                    TSTimingRecoveryStackPanel.Visibility = Visibility.Collapsed;
                    if (((App)Application.Current).Resources["Variant"].ToString() == "TDX")
                    {
                        AltEITStackPanel.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        AltEITStackPanel.Visibility = Visibility.Collapsed;
                    }
                    UseForAltEITStackPanel.Visibility = Visibility.Collapsed;
                    PLPListStackPanel.Visibility = Visibility.Collapsed;
                    ViasatEPGPanel.Visibility = Visibility.Collapsed;
                    // A TypeConfig of DVB-S re-enables the frequency box even though the installed
                    // hardware uses this terrestrial layout; the DVB-C and DVB-T2 branches repeat
                    // the same check.
                    if (((App)Application.Current).CurrentFrontEndSlot.TypeConfig == "DVB-S")
                    {
                        FreqTextBox.IsEnabled = true;
                    }
                }
                else if (((App)Application.Current).CurrentFrontEndSlot.HWInstall == "DVB-C" || (((App)Application.Current).CurrentFrontEndSlot.HWInstall == "NONE" && ((App)Application.Current).CurrentFrontEndSlot.TypeConfig == "DVB-C"))
                {
                    FreqTextBox.IsEnabled = false;
                    FreqTextBlock.Text = _triaxresources.Get("Frontends_Freq_KHZ");
                    FrontendSetupTitel.Text = _triaxresources.Get("FrontendsSetup_DVBC");
                    BandWidthStackPanel.Visibility = Visibility.Collapsed;
                    PolarityStackPanel.Visibility = Visibility.Collapsed;
                    SymbolRateStackPanel.Visibility = Visibility.Collapsed;
                    SystemStackPanel.Visibility = Visibility.Visible;
                    ChannelStackPanel.Visibility = Visibility.Visible;
                    VideoCombFilterStackPanel.Visibility = Visibility.Collapsed;
                    BitRateStackPanel.Visibility = Visibility.Collapsed;
                    HDMIBitRateStackPanel.Visibility = Visibility.Collapsed;
                    EncodingStackPanel.Visibility = Visibility.Collapsed;
                    DiSEqCButton.Visibility = Visibility.Collapsed;
                    ServiceNameStackPanel.Visibility = Visibility.Collapsed;
                    DefLNBStackPanel.Visibility = Visibility.Collapsed;
                    SatBandStackPanel.Visibility = Visibility.Collapsed;
                    LNBTypeStackPanel.Visibility = Visibility.Collapsed;
                    LOFLowStackPanel.Visibility = Visibility.Collapsed;
                    LOFHighStackPanel.Visibility = Visibility.Collapsed;
                    LOFSwitchStackPanel.Visibility = Visibility.Collapsed;
                    ModulationStackPanel.Visibility = Visibility.Visible;
                    IPAdressStackPanel.Visibility = Visibility.Collapsed;
                    IPPortStackPanel.Visibility = Visibility.Collapsed;
                    ResetButton.Visibility = Visibility.Visible;
                    AudioEncodingStackPanel.Visibility = Visibility.Collapsed;
                    TSTimingRecoveryStackPanel.Visibility = Visibility.Collapsed;
                    if (((App)Application.Current).Resources["Variant"].ToString() == "TDX")
                    {
                        AltEITStackPanel.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        AltEITStackPanel.Visibility = Visibility.Collapsed;
                    }
                    UseForAltEITStackPanel.Visibility = Visibility.Collapsed;
                    PLPListStackPanel.Visibility = Visibility.Collapsed;
                    ViasatEPGPanel.Visibility = Visibility.Collapsed;
                    if (((App)Application.Current).CurrentFrontEndSlot.TypeConfig == "DVB-S")
                    {
                        FreqTextBox.IsEnabled = true;
                    }
                }
                else if (((App)Application.Current).CurrentFrontEndSlot.HWInstall == "DVB-T2" || (((App)Application.Current).CurrentFrontEndSlot.HWInstall == "NONE" && ((App)Application.Current).CurrentFrontEndSlot.TypeConfig == "DVB-T2"))
                {
                    FreqTextBox.IsEnabled = false;
                    FreqTextBlock.Text = _triaxresources.Get("Frontends_Freq_KHZ");
                    FrontendSetupTitel.Text = _triaxresources.Get("FrontendsSetup_DVBT2");
                    BandWidthStackPanel.Visibility = Visibility.Visible;
                    PolarityStackPanel.Visibility = Visibility.Collapsed;
                    SymbolRateStackPanel.Visibility = Visibility.Collapsed;
                    SystemStackPanel.Visibility = Visibility.Visible;
                    ChannelStackPanel.Visibility = Visibility.Visible;
                    VideoCombFilterStackPanel.Visibility = Visibility.Collapsed;
                    BitRateStackPanel.Visibility = Visibility.Collapsed;
                    HDMIBitRateStackPanel.Visibility = Visibility.Collapsed;
                    EncodingStackPanel.Visibility = Visibility.Collapsed;
                    DiSEqCButton.Visibility = Visibility.Collapsed;
                    ServiceNameStackPanel.Visibility = Visibility.Collapsed;
                    DefLNBStackPanel.Visibility = Visibility.Collapsed;
                    SatBandStackPanel.Visibility = Visibility.Collapsed;
                    LNBTypeStackPanel.Visibility = Visibility.Collapsed;
                    LOFLowStackPanel.Visibility = Visibility.Collapsed;
                    LOFHighStackPanel.Visibility = Visibility.Collapsed;
                    LOFSwitchStackPanel.Visibility = Visibility.Collapsed;
                    ModulationStackPanel.Visibility = Visibility.Collapsed;
                    IPAdressStackPanel.Visibility = Visibility.Collapsed;
                    IPPortStackPanel.Visibility = Visibility.Collapsed;
                    ResetButton.Visibility = Visibility.Visible;
                    TSTimingRecoveryStackPanel.Visibility = Visibility.Visible;
                    AudioEncodingStackPanel.Visibility = Visibility.Collapsed;
                    if (((App)Application.Current).Resources["Variant"].ToString() == "TDX")
                    {
                        AltEITStackPanel.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        AltEITStackPanel.Visibility = Visibility.Collapsed;
                    }
                    UseForAltEITStackPanel.Visibility = Visibility.Collapsed;
                    if (((App)Application.Current).Resources["Variant"].ToString() == "TDX")
                    {
                        PLPListStackPanel.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        PLPListStackPanel.Visibility = Visibility.Collapsed;
                    }
                    ViasatEPGPanel.Visibility = Visibility.Collapsed;
                    if (((App)Application.Current).CurrentFrontEndSlot.TypeConfig == "DVB-S")
                    {
                        FreqTextBox.IsEnabled = true;
                    }
                }
                else if (((App)Application.Current).CurrentFrontEndSlot.HWInstall == "HDMI Module")
                {
                    FreqTextBox.Visibility = Visibility.Collapsed;
                    FreqTextBlock.Visibility = Visibility.Collapsed;
                    FrontendSetupTitel.Text = _triaxresources.Get("FrontendsSetup_HDMI");
                    BandWidthStackPanel.Visibility = Visibility.Collapsed;
                    PolarityStackPanel.Visibility = Visibility.Collapsed;
                    SymbolRateStackPanel.Visibility = Visibility.Collapsed;
                    SystemStackPanel.Visibility = Visibility.Collapsed;
                    ChannelStackPanel.Visibility = Visibility.Collapsed;
                    VideoCombFilterStackPanel.Visibility = Visibility.Collapsed;
                    BitRateStackPanel.Visibility = Visibility.Collapsed;
                    HDMIBitRateStackPanel.Visibility = Visibility.Visible;
                    EncodingStackPanel.Visibility = Visibility.Visible;
                    UsedForTransparent.Visibility = Visibility.Collapsed;
                    ServiceDatagrid.Visibility = Visibility.Visible;
                    AllOrNone.Visibility = Visibility.Visible;
                    DiSEqCButton.Visibility = Visibility.Collapsed;
                    ServiceNameStackPanel.Visibility = Visibility.Visible;
                    DefLNBStackPanel.Visibility = Visibility.Collapsed;
                    SatBandStackPanel.Visibility = Visibility.Collapsed;
                    LNBTypeStackPanel.Visibility = Visibility.Collapsed;
                    LOFLowStackPanel.Visibility = Visibility.Collapsed;
                    LOFHighStackPanel.Visibility = Visibility.Collapsed;
                    LOFSwitchStackPanel.Visibility = Visibility.Collapsed;
                    ModulationStackPanel.Visibility = Visibility.Collapsed;
                    IPAdressStackPanel.Visibility = Visibility.Collapsed;
                    IPPortStackPanel.Visibility = Visibility.Collapsed;
                    ResetButton.Visibility = Visibility.Visible;
                    AudioEncodingStackPanel.Visibility = Visibility.Visible;
                    TSTimingRecoveryStackPanel.Visibility = Visibility.Collapsed;
                    if (((App)Application.Current).Resources["Variant"].ToString() == "TDX")
                    {
                        AltEITStackPanel.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        AltEITStackPanel.Visibility = Visibility.Collapsed;
                    }
                    UseForAltEITStackPanel.Visibility = Visibility.Collapsed;
                    PLPListStackPanel.Visibility = Visibility.Collapsed;
                    ViasatEPGPanel.Visibility = Visibility.Collapsed;
                }
                else
                {
                    FreqTextBox.Visibility = Visibility.Collapsed;
                    FreqTextBlock.Visibility = Visibility.Collapsed;
                    FrontendSetupTitel.Text = _triaxresources.Get("FrontendsSetup_AVM");
                    BandWidthStackPanel.Visibility = Visibility.Collapsed;
                    PolarityStackPanel.Visibility = Visibility.Collapsed;
                    SymbolRateStackPanel.Visibility = Visibility.Collapsed;
                    SystemStackPanel.Visibility = Visibility.Collapsed;
                    ChannelStackPanel.Visibility = Visibility.Collapsed;
                    VideoCombFilterStackPanel.Visibility = Visibility.Visible;
                    BitRateStackPanel.Visibility = Visibility.Visible;
                    HDMIBitRateStackPanel.Visibility = Visibility.Collapsed;
                    EncodingStackPanel.Visibility = Visibility.Visible;
                    UsedForTransparent.Visibility = Visibility.Collapsed;
                    ServiceDatagrid.Visibility = Visibility.Visible;
                    AllOrNone.Visibility = Visibility.Visible;
                    DiSEqCButton.Visibility = Visibility.Collapsed;
                    ServiceNameStackPanel.Visibility = Visibility.Visible;
                    DefLNBStackPanel.Visibility = Visibility.Collapsed;
                    SatBandStackPanel.Visibility = Visibility.Collapsed;
                    LNBTypeStackPanel.Visibility = Visibility.Collapsed;
                    LOFLowStackPanel.Visibility = Visibility.Collapsed;
                    LOFHighStackPanel.Visibility = Visibility.Collapsed;
                    LOFSwitchStackPanel.Visibility = Visibility.Collapsed;
                    ModulationStackPanel.Visibility = Visibility.Collapsed;
                    IPAdressStackPanel.Visibility = Visibility.Collapsed;
                    IPPortStackPanel.Visibility = Visibility.Collapsed;
                    ResetButton.Visibility = Visibility.Visible;
                    AudioEncodingStackPanel.Visibility = Visibility.Visible;
                    TSTimingRecoveryStackPanel.Visibility = Visibility.Collapsed;
                    if (((App)Application.Current).Resources["Variant"].ToString() == "TDX")
                    {
                        AltEITStackPanel.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        AltEITStackPanel.Visibility = Visibility.Collapsed;
                    }
                    UseForAltEITStackPanel.Visibility = Visibility.Collapsed;
                    PLPListStackPanel.Visibility = Visibility.Collapsed;
                    ViasatEPGPanel.Visibility = Visibility.Collapsed;
                }
                // The IP address and port panels end up hidden for every frontend layout.
                IPAdressStackPanel.Visibility = Visibility.Collapsed;
                IPPortStackPanel.Visibility = Visibility.Collapsed;
            }
            else if (((App)Application.Current).CurrentInputType == "IP")
            {
                // IP input layout: the title is built from Unit and Link with the same unit
                // mapping, reset and select-all/none controls are hidden, address and port fields
                // are shown, and both EIT panels are shown whatever the variant.
                if (((App)Application.Current).CurrentIPInput.Unit == "1")
                {
                    unit = "Main unit";
                }
                else if (((App)Application.Current).CurrentIPInput.Unit == "2")
                {
                    unit = "Unit 1";
                }
                else
                {
                    unit = "Unit 2";
                }
                ServiceDatagrid.Columns[1].Visibility = Visibility.Collapsed;
                ResetButton.Visibility = Visibility.Collapsed;
                UnitSlotTitel.Text = unit + " - Link " + ((App)Application.Current).CurrentIPInput.Link;
                FreqTextBox.Visibility = Visibility.Collapsed;
                FreqTextBlock.Visibility = Visibility.Collapsed;
                FrontendSetupTitel.Text = _triaxresources.Get("FrontendsSetup_IP");
                BandWidthStackPanel.Visibility = Visibility.Collapsed;
                PolarityStackPanel.Visibility = Visibility.Collapsed;
                SymbolRateStackPanel.Visibility = Visibility.Collapsed;
                SystemStackPanel.Visibility = Visibility.Collapsed;
                ChannelStackPanel.Visibility = Visibility.Collapsed;
                BitRateStackPanel.Visibility = Visibility.Collapsed;
                HDMIBitRateStackPanel.Visibility = Visibility.Collapsed;
                EncodingStackPanel.Visibility = Visibility.Collapsed;
                UsedForTransparent.Visibility = Visibility.Collapsed;
                ServiceDatagrid.Visibility = Visibility.Visible;
                AllOrNone.Visibility = Visibility.Collapsed;
                DiSEqCButton.Visibility = Visibility.Collapsed;
                ServiceNameStackPanel.Visibility = Visibility.Collapsed;
                DefLNBStackPanel.Visibility = Visibility.Collapsed;
                SatBandStackPanel.Visibility = Visibility.Collapsed;
                LNBTypeStackPanel.Visibility = Visibility.Collapsed;
                LOFLowStackPanel.Visibility = Visibility.Collapsed;
                LOFHighStackPanel.Visibility = Visibility.Collapsed;
                LOFSwitchStackPanel.Visibility = Visibility.Collapsed;
                ModulationStackPanel.Visibility = Visibility.Collapsed;
                AudioEncodingStackPanel.Visibility = Visibility.Collapsed;
                TSTimingRecoveryStackPanel.Visibility = Visibility.Collapsed;
                IPAdressStackPanel.Visibility = Visibility.Visible;
                IPPortStackPanel.Visibility = Visibility.Visible;
                AltEITStackPanel.Visibility = Visibility.Visible;
                UseForAltEITStackPanel.Visibility = Visibility.Visible;
                PLPListStackPanel.Visibility = Visibility.Collapsed;
                VideoCombFilterStackPanel.Visibility = Visibility.Collapsed;
                ViasatEPGPanel.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Resets the per-visit flags and attaches the reply handler to the shared socket. It then
        /// sends the load request for the frontend slot (Unit, Slot) or the IP input (Unit, Link,
        /// Order, Ipix). The first status poll follows after TIMEOUT_FIRST_TIME, and its reply
        /// switches polling to TIMEOUT.
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            IsUpdate = false;
            // With this flag cleared, status replies keep requesting the service list until a list
            // with SDTFound arrives.
            isSDTFound = false;
            DefaultButton.Visibility = Visibility.Collapsed;
            ((App)Application.Current).CurrentSocket.OnResponseRecieve += new TDXSocket.OnResponseRecieveEventHandler(OnResponseRecieve);

            TDXRequest request = new TDXRequest();
            if (((App)Application.Current).CurrentInputType == "FE")
            {
                request.CMD = Commands.LoadFrontend;
                request.Params.Add(new Param { Identify = "Unit", Value = ((App)Application.Current).CurrentFrontEndSlot.Unit });
                request.Params.Add(new Param { Identify = "Slot", Value = ((App)Application.Current).CurrentFrontEndSlot.Slot });
            }
            else if (((App)Application.Current).CurrentInputType == "IP")
            {
                request.CMD = Commands.LoadIPInput;
                request.Params.Add(new Param { Identify = "Unit", Value = ((App)Application.Current).CurrentIPInput.Unit });
                request.Params.Add(new Param { Identify = "Link", Value = ((App)Application.Current).CurrentIPInput.Link });
                request.Params.Add(new Param { Identify = "Order", Value = ((App)Application.Current).CurrentIPInput.Order });
                request.Params.Add(new Param { Identify = "Ipix", Value = ((App)Application.Current).CurrentIPInput.Ipix });
            }
            ((App)Application.Current).CurrentSocket.SendRequest(request);
            StartRequestStatusTimer(TIMEOUT_FIRST_TIME);
        }

        /// <summary>
        /// Stops polling and detaches the reply handler. Removing a freshly created delegate works
        /// because delegate equality compares target and method, so it matches the handler added in
        /// OnNavigatedTo. Only the timer that CheckStatusTimer currently refers to is disposed.
        /// </summary>
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            if (CheckStatusTimer != null)
            {
                CheckStatusTimer.Dispose();
            }
            ((App)Application.Current).CurrentSocket.OnResponseRecieve -= new TDXSocket.OnResponseRecieveEventHandler(OnResponseRecieve);
        }

        /// <summary>
        /// Single dispatcher for socket replies while the page is shown. An error reply shows a
        /// message box and nothing else, so none of the command handling below, including the
        /// status timer restart, runs for it. Successful replies are matched by command: service
        /// lists fill the grid, status replies update the status area and schedule polling, load
        /// replies fill the controls, and save replies either stay after an update or return to
        /// Frontends.
        /// </summary>
        private void OnResponseRecieve(object sender, TDXResponse response)
        {
            if (response.Error.Code != 0)
            {
                string message = "Error in command " + response.CMD.ToString() + "\r\r" + response.Error.ErrorMessage;
                PrineriaMessageBox showMessage = new PrineriaMessageBox(_triaxresources.Get("ErrorDialog_Title"), message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                showMessage.Show();
            }
            else
            {
                if (response.CMD == Commands.LoadFrontendServiceList || response.CMD == Commands.LoadIPInputServiceList)
                {
                    // An empty result leaves the grid, counters and SDT flag as they were.
                    if (response.Result != "")
                    {
                        StringReader stringReader = new StringReader(response.Result);
                        XmlSerializer serializer = new XmlSerializer(typeof(ServiceList));
                        // Replaces the page's serviceList, so from here on the tick counters start
                        // from the server's counts for this list.
                        serviceList = (ServiceList)serializer.Deserialize(stringReader);
                        // PLP choices arrive as one comma-separated string; for example "0,1,2"
                        // gives three items. The current PLP is copied into the box only when the
                        // box is empty, so a later list reply does not overwrite what the user
                        // typed.
                        if (serviceList.availablePLPs != null)
                        {
                            char[] delimiterChars = { ',' };
                            string[] words = serviceList.availablePLPs.Split(delimiterChars);
                            PLPAutoBox.ItemsSource = words;
                            if (PLPAutoBox.Text.Length == 0)
                            {
                                PLPAutoBox.Text = serviceList.currentPLP;
                            }
                        }

                        // A list with no services changes nothing further, including isSDTFound
                        // and the column layout.
                        if (serviceList.Services.Count != 0)
                        {
                            bool warningMessage = false;
                            // Case: an IP input whose earlier list had no SDT and whose new list
                            // has one. Ticks on the bound rows are copied to the new rows with the
                            // same InputSid, and any copied tick raises the warning. Example: a
                            // ticked row with InputSid 5 makes the new row with InputSid 5 ticked.
                            if (response.CMD == Commands.LoadIPInputServiceList && ServiceDatagrid.ItemsSource != null && isSDTFound == false && serviceList.SDTFound == true)
                            {
                                foreach (Service serList in ServiceDatagrid.ItemsSource)
                                {
                                    foreach (Service gridItemSource in serviceList.Services)
                                    {
                                        if (serList.InputSid == gridItemSource.InputSid)
                                        {
                                            if (serList.Selected == true)
                                            {
                                                gridItemSource.Selected = true;
                                                warningMessage = true;
                                            }
                                            else
                                            {
                                                gridItemSource.Selected = false;
                                            }
                                        }
                                    }
                                }
                                // Rebinding to the new, name-sorted list drops the old row
                                // objects, so from here on only the new list's Selected flags
                                // count.
                                ServiceDatagrid.ItemsSource = serviceList.Services.OrderBy(s => s.Name);
                            }
                            else if (response.CMD != Commands.LoadIPInputServiceList || ServiceDatagrid.ItemsSource == null || !isSDTFound == serviceList.SDTFound)
                            {
                                // Together with the condition above: a frontend list is bound only
                                // while the grid is empty. An IP list is bound while the grid is
                                // empty or when the SDT flag changes from found to not found. In
                                // every other case the bound rows and ticks stay. !isSDTFound ==
                                // SDTFound holds exactly when the two flags differ.
                                if (response.CMD != Commands.LoadFrontendServiceList || ServiceDatagrid.ItemsSource == null)
                                {
                                    if (((App)Application.Current).CurrentFrontEndSlot != null)
                                    {
                                        // For A/V and HDMI modules, the first service in server
                                        // order is ticked before the name sort below.
                                        if (((App)Application.Current).CurrentFrontEndSlot.HWInstall == "A/V Module" || ((App)Application.Current).CurrentFrontEndSlot.HWInstall == "HDMI Module")
                                        {
                                            serviceList.Services[0].Selected = true;
                                        }
                                    }

                                    ServiceDatagrid.ItemsSource = serviceList.Services.OrderBy(s => s.Name);
                                    // Any row the server already ticked raises the warning, except
                                    // on A/V and HDMI modules, whose tick was set just above.
                                    foreach (Service currentGridItemSource in ServiceDatagrid.ItemsSource)
                                    {
                                        // An IP input has no frontend slot, so any tick warns.
                                        if (currentGridItemSource.Selected == true)
                                            if (((App)Application.Current).CurrentFrontEndSlot == null || (((App)Application.Current).CurrentFrontEndSlot.HWInstall != "A/V Module" && ((App)Application.Current).CurrentFrontEndSlot.HWInstall != "HDMI Module"))
                                            {
                                                warningMessage = true;
                                            }
                                    }
                                    // Shows the server's NoServices through the
                                    // ServiceList_NoServices format string; the checkbox handlers
                                    // keep the text current afterwards.
                                    ServiceCount.Text = string.Format(_triaxresources.Get("ServiceList_NoServices"), serviceList.NoServices);
                                    ServiceCount.Visibility = Visibility.Visible;
                                    if (ServiceDatagrid.ItemsSource != null)
                                    {
                                        SubmitButton.IsEnabled = true;
                                    }
                                    else
                                    {
                                        SubmitButton.IsEnabled = false;
                                    }
                                }
                            }
                            if (warningMessage == true)
                            {
                                ServiceWarningText.Visibility = Visibility.Visible;
                            }
                            // Recorded only after the merge and rebind decisions above, which
                            // compare the previous flag with the new one.
                            isSDTFound = serviceList.SDTFound;
                            // An IP list without SDT shows column 1 instead of column 0; every
                            // other list shows column 0 and hides column 1.
                            if (response.CMD == Commands.LoadIPInputServiceList && isSDTFound == false)
                            {
                                ServiceDatagrid.Columns[0].Visibility = Visibility.Collapsed;
                                ServiceDatagrid.Columns[1].Visibility = Visibility.Visible;
                            }
                            else
                            {
                                ServiceDatagrid.Columns[1].Visibility = Visibility.Collapsed;
                                ServiceDatagrid.Columns[0].Visibility = Visibility.Visible;
                            }
                        }
                    }
                }
                // Status reply: the next poll is scheduled before the reply is parsed. The reply
                // then fills the EIT text and the status area.
                if (response.CMD == Commands.LoadFrontendStatus || response.CMD == Commands.LoadIpInputStatus)
                {
                    StartRequestStatusTimer(TIMEOUT);
                    StringReader stringReader = new StringReader(response.Result);
                    XmlSerializer serializer = new XmlSerializer(typeof(FrontendStatus));
                    FrontendStatus frontendstatus = (FrontendStatus)serializer.Deserialize(stringReader);
                    if (frontendstatus.EITDetected != null)
                    {
                        EITDetectedTextBlock.Text = frontendstatus.EITDetected;
                    }
                    UpdateStatusWindow(frontendstatus);
                    // A service list is requested while none is bound, unless the frontend is
                    // transparent and its grid hidden, or while no SDT has been found. So an input
                    // without SDT is asked for its list on every poll.
                    if ((ServiceDatagrid.ItemsSource == null && !IsTransparent) || !isSDTFound)
                    {
                        TDXRequest loadServiceListRequest = new TDXRequest();
                        if (((App)Application.Current).CurrentInputType == "FE")
                        {
                            loadServiceListRequest.CMD = Commands.LoadFrontendServiceList;
                            loadServiceListRequest.Params.Add(new Param { Identify = "Unit", Value = ((App)Application.Current).CurrentFrontEndSlot.Unit });
                            loadServiceListRequest.Params.Add(new Param { Identify = "Slot", Value = ((App)Application.Current).CurrentFrontEndSlot.Slot });
                        }
                        else if (((App)Application.Current).CurrentInputType == "IP")
                        {
                            loadServiceListRequest.CMD = Commands.LoadIPInputServiceList;
                            loadServiceListRequest.Params.Add(new Param { Identify = "Unit", Value = ((App)Application.Current).CurrentIPInput.Unit });
                            loadServiceListRequest.Params.Add(new Param { Identify = "Link", Value = ((App)Application.Current).CurrentIPInput.Link });
                            loadServiceListRequest.Params.Add(new Param { Identify = "Order", Value = ((App)Application.Current).CurrentIPInput.Order });
                            loadServiceListRequest.Params.Add(new Param { Identify = "Ipix", Value = ((App)Application.Current).CurrentIPInput.Ipix });
                        }
                        ((App)Application.Current).CurrentSocket.SendRequest(loadServiceListRequest);
                    }
                }
                // IP input load reply: fills address, port and Ipix, and keeps the reserved range
                // and usage list for validateIPAdress. It also writes the returned Ipix back to
                // the application's current IP input, so later status, service-list and save
                // requests carry the server's value.
                if (response.CMD == Commands.LoadIPInput)
                {
                    StringReader stringReader = new StringReader(response.Result);
                    XmlSerializer serializer = new XmlSerializer(typeof(IPInput));
                    IPInput ipInput = (IPInput)serializer.Deserialize(stringReader);
                    IPAdressTextBox.Text = ipInput.IP;
                    IPPortTextBox.Text = ipInput.Port;
                    IpixTextBox.Text = ipInput.Ipix;
                    ReservedIpRangeStart = ipInput.ReservedIP;
                    myIPUsageList = ipInput.IpPairs;
                    ((App)Application.Current).CurrentIPInput.Ipix = ipInput.Ipix;
                    // The items must be set before UpdateAltEITCmbbx, which selects among the
                    // current items by Tag and otherwise falls back to the first.
                    AltEITComboBox.ItemsSource = ipInput.EITSources;
                    UpdateAltEITCmbbx(ipInput.AltEITSource);
                    if (ipInput.UseForAltEIT)
                    {
                        UseForAltEITCheckBox.IsChecked = true;
                    }
                    else
                    {
                        UseForAltEITCheckBox.IsChecked = false;
                    }
                    WhoUsesMeAsEITSource = ipInput.WhoUsesMeAsEITSource;
                    EITInputAllreadyChosenAs = ipInput.EITInputAllreadyChosenAs;
                }
                else if (response.CMD == Commands.LoadFrontend)
                {
                    // Frontend load reply, also sent after SetDefault: copies every setting into
                    // the controls. Order matters. Assigning FreqText, SymbolRateText and
                    // ServiceNameText runs their validation and can throw. Choosing the system
                    // rebuilds the channel list before the channel is matched. The LOF texts are
                    // written after the satellite band, whose handler fills in preset values.
                    StringReader stringReader = new StringReader(response.Result);
                    XmlSerializer serializer = new XmlSerializer(typeof(Frontend));
                    Frontend frontend = (Frontend)serializer.Deserialize(stringReader);
                    // A transparent frontend hides the service grid and select-all/none controls
                    // and shows the transparent notice instead.
                    if (frontend.isTransparent == "true")
                    {
                        IsTransparent = true;
                        UsedForTransparent.Visibility = Visibility.Visible;
                        ServiceDatagrid.Visibility = Visibility.Collapsed;
                        AllOrNone.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        IsTransparent = false;
                        UsedForTransparent.Visibility = Visibility.Collapsed;
                        ServiceDatagrid.Visibility = Visibility.Visible;
                        AllOrNone.Visibility = Visibility.Visible;
                    }
                    // Goes through the validating setter. For DVB-T, DVB-C and DVB-T2, selecting a
                    // real channel a few lines below replaces this text with that channel's
                    // frequency.
                    FreqText = frontend.ChannelFreq;
                    UpdateCmbbxIndex(BandWidthComboBox, frontend.Bandwidth);
                    UpdateCmbbxIndex(PolarityComboBox, frontend.Polarity);
                    // A changed system selection fires SystemComboBox_SelectionChanged, which
                    // replaces the channel items, so this call must come before UpdateCmbChannel.
                    UpdateCmbbx(SystemComboBox, frontend.System);
                    UpdateCmbChannel(ChannelComboBox, frontend.Channel);
                    UpdateCmbbxIndex(DefaultLNBComboBox, frontend.UseDefaultLNB);
                    // A changed band fires SatBandComboBox_SelectionChanged, which sets the LNB
                    // type and preset LOF texts. The server's LOF values written right after take
                    // precedence.
                    UpdateCmbbxIndex(SatBandComboBox, frontend.SatBand);
                    UpdateCmbbxIndex(LNBTypeComboBox, frontend.LNBType);
                    LOFLowTextBox.Text = frontend.LOFLow;
                    LOFHighTextBox.Text = frontend.LOFHigh;
                    LOFSwitchTextBox.Text = frontend.LOFSwitch;
                    VideoCombFilterCheckBox.IsChecked = frontend.VideoCombFilter;
                    // Bitrates may arrive in exponent form; converting them to digits lets them
                    // match the combo tags. The same value goes to both bitrate combos, and
                    // UpdateGUI shows only one of them for a given module.
                    frontend.Bitrate = convertBitrateValue(frontend.Bitrate);
                    UpdateCmbbxIndex(BitRateComboBox, frontend.Bitrate);
                    UpdateCmbbxIndex(HDMIBitRateComboBox, frontend.Bitrate);
                    UpdateCmbbxIndex(EncodingComboBox, frontend.Encoding);
                    UpdateCmbbxIndex(AudioEncodingComboBox, frontend.AudioEncoding);
                    SymbolRateText = frontend.Symbolrate;
                    UpdateCmbbx(ModulationComboBox, frontend.Modulation);
                    AltEITComboBox.ItemsSource = frontend.EITSources;
                    UpdateAltEITCmbbx(frontend.AltEITSource);
                    // The saved source is selected first; the combo is then editable only when the
                    // license flag is set.
                    AltEITComboBox.IsEnabled = frontend.AltEITSourceLicense;
                    ServiceNameText = frontend.ServiceName;
                    // Polarity "0" disables the DiSEqC button, the same rule
                    // PolarityComboBox_SelectionChanged applies when the selection changes.
                    if (frontend.Polarity == "0")
                    {
                        DiSEqCButton.IsEnabled = false;
                    }
                    else
                    {
                        DiSEqCButton.IsEnabled = true;
                    }
                    WhoUsesMeAsEITSource = frontend.WhoUsesMeAsEITSource;
                    TSTimingRecoveryCheckBox.IsChecked = (frontend.TsTimingRecovery == "ON");
                    ViasatEPGCheckBox.IsChecked = frontend.UseViasatEPG;
                    // "-1" is what updateOK sends for an empty PLP box, so it is not shown back as
                    // text.
                    if (frontend.availablePLPs != null)
                    {
                        char[] delimiterChars = { ',' };
                        string[] words = frontend.availablePLPs.Split(delimiterChars);
                        PLPAutoBox.ItemsSource = words;
                        if (frontend.PLP != "-1")
                        {
                            PLPAutoBox.Text = frontend.PLP;
                        }
                    }
                }
                else if (response.CMD == Commands.SaveFrontendServiceList || response.CMD == Commands.SaveIPInputServiceList)
                {
                    // Saving the service list ends the edit, and the page returns to the Frontends
                    // list.
                    NavigationService.Navigate(new Uri("Frontends", UriKind.Relative));
                }
                else if (response.CMD == Commands.SaveFrontend)
                {
                    // After an Update click the page stays open. For A/V and HDMI modules, the
                    // bound service is renamed to the typed service name if it differs, and
                    // ticked. Submit is enabled and flagged red, and polling restarts after 10000
                    // ms. For other hardware the grid is cleared, so the next status reply
                    // requests a fresh list. Without IsUpdate the reply navigates back.
                    if (IsUpdate)
                    {
                        IsUpdate = false;
                        if (((App)Application.Current).CurrentFrontEndSlot.HWInstall == "A/V Module" || ((App)Application.Current).CurrentFrontEndSlot.HWInstall == "HDMI Module")
                        {
                            // Services[0] is the first service in server order; the grid shows the
                            // same objects sorted by name, so the rename shows up after rebinding.
                            if (ServiceDatagrid.ItemsSource != null)
                            {
                                // Update SSRV Title if changed
                                if (serviceList.Services[0].Name != ServiceNameTextBox.Text)
                                {
                                    serviceList.Services[0].Name = ServiceNameTextBox.Text;
                                    serviceList.Services[0].Selected = true;
                                    ServiceDatagrid.ItemsSource = serviceList.Services.OrderBy(s => s.Name);
                                }
                            }

                            SubmitButton.IsEnabled = true;
                            SubmitButtonButtonText.Foreground = new SolidColorBrush(Colors.Red);
                            RestartRequestStatusTimer(10000);
                        }
                        else
                        {
                            ServiceDatagrid.ItemsSource = null;
                        }
                    }
                    else
                    {
                        NavigationService.Navigate(new Uri("Frontends", UriKind.Relative));
                    }
                }
                else if (response.CMD == Commands.SaveIPInput)
                {
                    // The result carries the new Ipix inside Ipix tags, stripped by plain text
                    // replacement; for example "<Ipix>7</Ipix>" becomes "7". The value is stored
                    // in the box and in the application's current IP input. After an update the
                    // grid is cleared to force a reload; otherwise the page navigates back.
                    string ipix = response.Result.Replace("<Ipix>", "").Replace("</Ipix>", "");
                    IpixTextBox.Text = ipix;
                    ((App)Application.Current).CurrentIPInput.Ipix = ipix;
                    if (IsUpdate)
                    {
                        IsUpdate = false;
                        ServiceDatagrid.ItemsSource = null;
                    }
                    else
                    {
                        NavigationService.Navigate(new Uri("Frontends", UriKind.Relative));
                    }
                }
                else if (response.CMD == Commands.SetDefault)
                {
                    // A completed reset to defaults reloads the frontend, so the controls show the
                    // new settings through the LoadFrontend branch.
                    TDXRequest loadFrontendRequest = new TDXRequest();
                    loadFrontendRequest.CMD = Commands.LoadFrontend;
                    loadFrontendRequest.Params.Add(new Param { Identify = "Unit", Value = ((App)Application.Current).CurrentFrontEndSlot.Unit });
                    loadFrontendRequest.Params.Add(new Param { Identify = "Slot", Value = ((App)Application.Current).CurrentFrontEndSlot.Slot });
                    ((App)Application.Current).CurrentSocket.SendRequest(loadFrontendRequest);
                }
                else if (response.CMD == Commands.LoadDiSEqCSettings)
                {
                    // The DiSEqC settings reply opens the settings window with the deserialized
                    // values; its Closed handler does nothing.
                    StringReader stringReader = new StringReader(response.Result);
                    XmlSerializer serializer = new XmlSerializer(typeof(DiSEqC));
                    DiSEqC diseqcsettings = (DiSEqC)serializer.Deserialize(stringReader);
                    DiSEqCSettingsWindow diseqcsettingswindow = new DiSEqCSettingsWindow(diseqcsettings);
                    diseqcsettingswindow.Closed += new EventHandler(DiSEqCSettingsWindow_Closed);
                    diseqcsettingswindow.Show();
                }

            }
        }

        /// <summary>
        /// Maps exponent-form bitrate strings to plain digit strings; for example "2.5e+06" becomes
        /// "2500000" and "1.1e+07" becomes "11000000". Only the fourteen spellings listed are
        /// mapped. Any other string returns an empty string, which matches no combo tag, so
        /// UpdateCmbbxIndex then selects the first item.
        /// </summary>
        private string convertBitrateValue(string bitrate)
        {
            string updBitrate = "";
            if (bitrate == "1e+06")
            {
                updBitrate = "1000000";
            }
            else if (bitrate == "2e+06")
            {
                updBitrate = "2000000";
            }
            else if (bitrate == "2.5e+06")
            {
                updBitrate = "2500000";
            }
            else if (bitrate == "3e+06")
            {
                updBitrate = "3000000";
            }
            else if (bitrate == "4e+06")
            {
                updBitrate = "4000000";
            }
            else if (bitrate == "5e+06")
            {
                updBitrate = "5000000";
            }
            else if (bitrate == "6e+06")
            {
                updBitrate = "6000000";
            }
            else if (bitrate == "7e+06")
            {
                updBitrate = "7000000";
            }
            else if (bitrate == "8e+06")
            {
                updBitrate = "8000000";
            }
            else if (bitrate == "9e+06")
            {
                updBitrate = "9000000";
            }
            else if (bitrate == "1e+07")
            {
                updBitrate = "10000000";
            }
            else if (bitrate == "1.1e+07")
            {
                updBitrate = "11000000";
            }
            else if (bitrate == "1.2e+07")
            {
                updBitrate = "12000000";
            }
            else if (bitrate == "1.3e+07")
            {
                updBitrate = "13000000";
            }

            return updBitrate;
        }


        /// <summary>
        /// Copies status entries in order into Label1/Value1 through Label12/Value12, found by name
        /// with FindName. Entries past the twelfth are ignored, and pairs past the list's length
        /// keep their earlier text. For DVB-T2 it shows a PLP mismatch when a tuned PLP is reported
        /// and differs from the box text. Example: box "1", tuned "0" shows the message; a null
        /// tuned value clears it.
        /// </summary>
        private void UpdateStatusWindow(FrontendStatus frontendstatus)
        {
            int i = 1;
            foreach (Status status in frontendstatus.StatusList)
            {
                TextBlock LabelText = (TextBlock)this.FindName("Label" + i);
                TextBlock ValueText = (TextBlock)this.FindName("Value" + i);
                LabelText.Text = status.Label;
                ValueText.Text = status.Value;
                i++;
                // The counter is raised before the check, so the loop stops right after filling
                // pair 12.
                if (i > 12)
                {
                    break;
                }
            }

            // The PLP check runs only when a frontend slot is set; otherwise the mismatch text is
            // left untouched.
            if (((App)Application.Current).CurrentFrontEndSlot != null)
            {
                if (((App)Application.Current).CurrentFrontEndSlot.HWInstall == "DVB-T2" && PLPAutoBox.Text != frontendstatus.PLPTuned && frontendstatus.PLPTuned != null)
                {
                    PLPMisMatchTextBox.Text = string.Format(_triaxresources.Get("FrontendsSetup_PLP_Mismatch"), PLPAutoBox.Text, frontendstatus.PLPTuned);
                }
                else
                {
                    PLPMisMatchTextBox.Text = "";
                }
            }
        }

        /// <summary>
        /// Selects the channel whose ChannelString equals value, or otherwise the first item, which
        /// is the element SystemComboBox_SelectionChanged inserts at index 0. Example: an empty
        /// value matches nothing and selects that first element. An empty list leaves SelectedItem
        /// null.
        /// </summary>
        private void UpdateCmbChannel(ComboBox comboBox, string value)
        {
            // Check if the value is in the list
            bool foundIt = false;
            bool firstItem = true;
            ChannelListElement firstComboItem = null;
            if (comboBox.Items != null)
            {
                foreach (ChannelListElement itm in comboBox.Items)
                {
                    if (firstItem)
                    {
                        firstComboItem = itm;
                        firstItem = false;
                    }
                    if (itm.ChannelString == value)
                    {
                        foundIt = true;
                        comboBox.SelectedItem = itm;
                        break;
                    }
                }
                if (!foundIt)
                {
                    comboBox.SelectedItem = firstComboItem;
                }
            }
        }

        /// <summary>
        /// Same selection rule as UpdateCmbChannel, but matches each ComboBoxItem's Content text.
        /// Every item must be a ComboBoxItem, or the cast in the loop throws.
        /// </summary>
        private void UpdateCmbbx(ComboBox comboBox, string value)
        {
            // Check if the value is in the list
            bool foundIt = false;
            bool firstItem = true;
            ComboBoxItem firstComboItem = null;
            if (comboBox.Items != null)
            {
                foreach (ComboBoxItem itm in comboBox.Items)
                {
                    if (firstItem)
                    {
                        firstComboItem = itm;
                        firstItem = false;
                    }
                    if ((string)itm.Content == value)
                    {
                        foundIt = true;
                        comboBox.SelectedItem = itm;
                        break;
                    }
                }
                if (!foundIt)
                {
                    comboBox.SelectedItem = firstComboItem;
                }
            }
        }

        /// <summary>
        /// Matches on each item's Tag string, not on its position or Content. A value absent from
        /// the tags, such as the empty string convertBitrateValue returns, selects the first item.
        /// Example: "UNI" on LNBTypeComboBox selects the item tagged UNI.
        /// </summary>
        private void UpdateCmbbxIndex(ComboBox comboBox, string value)
        {
            // Check if the value is in the list
            bool foundIt = false;
            bool firstItem = true;
            ComboBoxItem firstComboItem = null;
            foreach (ComboBoxItem itm in comboBox.Items)
            {
                if (firstItem)
                {
                    firstComboItem = itm;
                    firstItem = false;
                }
                if ((string)itm.Tag == value)
                {
                    foundIt = true;
                    comboBox.SelectedItem = itm;
                    break;
                }
            }
            if (!foundIt)
            {
                comboBox.SelectedItem = firstComboItem;
            }
        }

        /// <summary>
        /// Selects the alternative EIT source whose Tag, as text, equals value, else the first
        /// source. With no sources SelectedItem becomes null, and updateOK's cast then has nothing
        /// to read.
        /// </summary>
        private void UpdateAltEITCmbbx(string value)
        {
            // Check if the value is in the list
            bool foundIt = false;
            bool firstItem = true;
            Frontend.Source firstComboItem = null;
            foreach (Frontend.Source itm in AltEITComboBox.Items)
            {
                if (firstItem)
                {
                    firstComboItem = itm;
                    firstItem = false;
                }
                if (itm.Tag.ToString() == value)
                {
                    foundIt = true;
                    AltEITComboBox.SelectedItem = itm;
                    break;
                }
            }
            if (!foundIt)
            {
                AltEITComboBox.SelectedItem = firstComboItem;
            }
        }

        /// <summary>
        /// The one-argument Timer constructor passes the timer itself as the callback state.
        /// ReqestStatus uses that to dispose it on the first tick, so the period given to Change
        /// never yields a second tick. The field is simply overwritten; in the normal cycle the
        /// previous timer has already disposed itself.
        /// </summary>
        private void StartRequestStatusTimer(int timeout)
        {
            CheckStatusTimer = new System.Threading.Timer(new TimerCallback(ReqestStatus));
            CheckStatusTimer.Change(timeout, timeout);
        }

        /// <summary>
        /// A timer that has fired has disposed itself, so the existing timer is disposed and a new
        /// one started in its place.
        /// </summary>
        private void RestartRequestStatusTimer(int timeout)
        {
            // Disposing first cancels the pending tick, so only the new timer, with its longer
            // delay, sends the next status request.
            if (CheckStatusTimer != null)
            {
                CheckStatusTimer.Dispose();
            }
            CheckStatusTimer = new System.Threading.Timer(new TimerCallback(ReqestStatus));
            CheckStatusTimer.Change(timeout, timeout);
        }

        /// <summary>
        /// Runs on a thread-pool thread when the timer fires. It disposes the firing timer and
        /// sends a status request for the frontend slot (Unit, Slot) or IP input (Unit, Link,
        /// Order, Ipix). The status reply in OnResponseRecieve schedules the next tick.
        /// </summary>
        private void ReqestStatus(Object state)
        {
            System.Threading.Timer timer = (System.Threading.Timer)state;
            timer.Dispose();
            TDXRequest request = new TDXRequest();
            if (((App)Application.Current).CurrentInputType == "FE")
            {
                request.CMD = Commands.LoadFrontendStatus;
                request.Params.Add(new Param { Identify = "Unit", Value = ((App)Application.Current).CurrentFrontEndSlot.Unit });
                request.Params.Add(new Param { Identify = "Slot", Value = ((App)Application.Current).CurrentFrontEndSlot.Slot });
            }
            else if (((App)Application.Current).CurrentInputType == "IP")
            {
                request.CMD = Commands.LoadIpInputStatus;
                request.Params.Add(new Param { Identify = "Unit", Value = ((App)Application.Current).CurrentIPInput.Unit });
                request.Params.Add(new Param { Identify = "Link", Value = ((App)Application.Current).CurrentIPInput.Link });
                request.Params.Add(new Param { Identify = "Order", Value = ((App)Application.Current).CurrentIPInput.Order });
                request.Params.Add(new Param { Identify = "Ipix", Value = ((App)Application.Current).CurrentIPInput.Ipix });
            }
            ((App)Application.Current).CurrentSocket.SendRequest(request);
        }

        /// <summary>
        /// Leaves without saving; OnNavigatedFrom then stops polling and detaches the reply
        /// handler.
        /// </summary>
        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("Frontends", UriKind.Relative));
        }

        /// <summary>
        /// Sends the ticked services: one parameter per ticked row carrying its Sid and Name, in
        /// the grid's name-sorted order. Frontend lists go with Unit and Slot, plus the EPG flag
        /// for DVB-S; IP lists go with Unit, Link, Order and Ipix. The reply navigates back to
        /// Frontends. Nothing is sent while no list is bound.
        /// </summary>
        private void SubmitButton_Click(object sender, RoutedEventArgs e)
        {
            if (ServiceDatagrid.ItemsSource != null)
            {
                TDXRequest addServiceRequest = new TDXRequest();
                // Preset to the frontend command; the IP branch below replaces it.
                addServiceRequest.CMD = Commands.SaveFrontendServiceList;
                if (((App)Application.Current).CurrentInputType == "FE")
                {
                    addServiceRequest.CMD = Commands.SaveFrontendServiceList;
                    addServiceRequest.Params.Add(new Param { Identify = "Unit", Value = ((App)Application.Current).CurrentFrontEndSlot.Unit });
                    addServiceRequest.Params.Add(new Param { Identify = "Slot", Value = ((App)Application.Current).CurrentFrontEndSlot.Slot });
                    if (((App)Application.Current).CurrentFrontEndSlot.HWInstall == "DVB-S")
                    {
                        addServiceRequest.Params.Add(new Param { Identify = "UseViasatEPG", Value = ViasatEPGCheckBox.IsChecked == true ? "true" : "false" });
                    }
                }
                else if (((App)Application.Current).CurrentInputType == "IP")
                {
                    addServiceRequest.CMD = Commands.SaveIPInputServiceList;
                    addServiceRequest.Params.Add(new Param { Identify = "Unit", Value = ((App)Application.Current).CurrentIPInput.Unit });
                    addServiceRequest.Params.Add(new Param { Identify = "Link", Value = ((App)Application.Current).CurrentIPInput.Link });
                    addServiceRequest.Params.Add(new Param { Identify = "Order", Value = ((App)Application.Current).CurrentIPInput.Order });
                    addServiceRequest.Params.Add(new Param { Identify = "Ipix", Value = ((App)Application.Current).CurrentIPInput.Ipix });
                }

                foreach (Service currentGridItemSource in ServiceDatagrid.ItemsSource)
                {
                    if (currentGridItemSource.Selected == true)
                    {
                        addServiceRequest.Params.Add(new Param { Identify = "ServiceID", Value = currentGridItemSource.Sid.ToString(), Identify1 = "ServiceName", Value1 = currentGridItemSource.Name });
                    }
                }
                ((App)Application.Current).CurrentSocket.SendRequest(addServiceRequest);
            }
        }

        /// <summary>
        /// Saves the input settings. A frontend that other inputs use as EIT source first asks for
        /// confirmation, and WarnEITUsedMsgBox_Closed calls updateOK only when the user picks OK.
        /// </summary>
        private void UpdateButton_Click(object sender, RoutedEventArgs e)
        {
            if (((App)Application.Current).CurrentInputType == "FE")
            {
                if (this.WhoUsesMeAsEITSource.Length > 0)  // Is this Input used as an EIT source for some other Input
                {
                    PrineriaMessageBox verifiedMsgBox = new PrineriaMessageBox(_triaxresources.Get("FrontendsSetup_Warn_Header"), string.Format(_triaxresources.Get("FrontendsSetup_EIT_Currently_used_by_Text_proceed"), this.WhoUsesMeAsEITSource), MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                    verifiedMsgBox.Closed += new EventHandler(WarnEITUsedMsgBox_Closed);
                    verifiedMsgBox.Show();
                    return;
                }
            }
            updateOK();
            ServiceWarningText.Visibility = Visibility.Collapsed;
        }

        void WarnEITUsedMsgBox_Closed(object sender, EventArgs e)
        {
            PrineriaMessageBox msgbox = (PrineriaMessageBox)sender;
            if (msgbox.Result == System.Windows.MessageBoxResult.OK)
            {
                updateOK();
            }
        }

        /// <summary>
        /// Builds and sends SaveFrontend or SaveIPInput from the controls. IsUpdate keeps the page
        /// open when the reply arrives. Clearing isSDTFound makes the following status replies
        /// fetch the service list again. Submit stays disabled until that list or the save reply
        /// enables it. These changes happen before the IP checks, so a rejected address or port
        /// returns with them already made.
        /// </summary>
        void updateOK()
        {
            IsUpdate = true;
            isSDTFound = false;
            SubmitButton.IsEnabled = false;
            TDXRequest request = new TDXRequest();
            if (((App)Application.Current).CurrentInputType == "FE")
            {
                request.CMD = Commands.SaveFrontend;
                request.Params.Add(new Param { Identify = "Unit", Value = ((App)Application.Current).CurrentFrontEndSlot.Unit });
                request.Params.Add(new Param { Identify = "Slot", Value = ((App)Application.Current).CurrentFrontEndSlot.Slot });
                request.Params.Add(new Param { Identify = "Type", Value = ((App)Application.Current).CurrentFrontEndSlot.HWInstall });
                // A combo contributes only when it has a selection, whatever panels are visible.
                // The frequency, symbol rate, service name and LOF texts are always sent.
                if (SystemComboBox.SelectedItem != null)
                {
                    request.Params.Add(new Param { Identify = "System", Value = (string)((ComboBoxItem)SystemComboBox.SelectedItem).Content });
                }
                request.Params.Add(new Param { Identify = "Channel", Value = GetSelectedChannel(ChannelComboBox) });
                request.Params.Add(new Param { Identify = "ChannelFreq", Value = GetSelectedChannelFreq(ChannelComboBox) });
                request.Params.Add(new Param { Identify = "Frequency", Value = FreqText });

                // HDMI modules send the HDMI bitrate combo's tag; all other hardware sends the
                // general bitrate combo's tag.
                if (((App)Application.Current).CurrentFrontEndSlot.HWInstall == "HDMI Module")
                {
                    if (HDMIBitRateComboBox.SelectedItem != null)
                    {
                        request.Params.Add(new Param { Identify = "Bitrate", Value = (string)((ComboBoxItem)HDMIBitRateComboBox.SelectedItem).Tag });
                    }
                }
                else if (BitRateComboBox.SelectedItem != null)
                {
                    request.Params.Add(new Param { Identify = "Bitrate", Value = (string)((ComboBoxItem)BitRateComboBox.SelectedItem).Tag });
                }
                request.Params.Add(new Param { Identify = "VideoCombFilter", Value = VideoCombFilterCheckBox.IsChecked == true ? "true" : "false" });

                if (ModulationComboBox.SelectedItem != null)
                {
                    request.Params.Add(new Param { Identify = "Modulation", Value = (string)((ComboBoxItem)ModulationComboBox.SelectedItem).Content });
                }
                if (BandWidthComboBox.SelectedItem != null)
                {
                    request.Params.Add(new Param { Identify = "Bandwidth", Value = (string)((ComboBoxItem)BandWidthComboBox.SelectedItem).Tag });
                }
                if (PolarityComboBox.SelectedItem != null)
                {
                    request.Params.Add(new Param { Identify = "Polarity", Value = (string)((ComboBoxItem)PolarityComboBox.SelectedItem).Tag });
                }
                request.Params.Add(new Param { Identify = "Symbolrate", Value = SymbolRateText });
                if (EncodingComboBox.SelectedItem != null)
                {
                    request.Params.Add(new Param { Identify = "Encoding", Value = (string)((ComboBoxItem)EncodingComboBox.SelectedItem).Tag });
                }
                if (AudioEncodingComboBox.SelectedItem != null)
                {
                    request.Params.Add(new Param { Identify = "AudioEncoding", Value = (string)((ComboBoxItem)AudioEncodingComboBox.SelectedItem).Tag });
                }
                request.Params.Add(new Param { Identify = "ServiceName", Value = ServiceNameText });
                if (DefaultLNBComboBox.SelectedItem != null)
                {
                    request.Params.Add(new Param { Identify = "UseDefaultLNB", Value = (string)((ComboBoxItem)DefaultLNBComboBox.SelectedItem).Tag });
                }
                if (SatBandComboBox.SelectedItem != null)
                {
                    request.Params.Add(new Param { Identify = "SatBand", Value = (string)((ComboBoxItem)SatBandComboBox.SelectedItem).Tag });
                }
                if (LNBTypeComboBox.SelectedItem != null)
                {
                    request.Params.Add(new Param { Identify = "LNBType", Value = (string)((ComboBoxItem)LNBTypeComboBox.SelectedItem).Tag });
                }
                request.Params.Add(new Param { Identify = "LOFLow", Value = LOFLowTextBox.Text });
                request.Params.Add(new Param { Identify = "LOFHigh", Value = LOFHighTextBox.Text });
                request.Params.Add(new Param { Identify = "LOFSwitch", Value = LOFSwitchTextBox.Text });
                // Needs a selected alternative EIT source; UpdateAltEITCmbbx picks the first
                // source when the loaded value is not among them.
                request.Params.Add(new Param { Identify = "AltEITSource", Value = ((Frontend.Source)(AltEITComboBox.SelectedItem)).Tag.ToString() });
                // An empty PLP box is sent as "-1", the value the LoadFrontend branch skips when
                // filling the box back in.
                request.Params.Add(new Param { Identify = "PLP", Value = (PLPAutoBox.Text.Length != 0 ? PLPAutoBox.Text : "-1") });
                // TS timing recovery is sent only for DVB-T2, as "ON" or "OFF", the same spelling
                // the load branch tests.
                if (((App)Application.Current).CurrentFrontEndSlot.HWInstall == "DVB-T2")
                {
                    request.Params.Add(new Param { Identify = "TsTimingRecovery", Value = TSTimingRecoveryCheckBox.IsChecked == true ? "ON" : "OFF" });
                }
                request.Params.Add(new Param { Identify = "UseViasatEPG", Value = ViasatEPGCheckBox.IsChecked == true ? "true" : "false" });
            }
            else if (((App)Application.Current).CurrentInputType == "IP")
            {
                // The address is checked first, then the port; either failure shows its own
                // message and sends nothing.
                String errorMsg;
                if (!validateIPAdress(IPAdressTextBox.Text, out errorMsg))
                {
                    PrineriaMessageBox showMessage = new PrineriaMessageBox(_triaxresources.Get("ErrorDialog_Title"), errorMsg, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    showMessage.Show();
                    return;
                }
                if (!validateIPPort(IPPortTextBox.Text))
                {
                    PrineriaMessageBox showMessage = new PrineriaMessageBox(_triaxresources.Get("ErrorDialog_Title"), _triaxresources.Get("FrontendsSetup_IPPort_invalid"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    showMessage.Show();
                    return;
                }
                request.CMD = Commands.SaveIPInput;
                request.Params.Add(new Param { Identify = "Unit", Value = ((App)Application.Current).CurrentIPInput.Unit });
                request.Params.Add(new Param { Identify = "Link", Value = ((App)Application.Current).CurrentIPInput.Link });
                request.Params.Add(new Param { Identify = "Order", Value = ((App)Application.Current).CurrentIPInput.Order });
                request.Params.Add(new Param { Identify = "Ipix", Value = ((App)Application.Current).CurrentIPInput.Ipix });
                request.Params.Add(new Param { Identify = "IP", Value = IPAdressTextBox.Text });
                request.Params.Add(new Param { Identify = "Port", Value = IPPortTextBox.Text });
                // UseForAltEIT is sent capitalised as "True" or "False", unlike the lower-case
                // flags in the frontend request.
                request.Params.Add(new Param { Identify = "UseForAltEIT", Value = UseForAltEITCheckBox.IsChecked == true ? "True" : "False" });
                request.Params.Add(new Param { Identify = "AltEITSource", Value = ((Frontend.Source)(AltEITComboBox.SelectedItem)).Tag.ToString() });
            }
            ((App)Application.Current).CurrentSocket.SendRequest(request);
        }

        /// <summary>
        /// Accepts integers from 1 through 65535. Example: "0", "65536" and "abc" fail; "5000"
        /// passes.
        /// </summary>
        private bool validateIPPort(string port)
        {
            int ret = 0;
            if (int.TryParse(port, out ret))
            {
                if (ret > 0 && ret <= 65535)
                {
                    return true;
                }
            }
            return false;
        }
        private bool validateIPAdress(string ip, out string errorMsg)
        {
            int[] ipNumbers = { -1, -1, -1, -1 };
            string[] chunks = ip.Split('.');
            errorMsg = "";
            if (chunks.Length == 4)
            {
                int ipcount = 0;
                foreach (String stringNumber in chunks)
                {
                    // TryParse writes each part into its slot. Values such as "-1" or "300" parse
                    // here and are rejected by the range check below.
                    if (stringNumber.Length > 0 && int.TryParse(stringNumber, out ipNumbers[ipcount]))
                    {
                        ipcount++;
                    }
                    else
                    {
                        errorMsg = _triaxresources.Get("FrontendsSetup_IPAdress_invalid");
                        return false;
                    }

                }
                // 224–239 as the first part is the IPv4 multicast block; the range of every part
                // is checked on the parsed values.
                if ((ipNumbers[0] >= 224 && ipNumbers[0] <= 239) &&
                   (ipNumbers[1] >= 0 && ipNumbers[1] <= 255) &&
                   (ipNumbers[2] >= 0 && ipNumbers[2] <= 255) &&
                   (ipNumbers[3] >= 0 && ipNumbers[3] <= 255)
                   )
                {
                    if (this.ReservedIpRangeStart.Length > 0)   // Check if IP is within reserved range
                    {
                        UInt32 reservedIPBase = 0;
                        UInt32 ipint = (UInt32.Parse(chunks[0]) << 24) + (UInt32.Parse(chunks[1]) << 16) + (UInt32.Parse(chunks[2]) << 8) + UInt32.Parse(chunks[3]);
                        string[] reservedChunks = this.ReservedIpRangeStart.Split('.');
                        // A reserved start that does not split into four parts skips the
                        // reserved-range check.
                        if (reservedChunks.Length == 4)
                        {
                            reservedIPBase = (UInt32.Parse(reservedChunks[0]) << 24) + (UInt32.Parse(reservedChunks[1]) << 16) + (UInt32.Parse(reservedChunks[2]) << 8) + UInt32.Parse(reservedChunks[3]);
                            if (ipint >= reservedIPBase && ipint <= (reservedIPBase + 512 - 1))
                            {
                                errorMsg = _triaxresources.Get("FrontendsSetup_IPAdress_Conflicts_Reserved");
                                return false;
                            }
                        }
                    }
                    if (myIPUsageList.Count() > 0)   // Check if IP is already used
                    {
                        foreach (IpSourcePair ipPair in myIPUsageList)
                        {
                            // The typed text is compared with each stored IP as a plain string,
                            // and the message names the source holding the match.
                            if (ipPair.IP==ip)
                            {
                                errorMsg = string.Format(_triaxresources.Get("FrontendsSetup_IPAdress_Used"), ipPair.Source);
                                return false;
                            }
                        }
                    }
                    return true;
                }
            }
            errorMsg = _triaxresources.Get("AdministratorSettingDialog_Invalid_Multi_IP");
            return false;
        }

        /// <summary>
        /// Returns the selected channel's ChannelString, or empty text when nothing is selected, so
        /// SaveFrontend always carries a Channel parameter.
        /// </summary>
        private string GetSelectedChannel(ComboBox comboBox)
        {
            if (comboBox.SelectedItem != null)
            {
                return ((ChannelListElement)comboBox.SelectedItem).ChannelString;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Returns the selected channel's frequency as text, or empty text when nothing is
        /// selected.
        /// </summary>
        private string GetSelectedChannelFreq(ComboBox comboBox)
        {
            if (comboBox.SelectedItem != null)
            {
                return ((ChannelListElement)comboBox.SelectedItem).Frequency.ToString();
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Rebuilds the channel list for the chosen system. The item's content, upper-cased, picks
        /// the list from a new ChannelList, and an extra element with -1 as its first argument is
        /// inserted at index 0. UpdateCmbChannel falls back to that element when no channel
        /// matches. The cast assumes a selection exists.
        /// </summary>
        private void SystemComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string currenttype = (string)((ComboBoxItem)SystemComboBox.SelectedItem).Content;
            ChannelComboBox.ItemsSource = null;

            ChannelList ch = new ChannelList(currenttype.ToUpper());

            var list = ch.CurrentDVBT;
            list.Insert(0, new ChannelListElement(-1, 0, "Frequency"));

            ChannelComboBox.ItemsSource = list;
        }

        /// <summary>
        /// For DVB-T, DVB-T2 and DVB-C, an element with ChannelNumber -1 enables manual frequency
        /// entry. Any real channel disables the box and writes its frequency through the validating
        /// FreqText setter. A null selection changes nothing.
        /// </summary>
        private void ChannelComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ChannelListElement selectedItem = ChannelComboBox.SelectedItem as ChannelListElement;
            if (((App)Application.Current).CurrentFrontEndSlot.HWInstall == "DVB-T" ||
                ((App)Application.Current).CurrentFrontEndSlot.HWInstall == "DVB-T2" ||
                ((App)Application.Current).CurrentFrontEndSlot.HWInstall == "DVB-C")
            {
                if (selectedItem != null)
                {
                    if (selectedItem.ChannelNumber == -1)
                    {
                        FreqTextBox.IsEnabled = true;
                    }
                    else
                    {
                        FreqTextBox.IsEnabled = false;
                        FreqText = selectedItem.Frequency.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Asks for Yes/No confirmation before restoring defaults; the answer arrives in
        /// ConfirmDefaultMsgBox_OnMessageBoxClosed.
        /// </summary>
        private void DefaultButton_Click(object sender, RoutedEventArgs e)
        {
            List<string> buttons = new List<string>();
            buttons.Add(_triaxresources.Get("Neutral_Yes"));
            buttons.Add(_triaxresources.Get("Neutral_No"));
            PrineriaMessageBox verifiedMsgBox = new PrineriaMessageBox(_triaxresources.Get("ConfirmDefaultTitleMessageBox"), _triaxresources.Get("ConfirmDefaultMessageMessageBox"), MessageBoxButtons.YesNo, buttons, MessageBoxIcon.None);
            verifiedMsgBox.OnMessageBoxClosed += new PrineriaMessageBox.MessageBoxClosedDelegate(ConfirmDefaultMsgBox_OnMessageBoxClosed);
            verifiedMsgBox.Show();
        }

        /// <summary>
        /// On Yes, the grid, Submit and status area are reset locally before SetDefault is sent.
        /// Its reply triggers a LoadFrontend that refills the controls, and the empty grid makes
        /// the next status reply request a new service list.
        /// </summary>
        private void ConfirmDefaultMsgBox_OnMessageBoxClosed(MessageBoxResult result)
        {
            if (result == System.Windows.MessageBoxResult.Yes)
            {
                ServiceDatagrid.ItemsSource = null;
                SubmitButton.IsEnabled = false;
                ClearStatusWindow();
                UpdateGUI();
                TDXRequest request = new TDXRequest();
                request.CMD = Commands.SetDefault;
                request.Params.Add(new Param { Identify = "Unit", Value = ((App)Application.Current).CurrentFrontEndSlot.Unit });
                request.Params.Add(new Param { Identify = "HWtype", Value = "FE" });
                request.Params.Add(new Param { Identify = "Slot", Value = ((App)Application.Current).CurrentFrontEndSlot.Slot });
                ((App)Application.Current).CurrentSocket.SendRequest(request);
            }
        }

        /// <summary>
        /// Keeps the serviceList counters in step with a row checkbox. A tick is refused when
        /// NoServices would pass 495: 494 + 1 is allowed, 495 + 1 is not. For IP inputs a tick is
        /// also undone when UsedIPInServices passes AllowedServices: with 10 allowed and 10 used,
        /// the tick makes 11 and is rolled back. Unticking decrements both counters. The count text
        /// and red Submit label are then refreshed.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox checkbox = sender as CheckBox;
            if (checkbox.IsChecked == true)
            {
                if ((serviceList.NoServices + 1) > 495)
                {
                    checkbox.IsChecked = false;
                    PrineriaMessageBox showMessage = new PrineriaMessageBox(_triaxresources.Get("Warning_Dialog_Title"), _triaxresources.Get("Warning_Dialog_Max_Services_Reached"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    showMessage.Show();
                }
                else    // We don't want to go over the MAX NO of services send to MITD
                {
                    // IP inputs also check the per-input AllowedServices limit, using the Service
                    // object held in the checkbox's Tag.
                    if (((App)Application.Current).CurrentInputType == "IP")
                    {
                        Service selectedItem = checkbox.Tag as Service;
                        if (selectedItem != null)
                        {
                            // Each bound row with the ticked row's Sid adds one to both counters,
                            // so the count follows the number of matching rows.
                            foreach (Service currentGridItemSource in ServiceDatagrid.ItemsSource)
                            {
                                if (currentGridItemSource.Sid == selectedItem.Sid)
                                {
                                    serviceList.NoServices = serviceList.NoServices + 1;
                                    serviceList.UsedIPInServices = serviceList.UsedIPInServices + 1;
                                    selectedItem.Selected = true;
                                }
                            }
                            // The rollback removes one count and the tick just made.
                            if (serviceList.UsedIPInServices > serviceList.AllowedServices)
                            {
                                serviceList.NoServices = serviceList.NoServices - 1;
                                serviceList.UsedIPInServices = serviceList.UsedIPInServices - 1;
                                selectedItem.Selected = false;
                                PrineriaMessageBox showMessage = new PrineriaMessageBox(_triaxresources.Get("Warning_Dialog_Title"), _triaxresources.Get("Warning_Dialog_Max_IPIN_Services_Reached"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                showMessage.Show();
                            }
                        }
                    }
                    else
                    {
                        // Frontends only face the 495 cap, but UsedIPInServices is still counted.
                        serviceList.NoServices = serviceList.NoServices + 1;
                        serviceList.UsedIPInServices = serviceList.UsedIPInServices + 1;
                    }
                }
            }
            else
            {
                serviceList.NoServices = serviceList.NoServices - 1;
                serviceList.UsedIPInServices = serviceList.UsedIPInServices - 1;
            }
            ServiceCount.Text = string.Format(_triaxresources.Get("ServiceList_NoServices"), serviceList.NoServices);
            SubmitButtonButtonText.Foreground = new SolidColorBrush(Colors.Red);
        }

        /// <summary>
        /// Ticks unticked rows in grid order until a cap is reached: the 495 total, or for IP
        /// inputs AllowedServices. At the first row that would pass either cap, it warns and stops,
        /// leaving the remaining rows unticked. Rows already ticked are skipped and leave the
        /// counters alone.
        /// </summary>
        private void SelectAll_Click(object sender, RoutedEventArgs e)
        {
            foreach (Service currentGridItemSource in ServiceDatagrid.ItemsSource)
            {
                if (currentGridItemSource.Selected == true)
                {
                    continue;
                }
                if (serviceList.NoServices + 1 > 495)
                {
                    currentGridItemSource.Selected = false;
                    PrineriaMessageBox showMessage = new PrineriaMessageBox(_triaxresources.Get("Warning_Dialog_Title"), _triaxresources.Get("Warning_Dialog_Max_Services_Reached"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    showMessage.Show();
                    break;
                }
                else if (serviceList.UsedIPInServices + 1 > serviceList.AllowedServices && ((App)Application.Current).CurrentInputType == "IP")
                {
                    currentGridItemSource.Selected = false;
                    PrineriaMessageBox showMessage = new PrineriaMessageBox(_triaxresources.Get("Warning_Dialog_Title"), _triaxresources.Get("Warning_Dialog_Max_IPIN_Services_Reached"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    showMessage.Show();
                    break;
                }
                else
                {
                    currentGridItemSource.Selected = true;
                    serviceList.NoServices = serviceList.NoServices + 1;
                    serviceList.UsedIPInServices = serviceList.UsedIPInServices + 1;
                }
            }
        }

        /// <summary>
        /// Unticks every ticked row and subtracts one from both counters for each, so the counters
        /// stay consistent with the grid.
        /// </summary>
        private void SelectNone_Click(object sender, RoutedEventArgs e)
        {
            foreach (Service currentGridItemSource in ServiceDatagrid.ItemsSource)
            {
                if (currentGridItemSource.Selected == true)
                {
                    currentGridItemSource.Selected = false;
                    serviceList.NoServices = serviceList.NoServices - 1;
                    serviceList.UsedIPInServices = serviceList.UsedIPInServices - 1;
                }
            }
        }

        /// <summary>
        /// Requests the slot's DiSEqC settings; the reply opens DiSEqCSettingsWindow from
        /// OnResponseRecieve.
        /// </summary>
        private void DiSEqCButton_Click(object sender, RoutedEventArgs e)
        {
            TDXRequest request = new TDXRequest();
            request.CMD = Commands.LoadDiSEqCSettings;
            request.Params.Add(new Param { Identify = "Unit", Value = ((App)Application.Current).CurrentFrontEndSlot.Unit });
            request.Params.Add(new Param { Identify = "Slot", Value = ((App)Application.Current).CurrentFrontEndSlot.Slot });
            ((App)Application.Current).CurrentSocket.SendRequest(request);
        }

        private void DiSEqCSettingsWindow_Closed(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Polarity tagged "0" disables the DiSEqC button and any other tag enables it; the cast
        /// assumes a selection exists.
        /// </summary>
        private void PolarityComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if ((string)((ComboBoxItem)PolarityComboBox.SelectedItem).Tag == "0")
            {
                DiSEqCButton.IsEnabled = false;
            }
            else
            {
                DiSEqCButton.IsEnabled = true;
            }
        }

        /// <summary>
        /// A default LNB (tag "true") hides the band, LNB type and LOF panels; any other tag shows
        /// them for manual entry.
        /// </summary>
        private void DefaultLNBComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if ((string)((ComboBoxItem)DefaultLNBComboBox.SelectedItem).Tag == "true")
            {
                SatBandStackPanel.Visibility = Visibility.Collapsed;
                LNBTypeStackPanel.Visibility = Visibility.Collapsed;
                LOFLowStackPanel.Visibility = Visibility.Collapsed;
                LOFHighStackPanel.Visibility = Visibility.Collapsed;
                LOFSwitchStackPanel.Visibility = Visibility.Collapsed;
            }
            else
            {
                SatBandStackPanel.Visibility = Visibility.Visible;
                LNBTypeStackPanel.Visibility = Visibility.Visible;
                LOFLowStackPanel.Visibility = Visibility.Visible;
                LOFHighStackPanel.Visibility = Visibility.Visible;
                LOFSwitchStackPanel.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Choosing a band writes fixed LNB type and LOF presets per band tag: KU gets UNI, while C
        /// and any other tag get Single. Setting the LNB type fires
        /// LNBTypeComboBox_SelectionChanged, which enables or disables the LOF boxes to match.
        /// </summary>
        private void SatBandComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if ((string)((ComboBoxItem)SatBandComboBox.SelectedItem).Tag == "KU")
            {
                UpdateCmbbxIndex(LNBTypeComboBox, "UNI");
                LOFLowTextBox.Text = "9750";
                LOFHighTextBox.Text = "10600";
                LOFSwitchTextBox.Text = "11700";
            }
            else if ((string)((ComboBoxItem)SatBandComboBox.SelectedItem).Tag == "C")
            {
                UpdateCmbbxIndex(LNBTypeComboBox, "Single");
                LOFLowTextBox.Text = "5150";
                LOFHighTextBox.Text = "10600";
                LOFSwitchTextBox.Text = "11700";
            }
            else     // KA LOF low
            {
                UpdateCmbbxIndex(LNBTypeComboBox, "Single");
                LOFLowTextBox.Text = "12250";
                LOFHighTextBox.Text = "10600";
                LOFSwitchTextBox.Text = "11700";
            }
        }

        /// <summary>
        /// UNI enables all three LOF boxes; any other type leaves only the low LOF editable.
        /// </summary>
        private void LNBTypeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if ((string)((ComboBoxItem)LNBTypeComboBox.SelectedItem).Tag == "UNI")
            {
                LOFLowTextBox.IsEnabled = true;
                LOFHighTextBox.IsEnabled = true;
                LOFSwitchTextBox.IsEnabled = true;
            }
            else
            {
                LOFLowTextBox.IsEnabled = true;
                LOFHighTextBox.IsEnabled = false;
                LOFSwitchTextBox.IsEnabled = false;
            }
        }

        /// <summary>
        /// Asks for Yes/No confirmation before resetting the module; the answer goes to
        /// ConfirmResetMsgBox_OnMessageBoxClosed.
        /// </summary>
        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            List<string> buttons = new List<string>();
            buttons.Add(_triaxresources.Get("Neutral_Yes"));
            buttons.Add(_triaxresources.Get("Neutral_No"));
            PrineriaMessageBox verifiedMsgBox = new PrineriaMessageBox(_triaxresources.Get("FrontendsSetup_Confirm_Reset_Header"), _triaxresources.Get("FrontendsSetup_Confirm_Reset_Text"), MessageBoxButtons.YesNo, buttons, MessageBoxIcon.None);
            verifiedMsgBox.OnMessageBoxClosed += new PrineriaMessageBox.MessageBoxClosedDelegate(ConfirmResetMsgBox_OnMessageBoxClosed);
            verifiedMsgBox.Show();
        }

        /// <summary>
        /// On Yes, sends ResetModule with ModuleType FE for the current slot. Its reply matches no
        /// branch in OnResponseRecieve, so only an error reply shows anything.
        /// </summary>
        private void ConfirmResetMsgBox_OnMessageBoxClosed(MessageBoxResult result)
        {
            if (result == System.Windows.MessageBoxResult.Yes)
            {
                TDXRequest request = new TDXRequest();
                request.CMD = Commands.ResetModule;
                request.Params.Add(new Param { Identify = "Unit", Value = ((App)Application.Current).CurrentFrontEndSlot.Unit });
                request.Params.Add(new Param { Identify = "Slot", Value = ((App)Application.Current).CurrentFrontEndSlot.Slot });
                request.Params.Add(new Param { Identify = "ModuleType", Value = "FE" });
                ((App)Application.Current).CurrentSocket.SendRequest(request);
            }
        }

        private void ModulationComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }


        /// <summary>
        /// Warns when ticking while another input is already chosen as alternative EIT source, or
        /// when unticking while other inputs use this one. The warning does not undo the click, so
        /// the new state is still sent on the next update.
        /// </summary>
        private void UseForAltEITCheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox checkbox = sender as CheckBox;
            if (checkbox.IsChecked == true)
            {
                if (this.EITInputAllreadyChosenAs.Length > 0)  // Last kept value. Some other Input is already chosen as AltEIT source.
                {
                    PrineriaMessageBox showMessage = new PrineriaMessageBox(_triaxresources.Get("FrontendsSetup_Warn_Header"), String.Format(_triaxresources.Get("FrontendsSetup_EIT_in_used_Text"), this.EITInputAllreadyChosenAs), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    showMessage.Show();
                    return;
                }
            }
            else
            {
                if (this.WhoUsesMeAsEITSource.Length > 0)  // Is this Input used as an EIT source for some other Input 
                {
                    PrineriaMessageBox showMessage = new PrineriaMessageBox(_triaxresources.Get("FrontendsSetup_Warn_Header"), String.Format(_triaxresources.Get("FrontendsSetup_EIT_Currently_used_by_Text"), this.WhoUsesMeAsEITSource), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    showMessage.Show();
                    return;
                }
            }

        }

        private void TSTimingRecoveryCheckBox_Click(object sender, RoutedEventArgs e)
        {

        }

        private void PLPList_LostFocus(Object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Changing the EPG option marks the service list as unsaved by enabling Submit and turning
        /// its label red; SubmitButton_Click carries the flag for DVB-S slots.
        /// </summary>
        private void ViasatEPGCheckBox_Click(object sender, RoutedEventArgs e)
        {
            if (!SubmitButton.IsEnabled)
            {
                SubmitButton.IsEnabled = true;
                SubmitButtonButtonText.Foreground = new SolidColorBrush(Colors.Red);
            }
        }

        #endregion

    }
}
