#pragma warning disable 1591

namespace TDXGui.NavigationPages {
    
    
    /// <summary>
    /// NetworkPage
    /// </summary>
    public partial class NetworkPage : TDXGui.BaseNavigationPage {
        
        internal System.Windows.Controls.Grid LayoutRoot;
        
        internal System.Windows.Controls.Grid SubGrid;
        
        internal System.Windows.Controls.TextBox DVBT_NetworkID;
        
        internal System.Windows.Controls.TextBox DVBT_NetworkName;
        
        internal System.Windows.Controls.CheckBox DVBT_Manual_ONID;
        
        internal System.Windows.Controls.TextBox DVBT_OrigNetworkID;
        
        internal System.Windows.Controls.StackPanel DVBT_NIT_Standard_StackPanel;
        
        internal System.Windows.Controls.RadioButton RB_DVBT_NIT_Standard_Dvb;
        
        internal System.Windows.Controls.RadioButton RB_DVBT_NIT_Standard_Nordig;
        
        internal System.Windows.Controls.ComboBox DVBTBarkerComboBox;
        
        internal System.Windows.Controls.StackPanel DVBTBarkerChannelStackPanel;
        
        internal System.Windows.Controls.ComboBox DVBTBarkerChannelComboBox;
        
        internal System.Windows.Controls.TextBox DVBC_NetworkID;
        
        internal System.Windows.Controls.TextBox DVBC_NetworkName;
        
        internal System.Windows.Controls.CheckBox DVBC_Manual_ONID;
        
        internal System.Windows.Controls.TextBox DVBC_OrigNetworkID;
        
        internal System.Windows.Controls.StackPanel DVBC_NIT_Standard_StackPanel;
        
        internal System.Windows.Controls.RadioButton RB_DVBC_NIT_Standard_Dvb;
        
        internal System.Windows.Controls.RadioButton RB_DVBC_NIT_Standard_Nordig;
        
        internal System.Windows.Controls.ComboBox DVBCBarkerComboBox;
        
        internal System.Windows.Controls.StackPanel DVBCBarkerChannelStackPanel;
        
        internal System.Windows.Controls.ComboBox DVBCBarkerChannelComboBox;
        
        internal System.Windows.Controls.StackPanel Manual_TSIDStackPanel;
        
        internal System.Windows.Controls.CheckBox Manual_TSID;
        
        internal System.Windows.Controls.CheckBox Manual_NIT_version;
        
        internal System.Windows.Controls.TextBox NIT_Version;
        
        internal System.Windows.Controls.CheckBox CAT_Enable_checkbox;
        
        internal System.Windows.Controls.StackPanel IPSet_StackPanel;
        
        internal System.Windows.Controls.ComboBox IPBarkerComboBox;
        
        internal System.Windows.Controls.TextBox EITBarkerIPTextBox;
        
        internal System.Windows.Controls.TextBox EITBarkerPortTextBox;
        
        internal System.Windows.Controls.TextBlock EITOutputSourceTextBox;
        
        internal System.Windows.Controls.TextBlock EIT_text;
        
        internal System.Windows.Controls.RadioButton NoEIT;
        
        internal System.Windows.Controls.RadioButton MinimalEIT;
        
        internal System.Windows.Controls.RadioButton ReducedEIT;
        
        internal System.Windows.Controls.RadioButton FullEIT;
        
        internal System.Windows.Controls.Button SubmitButton;
        
        internal System.Windows.Controls.TextBlock SubmitButtonButtonText;
        
        internal System.Windows.Controls.StackPanel HDLCN_enableStackPanel;
        
        internal System.Windows.Controls.CheckBox HDLCN_enable;
        
        internal TDXGui.TDXControls.ScrollDataGrid LCNServiceDatagrid;
        
