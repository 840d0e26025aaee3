using System;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using MessageBoxControl;
using TDXGui.DataModel;
using TDXGui.TDXSocket;

namespace TDXGui
{
    /// <summary>
    /// Holds what the pages share: the socket, the main page, the log-in state and the unit, slot
    /// or link that a setup page works on.
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// A logged-in user idle this long is logged out, unless "Keep me logged in" was checked.
        /// </summary>
        private const int LOGOUTTIMEOUTMINUTES = 10;
        private const int LOGOUTCHECKINTERVALSECONDS = 10;

        /// <summary>
        /// The time of the last user activity; MainPage sets it on every mouse move.
        /// </summary>
        public static DateTime LastActivityTime = DateTime.Now;

        private DispatcherTimer LogOutTimer;
        private PrineriaResources _triaxresources = new PrineriaResources();

        public static new App Current
        {
            get { return (App)Application.Current; }
        }

        public TDXSocketConnection CurrentSocket { get; set; }
        public MainPage CurrentMainPage { get; set; }
        public bool LoggedIn { get; set; }
        public string CurrentFirmwareVersion { get; set; }
        public bool IsNetworkSwitched { get; set; }
        /// <summary>
        /// Null until the link settings are changed, then "switched" or "direct".
        /// </summary>
        public string CurrentConnectionType { get; set; }

        public BackEndSlot CurrentBackEndSlot { get; set; }
        public FrontEndSlot CurrentFrontEndSlot { get; set; }
        public CAModule CurrentCAModule { get; set; }
        public IPInput CurrentIPInput { get; set; }
        public IPOutput CurrentIPOutput { get; set; }
        /// <summary>
        /// "FE" or "IP": which kind of input the front-end setup page works on.
        /// </summary>
        public string CurrentInputType { get; set; }
        /// <summary>
        /// "BE" or "IP": which kind of output the back-end pages and service lists work on.
        /// </summary>
        public string CurrentOutputType { get; set; }

        public App()
        {
            this.Startup += this.Application_Startup;
            CurrentInputType = "FE";
            CurrentOutputType = "BE";

            InitializeComponent();
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            if (e.InitParams.ContainsKey("Variant"))
            {
                Resources.Remove("Variant");
                Resources.Add("Variant", e.InitParams["Variant"]);
            }

            // MainPage registers itself as CurrentMainPage and creates the socket.
            this.RootVisual = new MainPage();
        }

        /// <summary>
        /// The language tag of the UI culture, as the language combo of the administrator settings
        /// holds it ("en", "de", "da", "fr").
        /// </summary>
        public string GetUILanguage()
        {
            return Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
        }

        /// <summary>
        /// Sets the culture that PrineriaResources.Get reads and makes the texts bound to
        /// LocalizedResource read again.
        /// </summary>
        public void SetUILanguage(string language)
        {
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(language);
            ((PrineriaResources)Resources["PrineriaResources"]).LocalizedResource = null;
        }

        public void StartLogOutTimer()
        {
            LastActivityTime = DateTime.Now;
            if (LogOutTimer == null)
            {
                LogOutTimer = new DispatcherTimer();
                LogOutTimer.Interval = TimeSpan.FromSeconds(LOGOUTCHECKINTERVALSECONDS);
                LogOutTimer.Tick += new EventHandler(LogOutTimer_Tick);
            }
            LogOutTimer.Start();
        }

        public void StopLogOutTimer()
        {
            if (LogOutTimer != null)
            {
                LogOutTimer.Stop();
            }
        }

        /// <summary>
        /// Logs out as MainPage's Logout button does once the user has been idle too long.
        /// </summary>
        private void LogOutTimer_Tick(object sender, EventArgs e)
        {
            if (LoggedIn && DateTime.Now - LastActivityTime > TimeSpan.FromMinutes(LOGOUTTIMEOUTMINUTES))
            {
                StopLogOutTimer();
                CurrentMainPage.Logout_Click(this, null);

                PrineriaMessageBox msgBox = new PrineriaMessageBox(_triaxresources.Get("MsgBoxTitle_LoggedOut_Title"), _triaxresources.Get("MsgBoxTitle_LoggedOut_Text"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                msgBox.Show();
            }
        }
    }
}
