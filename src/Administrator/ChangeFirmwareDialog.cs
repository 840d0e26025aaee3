/*
 * Manages device firmware from a dialog: it uploads a chosen .ck file in chunks, lists installed
 * packages, deletes one, and makes one active. Every request goes through the app's shared socket,
 * and replies arrive asynchronously in OnResponseRecieve. That handler is subscribed just before
 * each request and unsubscribes itself in the branch for that reply. An upload runs UploadStart,
 * then a stream connection, then alternating chunk sends and UploadData requests, then UploadEnd
 * and a fresh LoadFirmwareList. The open file stream, byte counters and busy indicators are shared
 * across these callbacks, and UploadFirmware is what resets them.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using TDXGui.TDXControls;
using System.IO;
using TDXGui.DataModel;
using System.Xml.Serialization;
using MessageBoxControl;
using System.ComponentModel;


namespace TDXGui.Administrator
{
    public partial class ChangeFirmwareDialog : ChildWindow
    {
        /// <summary>
        /// Kept while a delete is in flight so the DeleteFirmwarePackage reply can close it, then
        /// set back to null.
        /// </summary>
        private MessageBoxControl.PrineriaMessageBox deletingMsgBox;

        /// <summary>
        /// Looks up user-facing strings by key for titles, progress text and message boxes.
        /// </summary>
        PrineriaResources _triaxresources = new PrineriaResources();


        /// <summary>
        /// Set only when a Reboot reply succeeds or the firmware status window closes asking for a
        /// restart, and the dialog closes right after, so Restart reads true once it has closed for
        /// that reason.
        /// </summary>
        private bool _restart = false;
        public bool Restart
        {
            get
            {
                return _restart;
            }
        }

        public ChangeFirmwareDialog()
        {
            InitializeComponent();

            this.Title = _triaxresources.Get("ChangeFirmwareDialogTitle");
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a ChildWindow closes it.
            this.DialogResult = false;
        }

        private void UploadFirmwareButton_Click(object sender, RoutedEventArgs e)
        {
            // Allows a single .ck file, and only a confirmed choice starts the upload.
            var dialog = new OpenFileDialog();
            dialog.Multiselect = false;
            dialog.Filter = "ck Files|*.ck";
            dialog.FilterIndex = 1;

            var result = dialog.ShowDialog();

            if (result == true)
            {
                UploadFirmware(dialog.File);
            }
        }

        /// <summary>
        /// Opened by UploadFirmware and left open across the asynchronous chunk callbacks until
        /// StopStreamSocket closes it.
        /// </summary>
        FileStream fileStream;
        /// <summary>
        /// filesize and bytesSent drive chunk sizing, progress and the decision to request another
        /// chunk.
        /// </summary>
        private long filesize;
        private long bytesSent;
        /// <summary>
        /// Upper bound on one stream write; the last chunk is whatever remains.
        /// </summary>
        private static long CHUNK_SIZE = 65536; // 64 kb
        /// <summary>
        /// Bound as the busy indicator's content, so changing its properties updates the progress
        /// display.
        /// </summary>
        private BusyIndicatorData _busyIndicatorData;

        /// <summary>
        /// Starts an upload: shows the busy indicator at once, opens the file, subscribes for the
        /// reply and sends UploadStart with the size and name. File data only flows once that
        /// UploadStart reply succeeds.
        /// </summary>
        private void UploadFirmware(FileInfo fileInfo)
        {
            UploadBusyIndicator.DisplayAfter = TimeSpan.FromMilliseconds(0);
            UploadBusyIndicator.IsBusy = true;
            
            fileStream = fileInfo.OpenRead();
            filesize = fileInfo.Length;

            //reqeust stream info
            (App.Current as App).CurrentSocket.OnResponseRecieve += OnResponseRecieve;

            // Reset here because the counter is shared with any earlier upload in the same dialog.
            bytesSent = 0;


            _busyIndicatorData = new BusyIndicatorData();
            _busyIndicatorData.ProgressValue = 0;
            // For a 150000-byte file the text starts as "0 KB/146 KB", since 150000 / 1024
            // truncates to 146.
            _busyIndicatorData.ProgressText = _triaxresources.Get("ChangeFirmwareDialog_UploadingFirmware") + " 0 KB/" + (filesize / 1024).ToString() + " KB";

            UploadBusyIndicator.BusyContent = _busyIndicatorData;


            var request = new TDXRequest();
            request.CMD = Commands.UploadStart;
            request.Params.Add(new Param { Identify = "FileSize", Value = filesize.ToString() });
            request.Params.Add(new Param { Identify = "FileName", Value = fileInfo.Name });
            (App.Current as App).CurrentSocket.SendRequest(request);
        }

        /// <summary>
        /// Dispatches replies by command. Each request subscribes this handler just before sending,
        /// and each handled branch unsubscribes it first, so one subscription stays matched to one
        /// outstanding request. Branches that send a follow-up request subscribe again before
        /// sending it.
        /// </summary>
        private void OnResponseRecieve(object sender, TDXResponse response)
        {
            // An UploadData reply that arrives after the upload was stopped or cancelled is not
            // acted on.
            if (response.CMD == Commands.UploadData && UploadBusyIndicator.IsBusy)
            {
                (App.Current as App).CurrentSocket.OnResponseRecieve -= OnResponseRecieve;
                // The device accepted the previous chunk, so the next one goes out; an error ends
                // the upload.
                if (response.Error.Code == ErrorCode.None)   
                {
                    SendFileToTDX();
                }
                else
                {
                    StopStreamSocket();
                }
            }
            else if (response.CMD == Commands.UploadEnd)
            {
                (App.Current as App).CurrentSocket.OnResponseRecieve -= OnResponseRecieve;

                // Clears the indicator that StopStreamSocket turned on while waiting for this
                // reply.
                SetActiveBusy.IsBusy = false;

                (App.Current as App).CurrentSocket.OnResponseRecieve += OnResponseRecieve;
                // Reloads the list so the uploaded package appears.
                var request = new TDXRequest();
                request.CMD = Commands.LoadFirmwareList;
                (App.Current as App).CurrentSocket.SendRequest(request);

                UploadBusyIndicator.IsBusy = false;            
            }
            else if (response.CMD == Commands.DeleteFirmwarePackage)
            {
                (App.Current as App).CurrentSocket.OnResponseRecieve -= OnResponseRecieve;

                SetActiveBusy.IsBusy = false;

                // The in-progress box is closed before the outcome box is shown; it is null when
                // no delete was started from this dialog.
                if (deletingMsgBox != null) 
                { 
                    deletingMsgBox.Close();
                    deletingMsgBox = null;
                }
                
                var text = _triaxresources.Get("DeletedDialog_Text");
                // Success shows the localized confirmation, failure shows the device's error
                // message.
                var resultMessageBox = response.Error.Code == ErrorCode.None
                    ? new PrineriaMessageBox(_triaxresources.Get("DeletedDialog_Title"),text, MessageBoxButtons.OK, MessageBoxIcon.Information)
                    : new PrineriaMessageBox(_triaxresources.Get("ChangeFirmwareDialog_ErrorMessageBox"), response.Error.ErrorMessage, MessageBoxButtons.OK, MessageBoxIcon.Error);
                resultMessageBox.Show();

                (App.Current as App).CurrentSocket.OnResponseRecieve += OnResponseRecieve;
                // Reloads the list so the deleted package disappears.
                var request = new TDXRequest();
                request.CMD = Commands.LoadFirmwareList;
                (App.Current as App).CurrentSocket.SendRequest(request);

                UploadBusyIndicator.IsBusy = false; 
            }

            else if (response.CMD == Commands.LoadFirmwareList)
            {
                (App.Current as App).CurrentSocket.OnResponseRecieve -= OnResponseRecieve;
                // The reply's Result is XML for a FirmwareList, and its Firmwares collection
                // becomes the DataContext the grid binds to.
                var stringReader = new System.IO.StringReader(response.Result);
                var serializer = new XmlSerializer(typeof(FirmwareList));
                var firmwareList = (FirmwareList)serializer.Deserialize(stringReader);
                this.DataContext = firmwareList.Firmwares;
            }

            else if (response.CMD == Commands.UploadStart)
            {
                (App.Current as App).CurrentSocket.OnResponseRecieve -= OnResponseRecieve;

                // Only an accepted UploadStart opens the stream connection; its connect event then
                // sends the first chunk.
                if (response.Error.Code == ErrorCode.None)
                {
                    (App.Current as App).CurrentSocket.OnStreamConnectionChange += OnStreamConnectionChange;
                    (App.Current as App).CurrentSocket.StreamConnect();
                }
            }

            else if (response.CMD == Commands.SetActiveFirmware)
            {
                (App.Current as App).CurrentSocket.OnResponseRecieve -= OnResponseRecieve;

                // On success a status window takes over, and if it closes wanting a restart this
                // dialog closes too, through _firmwarestatus_Closed.
                if (response.Error.Code != ErrorCode.None)
                {
                    var errorMessageBox = new PrineriaMessageBox(_triaxresources.Get("ChangeFirmwareDialog_ErrorMessageBox"), response.Error.ErrorMessage, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    errorMessageBox.Show();
                }
                else
                {
                    FirmWareStatusWindow _firmwarestatus = new FirmWareStatusWindow();
                    _firmwarestatus.Closed += new EventHandler(_firmwarestatus_Closed);
                    _firmwarestatus.Show();
                }
            }

            else if (response.CMD == Commands.Reboot)
            {
                (App.Current as App).CurrentSocket.OnResponseRecieve -= OnResponseRecieve;

                // A successful reboot reply sets the restart flag and closes the dialog.
                if (response.Error.Code != ErrorCode.None)
                {
                    var errorMessageBox = new PrineriaMessageBox(_triaxresources.Get("ChangeFirmwareDialog_ErrorRebootBox"),
                                                              response.Error.ErrorMessage, MessageBoxButtons.OK,
                                                              MessageBoxIcon.Error);
                    errorMessageBox.Show();
                }
                else
                {
                    _restart = true;
                    this.Close();
                }
            }
        }

        /// <summary>
        /// Passes a restart request from the status window up through Restart and closes this
        /// dialog.
        /// </summary>
        private void _firmwarestatus_Closed(object sender, EventArgs e)
        {
            FirmWareStatusWindow _firmwarestatus = (FirmWareStatusWindow)sender;

            if (_firmwarestatus.Restart)
            {
                _restart = true;
                this.Close();
            }
        }

  

        /// <summary>
        /// Asks the device for permission to send the next chunk; its UploadData reply makes
        /// OnResponseRecieve call SendFileToTDX again. The handler is subscribed before sending so
        /// the reply is not missed.
        /// </summary>
        private void sendUploadDataRequest()
        {
            (App.Current as App).CurrentSocket.OnResponseRecieve += OnResponseRecieve;
            TDXRequest request = new TDXRequest();
            request.CMD = Commands.UploadData;
            (App.Current as App).CurrentSocket.SendRequest(request);

        }


        /// <summary>
        /// Raised by the stream connection opened in the UploadStart branch: a connect sends the
        /// first chunk, a drop ends the upload.
        /// </summary>
        private void OnStreamConnectionChange(object sender, bool connected)
        {
            if (connected)
                SendFileToTDX();
            else
                StopStreamSocket();
        }

        /// <summary>
        /// Sends one chunk per call, then either requests the next or ends the upload. Chunks
        /// therefore go out one at a time, each after the device's UploadData reply.
        /// </summary>
        private void SendFileToTDX()
        {
            try
            {

                // Example: for a 150000-byte file with 131072 bytes sent, 18928 bytes remain,
                // which is below 65536, so the final chunk is 18928 bytes.
                long size = CHUNK_SIZE > filesize - bytesSent ? filesize - bytesSent : CHUNK_SIZE;
                byte[] buffer = new byte[size];
                var bytesRead = fileStream.Read(buffer, 0, buffer.Length);

                // A read of zero bytes ends the upload. An empty file takes this path on the first
                // call, so the percentage below never divides by zero.
                if (bytesRead > 0)
                {
                    bytesSent += bytesRead;

                    _busyIndicatorData.ProgressText = _triaxresources.Get("ChangeFirmwareDialog_UploadingFirmware") + " " + (bytesSent / 1024).ToString() + " KB/" + (filesize / 1024).ToString() + " KB";
                    // Integer percent: 131072 * 100 / 150000 gives 87, shown alongside "128 KB/146
                    // KB".
                    _busyIndicatorData.ProgressValue = ((bytesSent * 100) / filesize);

                    (App.Current as App).CurrentSocket.SendStreamData(buffer);
                    //wait for new sendUploadDataRequest
                    if (bytesSent < filesize)
                        sendUploadDataRequest();
                    else
                    {
                        // end
                        StopStreamSocket();
                    }

                }
                else 
                    StopStreamSocket();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                // A failed read or send ends the upload and tells the user.
                StopStreamSocket();
                new PrineriaMessageBox(_triaxresources.Get("ChangeFirmwareDialog_ErrorMessageBox"), e.Message, MessageBoxButtons.OK, MessageBoxIcon.Error).Show();
            }
        }

        /// <summary>
        /// A version containing "Corrupt" can be deleted but not made active, and an empty
        /// selection disables both buttons.
        /// </summary>
        private void FirmWareDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {            
            if (e.AddedItems.Count > 0)
            {
                if (((Firmware)e.AddedItems[0]).Version.Contains("Corrupt"))
                {
                    SetActiveButton.IsEnabled = false;
                    DeleteButton.IsEnabled = true;
                }
                else
                {
                    SetActiveButton.IsEnabled = true;
                    DeleteButton.IsEnabled = true;
                }
            }
            else
            {
                SetActiveButton.IsEnabled = false;
                DeleteButton.IsEnabled = false;
            }
        }

        /// <summary>
        /// Asks for confirmation, and only Yes stops the upload, through the same path a finished
        /// upload takes.
        /// </summary>
        private void CancelUploadButton_Click(object sender, RoutedEventArgs e)
        {
            var cbuttonlist = new List<string>();
            cbuttonlist.Add(_triaxresources.Get("Neutral_Yes"));
            cbuttonlist.Add(_triaxresources.Get("Neutral_No"));

            var messagebox = new PrineriaMessageBox(_triaxresources.Get("ChangeFirmwareDialog_TitleMsgBox"), _triaxresources.Get("ChangeFirmwareDialog_LinieMsgBox"), MessageBoxButtons.YesNo, cbuttonlist, MessageBoxIcon.Question);
            messagebox.OnMessageBoxClosed += new PrineriaMessageBox.MessageBoxClosedDelegate(messagebox_OnMessageBoxClosed);
            messagebox.Show();
         }

        void messagebox_OnMessageBoxClosed(MessageBoxResult result)
        {
            if (result == MessageBoxResult.Yes)
            {
                StopStreamSocket();
            } 
        }


        /// <summary>
        /// Ends an upload after completion, a zero-byte read, a failed read or send, a refused
        /// chunk, a dropped stream or a user cancel. The IsBusy check makes repeated calls do
        /// nothing, since the first call clears it. The connection event is removed before
        /// CloseStream, so a disconnect that CloseStream raises does not reach this dialog.
        /// UploadEnd is then sent, and SetActiveBusy stays on until its reply arrives.
        /// </summary>
        private void StopStreamSocket()
        {
            if (UploadBusyIndicator.IsBusy)
            {
                (App.Current as App).CurrentSocket.OnStreamConnectionChange -= OnStreamConnectionChange;
                (App.Current as App).CurrentSocket.CloseStream();
                fileStream.Close();
                // Removed first, so a pending UploadData request does not leave it subscribed twice.
                (App.Current as App).CurrentSocket.OnResponseRecieve -= OnResponseRecieve;
                (App.Current as App).CurrentSocket.OnResponseRecieve += OnResponseRecieve;
                TDXRequest request = new TDXRequest();
                request.CMD = Commands.UploadEnd;
                (App.Current as App).CurrentSocket.SendRequest(request);

                UploadBusyIndicator.IsBusy = false;
                SetActiveBusy.IsBusy = true;
            }
        }

        /// <summary>
        /// Sends SetActiveFirmware for the version in the selected row.
        /// </summary>
        private void SetActiveButton_Click(object sender, RoutedEventArgs e)
        {
            (App.Current as App).CurrentSocket.OnResponseRecieve += OnResponseRecieve;
            TDXRequest request = new TDXRequest();
            request.CMD = Commands.SetActiveFirmware;
            request.Params.Add(new Param { Identify = "Version", Value = ((Firmware)FirmWareDataGrid.SelectedItem).Version });
            (App.Current as App).CurrentSocket.SendRequest(request);
        }

        /// <summary>
        /// Confirms before deleting; the request itself is sent from
        /// deletemessagebox_OnMessageBoxClosed.
        /// </summary>
        private void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            var deletetext = _triaxresources.Get("DeleteDialog_Text");

            var dbuttonlist = new List<string>();
            dbuttonlist.Add(_triaxresources.Get("Neutral_Yes"));
            dbuttonlist.Add(_triaxresources.Get("Neutral_No"));

            var confirmDeleteMsgBox = new PrineriaMessageBox(_triaxresources.Get("DeleteDialog_Title"), deletetext, MessageBoxButtons.YesNo, dbuttonlist, MessageBoxIcon.Warning);
            confirmDeleteMsgBox.OnMessageBoxClosed += new PrineriaMessageBox.MessageBoxClosedDelegate(deletemessagebox_OnMessageBoxClosed);
            confirmDeleteMsgBox.Show();
        }

        /// <summary>
        /// On Yes, shows a disabled in-progress box that stays open until the DeleteFirmwarePackage
        /// reply closes it, then sends the delete for the selected version.
        /// </summary>
        void deletemessagebox_OnMessageBoxClosed(MessageBoxResult result)
        {
            if (result == MessageBoxResult.Yes)
            {
                var deletingtext = _triaxresources.Get("DeletingDialog_Text");
                deletingMsgBox = new PrineriaMessageBox(_triaxresources.Get("DeletingDialog_Title"), deletingtext, MessageBoxButtons.OK, MessageBoxIcon.Information);
                
                deletingMsgBox.IsEnabled = false;
                deletingMsgBox.Show();

                (App.Current as App).CurrentSocket.OnResponseRecieve += OnResponseRecieve;
                TDXRequest request = new TDXRequest();
                request.CMD = Commands.DeleteFirmwarePackage;
                request.Params.Add(new Param { Identify = "Version", Value = ((Firmware)FirmWareDataGrid.SelectedItem).Version });
                (App.Current as App).CurrentSocket.SendRequest(request);
            } 
        }
        
        
        /// <summary>
        /// Holds progress state bound as busy content, and each setter raises PropertyChanged so
        /// the indicator's text and bar refresh during the upload. ProgressValue holds a percentage
        /// from 0 to 100.
        /// </summary>
        public class BusyIndicatorData : INotifyPropertyChanged
        {
            private string _text;

            public string ProgressText
            { 
                get 
                { 
                    return _text; 
                }
                set
                {
                    _text=value;
                    NotifyPropertyChanged("ProgressText");
                }
            }

            private long _value;

            public long ProgressValue
            {
                get
                {
                    return _value;
                }
                set
                {
                    _value = value;
                    NotifyPropertyChanged("ProgressValue");
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;

            private void NotifyPropertyChanged(string propertyName)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }
        }
    }

  
   
}