        private bool _contentLoaded;
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Windows.Application.LoadComponent(this, new System.Uri("/TDXGui;component/NavigationPages/NetworkPage.xaml", System.UriKind.Relative));
            this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
            this.SubGrid = ((System.Windows.Controls.Grid)(this.FindName("SubGrid")));
            this.DVBT_NetworkID = ((System.Windows.Controls.TextBox)(this.FindName("DVBT_NetworkID")));
            this.DVBT_NetworkName = ((System.Windows.Controls.TextBox)(this.FindName("DVBT_NetworkName")));
            this.DVBT_Manual_ONID = ((System.Windows.Controls.CheckBox)(this.FindName("DVBT_Manual_ONID")));
            this.DVBT_OrigNetworkID = ((System.Windows.Controls.TextBox)(this.FindName("DVBT_OrigNetworkID")));
            this.DVBT_NIT_Standard_StackPanel = ((System.Windows.Controls.StackPanel)(this.FindName("DVBT_NIT_Standard_StackPanel")));
            this.RB_DVBT_NIT_Standard_Dvb = ((System.Windows.Controls.RadioButton)(this.FindName("RB_DVBT_NIT_Standard_Dvb")));
            this.RB_DVBT_NIT_Standard_Nordig = ((System.Windows.Controls.RadioButton)(this.FindName("RB_DVBT_NIT_Standard_Nordig")));
            this.DVBTBarkerComboBox = ((System.Windows.Controls.ComboBox)(this.FindName("DVBTBarkerComboBox")));
            this.DVBTBarkerChannelStackPanel = ((System.Windows.Controls.StackPanel)(this.FindName("DVBTBarkerChannelStackPanel")));
            this.DVBTBarkerChannelComboBox = ((System.Windows.Controls.ComboBox)(this.FindName("DVBTBarkerChannelComboBox")));
            this.DVBC_NetworkID = ((System.Windows.Controls.TextBox)(this.FindName("DVBC_NetworkID")));
            this.DVBC_NetworkName = ((System.Windows.Controls.TextBox)(this.FindName("DVBC_NetworkName")));
            this.DVBC_Manual_ONID = ((System.Windows.Controls.CheckBox)(this.FindName("DVBC_Manual_ONID")));
            this.DVBC_OrigNetworkID = ((System.Windows.Controls.TextBox)(this.FindName("DVBC_OrigNetworkID")));
            this.DVBC_NIT_Standard_StackPanel = ((System.Windows.Controls.StackPanel)(this.FindName("DVBC_NIT_Standard_StackPanel")));
            this.RB_DVBC_NIT_Standard_Dvb = ((System.Windows.Controls.RadioButton)(this.FindName("RB_DVBC_NIT_Standard_Dvb")));
            this.RB_DVBC_NIT_Standard_Nordig = ((System.Windows.Controls.RadioButton)(this.FindName("RB_DVBC_NIT_Standard_Nordig")));
            this.DVBCBarkerComboBox = ((System.Windows.Controls.ComboBox)(this.FindName("DVBCBarkerComboBox")));
            this.DVBCBarkerChannelStackPanel = ((System.Windows.Controls.StackPanel)(this.FindName("DVBCBarkerChannelStackPanel")));
            this.DVBCBarkerChannelComboBox = ((System.Windows.Controls.ComboBox)(this.FindName("DVBCBarkerChannelComboBox")));
            this.Manual_TSIDStackPanel = ((System.Windows.Controls.StackPanel)(this.FindName("Manual_TSIDStackPanel")));
            this.Manual_TSID = ((System.Windows.Controls.CheckBox)(this.FindName("Manual_TSID")));
            this.Manual_NIT_version = ((System.Windows.Controls.CheckBox)(this.FindName("Manual_NIT_version")));
            this.NIT_Version = ((System.Windows.Controls.TextBox)(this.FindName("NIT_Version")));
            this.CAT_Enable_checkbox = ((System.Windows.Controls.CheckBox)(this.FindName("CAT_Enable_checkbox")));
            this.IPSet_StackPanel = ((System.Windows.Controls.StackPanel)(this.FindName("IPSet_StackPanel")));
            this.IPBarkerComboBox = ((System.Windows.Controls.ComboBox)(this.FindName("IPBarkerComboBox")));
            this.EITBarkerIPTextBox = ((System.Windows.Controls.TextBox)(this.FindName("EITBarkerIPTextBox")));
            this.EITBarkerPortTextBox = ((System.Windows.Controls.TextBox)(this.FindName("EITBarkerPortTextBox")));
            this.EITOutputSourceTextBox = ((System.Windows.Controls.TextBlock)(this.FindName("EITOutputSourceTextBox")));
            this.EIT_text = ((System.Windows.Controls.TextBlock)(this.FindName("EIT_text")));
            this.NoEIT = ((System.Windows.Controls.RadioButton)(this.FindName("NoEIT")));
            this.MinimalEIT = ((System.Windows.Controls.RadioButton)(this.FindName("MinimalEIT")));
            this.ReducedEIT = ((System.Windows.Controls.RadioButton)(this.FindName("ReducedEIT")));
            this.FullEIT = ((System.Windows.Controls.RadioButton)(this.FindName("FullEIT")));
            this.SubmitButton = ((System.Windows.Controls.Button)(this.FindName("SubmitButton")));
            this.SubmitButtonButtonText = ((System.Windows.Controls.TextBlock)(this.FindName("SubmitButtonButtonText")));
            this.HDLCN_enableStackPanel = ((System.Windows.Controls.StackPanel)(this.FindName("HDLCN_enableStackPanel")));
            this.HDLCN_enable = ((System.Windows.Controls.CheckBox)(this.FindName("HDLCN_enable")));
            this.LCNServiceDatagrid = ((TDXGui.TDXControls.ScrollDataGrid)(this.FindName("LCNServiceDatagrid")));
        }
    }
}

#pragma warning restore 1591
