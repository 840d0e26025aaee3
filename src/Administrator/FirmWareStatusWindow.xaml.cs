using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Xml.Serialization;
using TDXGui.DataModel;

namespace TDXGui.Administrator
{
    /// <summary>
    /// Runs the update of the firmware that was just set active: the user picks the update type
    /// and starts it, the status is polled and listed, and the window ends with a restart of the
    /// unit or with Back.
    /// </summary>
    public partial class FirmWareStatusWindow : ChildWindow
    {
        private const int STATUSINTERVAL = 1000;

        private PrineriaResources _triaxresources = new PrineriaResources();
        private DispatcherTimer StatusTimer;

        /// <summary>
        /// Set once the Reboot request succeeded; read by the opener after close.
        /// </summary>
        private bool _restart = false;
        public bool Restart
        {
            get { return _restart; }
        }

        public FirmWareStatusWindow()
        {
            InitializeComponent();
            this.Title = _triaxresources.Get("FirmwareUpdateStatus_Title");

            StatusTimer = new DispatcherTimer();
            StatusTimer.Interval = TimeSpan.FromMilliseconds(STATUSINTERVAL);
            StatusTimer.Tick += new EventHandler(StatusTimer_Tick);

            ((App)App.Current).CurrentSocket.OnResponseRecieve += new TDXSocket.OnResponseRecieveEventHandler(OnResponseRecieve);
            this.Closed += (s, e) =>
                {
                    StopUpdate();
                    ((App)App.Current).CurrentSocket.OnResponseRecieve -= new TDXSocket.OnResponseRecieveEventHandler(OnResponseRecieve);
                };
        }

        private void StartUpdateButton_Click(object sender, RoutedEventArgs e)
        {
            StartUpdateButton.IsEnabled = false;
            UpdateTypeComboBox.IsEnabled = false;

            TDXRequest request = new TDXRequest();
            request.CMD = Commands.FirmwareUpdateType;
            request.Params.Add(new Param { Identify = "UpdateType", Value = ((ComboBoxItem)UpdateTypeComboBox.SelectedItem).Tag.ToString() });
            ((App)App.Current).CurrentSocket.SendRequest(request);
        }

        private void StatusTimer_Tick(object sender, EventArgs e)
        {
            TDXRequest request = new TDXRequest();
            request.CMD = Commands.FirmwareUpdateStatus;
            ((App)App.Current).CurrentSocket.SendRequest(request, false);
        }

        private void OnResponseRecieve(object sender, TDXResponse response)
        {
            if (response.CMD != Commands.FirmwareUpdateType && response.CMD != Commands.FirmwareUpdateStatus && response.CMD != Commands.Reboot)
            {
                return;
            }

            // An error ends the update; Restart stays open so the unit can still be restarted.
            if (response.Error.Code != ErrorCode.None)
            {
                StopUpdate();
                ErrorsTextBlock.Text += response.Error.ErrorMessage + "\n";
                RestartButton.IsEnabled = true;
                return;
            }

            if (response.CMD == Commands.FirmwareUpdateType)
            {
                // The system status polls pause while the update runs.
                ((App)App.Current).CurrentSocket.IsUpdateting = true;
                RestartButton.IsEnabled = true;
                StatusTimer.Start();
            }
            else if (response.CMD == Commands.FirmwareUpdateStatus)
            {
                XmlSerializer serializer = new XmlSerializer(typeof(UpdateStatus));
                UpdateStatus status = (UpdateStatus)serializer.Deserialize(new StringReader(response.Result));
                StatusListBox.ItemsSource = status.UpdateStatusList;
            }
            else
            {
                _restart = true;
                this.Close();
            }
        }

        private void StopUpdate()
        {
            StatusTimer.Stop();
            ((App)App.Current).CurrentSocket.IsUpdateting = false;
        }

        private void RestartButton_Click(object sender, RoutedEventArgs e)
        {
            StopUpdate();

            TDXRequest request = new TDXRequest();
            request.CMD = Commands.Reboot;
            request.Params.Add(new Param { Identify = "Failsafe", Value = "false" });
            ((App)App.Current).CurrentSocket.SendRequest(request);
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
