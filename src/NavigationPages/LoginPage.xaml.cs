using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Navigation;
using System.Xml.Serialization;
using MessageBoxControl;
using TDXGui.DataModel;

namespace TDXGui.NavigationPages
{
    /// <summary>
    /// Connects to the TDX, sends the password and, on a good reply, opens the System page.
    /// </summary>
    public partial class LoginPage : BaseNavigationPage
    {
        private PrineriaResources _triaxresources = new PrineriaResources();
        private bool connected = false;
        private bool loginRequested = false;

        public LoginPage()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            ((App)Application.Current).CurrentSocket.OnMsgConnectionChange += new TDXSocket.OnMsgConnectionChangeEventHandler(OnMsgConnectionChange);
            ((App)Application.Current).CurrentSocket.OnResponseRecieve += new TDXSocket.OnResponseRecieveEventHandler(OnResponseRecieve);
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            ((App)Application.Current).CurrentSocket.OnMsgConnectionChange -= new TDXSocket.OnMsgConnectionChangeEventHandler(OnMsgConnectionChange);
            ((App)Application.Current).CurrentSocket.OnResponseRecieve -= new TDXSocket.OnResponseRecieveEventHandler(OnResponseRecieve);
        }

        /// <summary>
        /// The log-in is sent once the connection is open; Connect does nothing while it is open
        /// or being opened.
        /// </summary>
        private void LoginButton_Click(object sender, RoutedEventArgs e)
        {
            if (connected)
            {
                SendLogin();
            }
            else
            {
                loginRequested = true;
                ((App)Application.Current).CurrentSocket.Connect();
            }
        }

        private void OnMsgConnectionChange(object sender, bool connected)
        {
            this.connected = connected;
            if (connected && loginRequested)
            {
                SendLogin();
            }
        }

        private void SendLogin()
        {
            loginRequested = false;

            TDXRequest request = new TDXRequest();
            request.CMD = Commands.Login;
            request.Params.Add(new Param() { Identify = "Password", Value = PasswordBox.Password });
            ((App)Application.Current).CurrentSocket.SendRequest(request);
        }

        private void OnResponseRecieve(object sender, TDXResponse response)
        {
            if (response.CMD != Commands.Login)
            {
                return;
            }

            if (response.Error.Code == ErrorCode.InvalidLogin)
            {
                string title = _triaxresources.Get(Application.Current.Resources["Variant"].ToString() == "TDH" ? "InvalidLoginDialog_Title_TDH" : "InvalidLoginDialog_Title");
                List<string> buttons = new List<string>() { _triaxresources.Get("InvalidLoginDialog_OK") };
                PrineriaMessageBox msgBox = new PrineriaMessageBox(title, _triaxresources.Get("InvalidLoginDialog_LoginFailed"), MessageBoxButtons.OK, buttons, MessageBoxIcon.Error);
                msgBox.Show();
                return;
            }
            if (response.Error.Code != ErrorCode.None)
            {
                PrineriaMessageBox msgBox = new PrineriaMessageBox(_triaxresources.Get("ErrorDialog_Title"), response.Error.ErrorMessage, MessageBoxButtons.OK, MessageBoxIcon.Error);
                msgBox.Show();
                return;
            }

            XmlSerializer serializer = new XmlSerializer(typeof(LoginInfo));
            LoginInfo loginInfo = (LoginInfo)serializer.Deserialize(new StringReader(response.Result));

            if (loginInfo.GUILanguage != null)
            {
                ((App)Application.Current).SetUILanguage(loginInfo.GUILanguage);
            }
            ((App)Application.Current).CurrentFirmwareVersion = loginInfo.FirmwareVersion;
            ((App)Application.Current).IsNetworkSwitched = loginInfo.NetworkSwitched;
            ((App)Application.Current).LoggedIn = true;

            if (KeepLoggedInCheckBox.IsChecked == true)
            {
                ((App)Application.Current).StopLogOutTimer();
            }
            else
            {
                ((App)Application.Current).StartLogOutTimer();
            }

            NavigationService.Navigate(new Uri("System", UriKind.Relative));
        }
    }
}
