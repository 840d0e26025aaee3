/*
 * Hosts the application shell: a frame whose pages are chosen by toggle buttons, a status strip
 * with a connection indicator and a busy bar, and an apply-changes button whose text colour marks
 * pending work. The constructor registers this page and a new socket connection on the App, and
 * each socket created here gets the same two handlers, so connection changes and responses arrive
 * in this class. Save responses turn the apply text red, and an ApplyChange response resets it and
 * reports the result. A Reboot response, or a lost connection while logged in, ends the session
 * and reloads the browser page from the socket's host. A loaded service list opens a window that
 * can send the frame to a setup page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using System.IO;
using System.Xml.Serialization;
using TDXGui.DataModel;
using MessageBoxControl;
using TDXGui.Dialogs;
using System.Windows.Threading;
using System.Windows.Browser;
using TDXGui.TDXSocket;

namespace TDXGui
{
    public partial class MainPage : UserControl
    {
        /// <summary>
        /// Supplies the message box titles, texts and main title strings by key through Get.
        /// </summary>
        private PrineriaResources _triaxresources = new PrineriaResources();

        public MainPage()
        {
            // Must run first, because every named element used below is created by it.
            InitializeComponent();

            // The connection indicator and busy bar start hidden; setting IsWorking makes them
            // visible.
            TDXconnnection.Visibility = Visibility.Collapsed;
            IsWorkingProgressBar.Visibility = Visibility.Collapsed;
            // Styling waits for Loaded so the application resources and visual tree are ready, and
            // Navigated keeps the menu buttons in step with the frame.
            Loaded += new RoutedEventHandler(MainPage_Loaded);
            MainFrame.Navigated += new NavigatedEventHandler(MainFrame_Navigated);
            (Application.Current as App).CurrentMainPage = this;
            (Application.Current as App).CurrentSocket = new TDXSocketConnection(this, 4530, 4531);
            (Application.Current as App).CurrentSocket.OnMsgConnectionChange += new OnMsgConnectionChangeEventHandler(_socket_OnConnection);
            (Application.Current as App).CurrentSocket.OnResponseRecieve += new OnResponseRecieveEventHandler(OnResponseRecieve);
        }

        /// <summary>
        /// The getter uses IsIndeterminate as the busy flag. The setter shows the connection
        /// indicator for both true and false, so after the first set it stays visible until a
        /// navigation to Login hides it again.
        /// </summary>
        public bool IsWorking
        {
            get
            {
                return IsWorkingProgressBar.IsIndeterminate;
            }
            set
            {
                IsWorkingProgressBar.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
                IsWorkingProgressBar.IsIndeterminate = value;
                TDXconnnection.Visibility = Visibility.Visible;
            }
        }

        private void _socket_OnConnection(object sender, bool connected)
        {
            TDXconnnection.IsChecked = connected;

            // Only a drop during a session counts: before login, or while the frame is on Login,
            // the indicator is the only change.
            if (!connected && MainFrame.Source.OriginalString != "Login" && (Application.Current as App).LoggedIn)
            {
                (Application.Current as App).StopLogOutTimer();
                // LogOut clears LoggedIn before the box appears, so further disconnect
                // notifications, including any from the replacement socket, fail the check above
                // until a new login.
                LogOut();

                PrineriaMessageBox msgBox = new PrineriaMessageBox(_triaxresources.Get("MsgBoxTitle_LostConnection"), _triaxresources.Get("MsgBoxMsg_LostConnection"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // The reload waits until the user has closed the warning.
                msgBox.OnMessageBoxClosed += new PrineriaMessageBox.MessageBoxClosedDelegate(msgBox_OnMessageBoxClosed);
                msgBox.Show();
            }
        }

        private void msgBox_OnMessageBoxClosed(MessageBoxResult result)
        {
            ReloadGUI();

            // A DispatcherTimer repeats until stopped, so the browser navigation is retried every
            // five seconds for as long as this page keeps running.
            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = System.TimeSpan.FromSeconds(5);
            timer.Tick += new System.EventHandler((s, e) =>
            {
                ReloadGUI();
            });
            timer.Start();
        }

        void MainPage_Loaded(object sender, RoutedEventArgs e)
        {
            // The Variant resource selects the TDH branding: no gradient, TDH button styles and a
            // title prefixed by the variant name.
            if (Application.Current.Resources["Variant"].ToString() == "TDH")
            {
                // The result is the variant name, one space, then the looked-up text, for example
                // "TDH " followed by the MainPage_MainTitle_Variant string.
                main_title.Text = Application.Current.Resources["Variant"] + " " + _triaxresources.Get("MainPage_MainTitle_Variant");
                GradientBackground.Visibility = Visibility.Collapsed;

                // The first and last buttons get start and end styles, and the ones between share
                // the middle style.
                RB_System.Style = Application.Current.Resources["PrineriaRadioButtonStartTDH"] as Style;
                RB_Frontends.Style = Application.Current.Resources["PrineriaRadioButtonTDH"] as Style;
                RB_CAModules.Style = Application.Current.Resources["PrineriaRadioButtonTDH"] as Style;
                RB_Backends.Style = Application.Current.Resources["PrineriaRadioButtonTDH"] as Style;
                RB_Network.Style = Application.Current.Resources["PrineriaRadioButtonTDH"] as Style;
                RB_ChannelList.Style = Application.Current.Resources["PrineriaRadioButtonEndTDH"] as Style;
            }
            else
                main_title.Text = _triaxresources.Get("MainPage_MainTitle");

            // Activity tracking covers mouse moves anywhere over LayoutRoot and is attached only
            // once the page has loaded.
            LayoutRoot.MouseMove += new MouseEventHandler(LayoutRoot_MouseMove);
        }

        void LayoutRoot_MouseMove(object sender, MouseEventArgs e)
        {
            // Any mouse movement records the time of the last user activity in App.LastActivityTime.
            App.LastActivityTime = DateTime.Now;
        }

        void MainFrame_Navigated(object sender, NavigationEventArgs e)
        {
            // If the sender is not a NavigationService, nothing in this handler runs.
            NavigationService s = sender as NavigationService;

            if (s != null)
            {
                // The Login page collapses the second layout row, which holds the menu, and hides
                // the status controls.
                if (s.Source.ToString() == "Login")
                {
                    LayoutRoot.RowDefinitions[1].Height = new GridLength(0);
                    TDXconnnection.Visibility = Visibility.Collapsed;
                    IsWorkingProgressBar.Visibility = Visibility.Collapsed;
                }
                else
                    LayoutRoot.RowDefinitions[1].Height = new GridLength(40);

                // Maps the page URI to the menu button that should look checked, so navigations
                // that do not come from a button, such as from the service list window, still
                // update the menu. Several setup pages share their section's button. Unknown names
                // fall to default and change nothing.
                switch (s.Source.ToString())
                {
                    case "System":
                        {
                            // The System page requires a session; the redirect to Login raises
                            // Navigated again, which then collapses the menu row.
                            if (!(Application.Current as App).LoggedIn)
                                MainFrame.Navigate(new Uri("Login", UriKind.Relative));
                            else
                                RB_System.IsChecked = true;
                            break;
                        }
                    case "Frontends":
                    case "Frontends setup":
                        {
                            RB_Frontends.IsChecked = true;
                            break;
                        }
                    case "CA-Modules":
                    case "CA-Modules setup":
                    case "CA-Modules MMI":
                        {
                            RB_CAModules.IsChecked = true;
                            break;
                        }
                    case "Backends":
                    case "Backends setup":
                    case "IP setup":
                    case "IP outputs setup":
                        {
                            RB_Backends.IsChecked = true;
                            break;
                        }
                    case "Network":
                        {
                            RB_Network.IsChecked = true;
                            break;
                        }
                    case "IPTV":
                        {
                            RB_IPTV.IsChecked = true;
                            break;
                        }
                    case "Channel list":
                        {
                            RB_ChannelList.IsChecked = true;
                            break;
                        }
                    default:
                        break;
                }
            }
        }

        private void NavigateButton_Click(Object sender, RoutedEventArgs e)
        {
            ToggleButton tb = sender as ToggleButton;

            // The button's Tag holds the relative page URI, for example "Network", and Navigated
            // then checks the matching button.
            string s = tb.Tag.ToString();

            MainFrame.Navigate(new Uri(s, UriKind.Relative));
        }

        internal void Logout_Click(object sender, RoutedEventArgs e)
        {
            // The Logout request, with its Reason parameter, goes out on the current socket before
            // LogOut closes that socket.
            TDXRequest req = new TDXRequest();
            req.CMD = Commands.Logout;
            req.Params.Add(new TDXGui.DataModel.Param { Identify = "Reason", Value = "User logout" });

            (Application.Current as App).CurrentSocket.SendRequest(req);
            LogOut();
        }

        /// <summary>
        /// Ends the session: clears LoggedIn, shows Login, closes the socket and opens a new
        /// connection on ports 4530 and 4531 with the connection and response handlers attached.
        /// </summary>
        private void LogOut()
        {
            (Application.Current as App).LoggedIn = false;

            // Navigating first lets the Navigated handler hide the menu row and status controls.
            MainFrame.Navigate(new Uri("Login", UriKind.Relative));

            (Application.Current as App).CurrentSocket.CloseMsg();

            (Application.Current as App).CurrentSocket = new TDXSocketConnection(this, 4530, 4531);
            (Application.Current as App).CurrentSocket.OnMsgConnectionChange += new OnMsgConnectionChangeEventHandler(_socket_OnConnection);
            (Application.Current as App).CurrentSocket.OnResponseRecieve += new OnResponseRecieveEventHandler(OnResponseRecieve);
        }

        /// <summary>
        /// The frame moves to System beneath the dialog, which still sends the user to Login if
        /// there is no session.
        /// </summary>
        private void Administation_Click(object sender, RoutedEventArgs e)
        {
            MainFrame.Navigate(new Uri("System", UriKind.Relative));
            TDXGui.Administrator.AdministratorSettingDialog dialog = new TDXGui.Administrator.AdministratorSettingDialog();
            dialog.Closed += new EventHandler(adminSettingDialog_Closed);
            dialog.Show();
        }

        void adminSettingDialog_Closed(object sender, EventArgs ea)
        {

        }

        /// <summary>
        /// Created on first use by handleRestart or ReloadGUI and never cleared here, so both share
        /// it and the reconnect box is shown at most once.
        /// </summary>
        private PrineriaMessageBox RebootingMsgBox;

        /// <summary>
        /// Repeats the LogOut teardown and reconnect, then shows the reconnect box and schedules
        /// browser reloads.
        /// </summary>
        private void handleRestart()
        {
            (Application.Current as App).LoggedIn = false;

            MainFrame.Navigate(new Uri("Login", UriKind.Relative));

            (Application.Current as App).CurrentSocket.CloseMsg();

            (Application.Current as App).CurrentSocket = new TDXSocketConnection(this, 4530, 4531);
            (Application.Current as App).CurrentSocket.OnMsgConnectionChange += new OnMsgConnectionChangeEventHandler(_socket_OnConnection);
            (Application.Current as App).CurrentSocket.OnResponseRecieve += new OnResponseRecieveEventHandler(OnResponseRecieve);

            if (RebootingMsgBox == null)
            {
                RebootingMsgBox = new PrineriaMessageBox(_triaxresources.Get("MsgBoxTitle_Reconnecting"), _triaxresources.Get("MsgBoxMsg_Reconnecting"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                // Disabled so the box cannot be dismissed while the device comes back.
                RebootingMsgBox.IsEnabled = false;
                RebootingMsgBox.Show();
            }

            DispatcherTimer msgRebootingTimer = new DispatcherTimer();
            // The first reload comes 60 seconds after the Reboot response, and the timer then
            // repeats every 60 seconds while the page runs.
            msgRebootingTimer.Interval = System.TimeSpan.FromSeconds(60);
            msgRebootingTimer.Tick += new System.EventHandler((sender, e) =>
            {
                ReloadGUI();
            });
            msgRebootingTimer.Start();
        }

        private void ReloadGUI()
        {
            if (RebootingMsgBox == null)
            {
                RebootingMsgBox = new PrineriaMessageBox(_triaxresources.Get("MsgBoxTitle_Reconnecting"), _triaxresources.Get("MsgBoxMsg_Reconnecting"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                RebootingMsgBox.IsEnabled = false;
                RebootingMsgBox.Show();
            }

            HtmlPage.Window.Navigate(new Uri("http://" + (Application.Current as App).CurrentSocket.tdxHost));
        }

        /// <summary>
        /// Only sends the request; the outcome is handled by the ApplyChange branch of
        /// OnResponseRecieve.
        /// </summary>
        private void ApplyChangesButton_Click(object sender, RoutedEventArgs e)
        {
            TDXRequest req = new TDXRequest();
            req.CMD = Commands.ApplyChange;

            (Application.Current as App).CurrentSocket.SendRequest(req);
        }

        /// <summary>
        /// Holds the list deserialized from the latest LoadServiceList response.
        /// </summary>
        ServiceList serviceList;

        /// <summary>
        /// Each check is a separate if on the command, and a response runs every branch whose
        /// command matches.
        /// </summary>
        private void OnResponseRecieve(object sender, TDXResponse response)
        {
            if (response.CMD == Commands.ApplyChange)
            {
                PrineriaMessageBox w;

                // The variant picks the TDH message texts, and any error code other than None
                // counts as failure.
                if (Application.Current.Resources["Variant"].ToString() == "TDH")
                {
                    if (response.Error.Code != ErrorCode.None)
                    {
                        w = new PrineriaMessageBox(_triaxresources.Get("ApplyChangeMsgBox_FailTitle"), _triaxresources.Get("ApplyChangeMsgBox_FailMsg_TDH"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    else
                    {
                        w = new PrineriaMessageBox(_triaxresources.Get("ApplyChangeMsgBox_OKTitle"), _triaxresources.Get("ApplyChangeMsgBox_OKMsg_TDH"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                else
                {
                    if (response.Error.Code != ErrorCode.None)
                    {
                        w = new PrineriaMessageBox(_triaxresources.Get("ApplyChangeMsgBox_FailTitle"), _triaxresources.Get("ApplyChangeMsgBox_FailMsg"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    else
                    {
                        w = new PrineriaMessageBox(_triaxresources.Get("ApplyChangeMsgBox_OKTitle"), _triaxresources.Get("ApplyChangeMsgBox_OKMsg"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }

                w.Show();
                // Light grey clears the pending mark that save responses set to red, whether the
                // apply succeeded or failed.
                ApplyChangesButtonText.Foreground = new SolidColorBrush(Color.FromArgb(255, 238, 236, 236));
            }

            // Any response to one of these save or remove commands marks pending changes, and the
            // error code is not checked.
            if (response.CMD == Commands.SaveBackendPAL || response.CMD == Commands.SaveBackendNonPAL ||
                response.CMD == Commands.SaveFrontendServiceList || response.CMD == Commands.SaveBackendServiceList || response.CMD == Commands.SaveLCNNumberingList ||
                response.CMD == Commands.SaveNetworkSettings || response.CMD == Commands.SaveIPServices || response.CMD == Commands.SaveSettings ||
                response.CMD == Commands.SaveCAMServiceList || response.CMD == Commands.SaveIPBePrio || response.CMD == Commands.SaveIPBePrioServices ||
                response.CMD == Commands.SaveFrontend || response.CMD == Commands.SaveIPInput || response.CMD == Commands.SaveIPInputServiceList || response.CMD == Commands.SaveIPOutput || response.CMD == Commands.RemoveSlot || response.CMD == Commands.SaveDiSEqCSettings
                || response.CMD == Commands.SaveHiddenColumns)
            {
                ApplyChangesButtonText.Foreground = new SolidColorBrush(Colors.Red);
            }

            if (response.CMD == Commands.Reboot)
            {
                // A reboot clears the pending mark before the session is torn down.
                ApplyChangesButtonText.Foreground = new SolidColorBrush(Color.FromArgb(255, 238, 236, 236));
                handleRestart();
            }

            if (response.CMD == Commands.LoadServiceList)
            {
                // Result carries the service list as XML; XmlSerializer throws
                // InvalidOperationException if it does not match ServiceList.
                StringReader stringReader = new StringReader(response.Result);
                XmlSerializer serializer = new XmlSerializer(typeof(ServiceList));
                serviceList = (ServiceList)serializer.Deserialize(stringReader);
                ServiceListWindow serviceListWindow = new ServiceListWindow(serviceList);
                serviceListWindow.Closed += new EventHandler(ServiceList_Closed);
                // MainGrid is given to the window as its RootView.
                serviceListWindow.RootView = MainGrid;
                serviceListWindow.Show();
            }
        }

        /// <summary>
        /// The window opens only when the LoadServiceList response arrives.
        /// </summary>
        private void ServiceListButton_Click(object sender, RoutedEventArgs e)
        {
            TDXRequest req = new TDXRequest();
            req.CMD = Commands.LoadServiceList;

            (Application.Current as App).CurrentSocket.SendRequest(req);
        }

        void ServiceList_Closed(object sender, EventArgs e)
        {
            ServiceListWindow win = sender as ServiceListWindow;

            // WhereToGO picks the setup page to show after the window closes; any other value
            // leaves the frame where it is.
            if (win.WhereToGO() == "Frontend")
                NavigateOrRefresh(new Uri("Frontends setup", UriKind.Relative));
            else if (win.WhereToGO() == "CAM")
                NavigateOrRefresh(new Uri("CA-Modules setup", UriKind.Relative));
            else if (win.WhereToGO() == "Backend")
                NavigateOrRefresh(new Uri("Backends setup", UriKind.Relative));
            else if (win.WhereToGO() == "IP-BE")
                NavigateOrRefresh(new Uri("IP setup", UriKind.Relative));
            else if (win.WhereToGO() == "IP-Link")
                NavigateOrRefresh(new Uri("IP outputs setup", UriKind.Relative));
        }

        /// <summary>
        /// A navigation to the page already shown is only a fragment navigation in Silverlight and
        /// does not reload it, so that page is refreshed instead.
        /// </summary>
        private void NavigateOrRefresh(Uri target)
        {
            // Sources are compared by their string form, so "Backends setup" matches only that
            // exact relative URI.
            if (MainFrame.CurrentSource != null && MainFrame.CurrentSource.ToString() == target.ToString())
                MainFrame.Refresh();
            else
                MainFrame.Navigate(target);
        }
    }
}
