#pragma warning disable 1591

namespace TDXGui {
    
    
    public partial class MainPage {
        
        internal System.Windows.Controls.Grid MainGrid;
        
        internal System.Windows.Controls.Grid LayoutRoot;
        
        internal System.Windows.Shapes.Rectangle GradientBackground;
        
        internal System.Windows.Controls.TextBlock main_title;
        
        internal System.Windows.Controls.CheckBox TDXconnnection;
        
        internal System.Windows.Controls.ProgressBar IsWorkingProgressBar;
        
        internal System.Windows.Controls.StackPanel Navigation;
        
        internal System.Windows.Controls.RadioButton RB_System;
        
        internal System.Windows.Controls.RadioButton RB_Frontends;
        
        internal System.Windows.Controls.RadioButton RB_CAModules;
        
        internal System.Windows.Controls.RadioButton RB_Backends;
        
        internal System.Windows.Controls.RadioButton RB_Network;
        
        internal System.Windows.Controls.RadioButton RB_IPTV;
        
        internal System.Windows.Controls.RadioButton RB_ChannelList;
        
        internal System.Windows.Controls.Button ServiceListButton;
        
        internal System.Windows.Controls.Button ApplyChangesButton;
        
        internal System.Windows.Controls.TextBlock ApplyChangesButtonText;
        
        internal System.Windows.Controls.Button Logout;
        
        internal System.Windows.Controls.Button Administation;
        
        internal System.Windows.Controls.Frame MainFrame;
        
        private bool _contentLoaded;
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Windows.Application.LoadComponent(this, new System.Uri("/TDXGui;component/MainPage.xaml", System.UriKind.Relative));
            this.MainGrid = ((System.Windows.Controls.Grid)(this.FindName("MainGrid")));
            this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
            this.GradientBackground = ((System.Windows.Shapes.Rectangle)(this.FindName("GradientBackground")));
            this.main_title = ((System.Windows.Controls.TextBlock)(this.FindName("main_title")));
            this.TDXconnnection = ((System.Windows.Controls.CheckBox)(this.FindName("TDXconnnection")));
            this.IsWorkingProgressBar = ((System.Windows.Controls.ProgressBar)(this.FindName("IsWorkingProgressBar")));
            this.Navigation = ((System.Windows.Controls.StackPanel)(this.FindName("Navigation")));
            this.RB_System = ((System.Windows.Controls.RadioButton)(this.FindName("RB_System")));
            this.RB_Frontends = ((System.Windows.Controls.RadioButton)(this.FindName("RB_Frontends")));
            this.RB_CAModules = ((System.Windows.Controls.RadioButton)(this.FindName("RB_CAModules")));
            this.RB_Backends = ((System.Windows.Controls.RadioButton)(this.FindName("RB_Backends")));
            this.RB_Network = ((System.Windows.Controls.RadioButton)(this.FindName("RB_Network")));
            this.RB_IPTV = ((System.Windows.Controls.RadioButton)(this.FindName("RB_IPTV")));
            this.RB_ChannelList = ((System.Windows.Controls.RadioButton)(this.FindName("RB_ChannelList")));
            this.ServiceListButton = ((System.Windows.Controls.Button)(this.FindName("ServiceListButton")));
            this.ApplyChangesButton = ((System.Windows.Controls.Button)(this.FindName("ApplyChangesButton")));
            this.ApplyChangesButtonText = ((System.Windows.Controls.TextBlock)(this.FindName("ApplyChangesButtonText")));
            this.Logout = ((System.Windows.Controls.Button)(this.FindName("Logout")));
            this.Administation = ((System.Windows.Controls.Button)(this.FindName("Administation")));
            this.MainFrame = ((System.Windows.Controls.Frame)(this.FindName("MainFrame")));
        }
    }
}

#pragma warning restore 1591
