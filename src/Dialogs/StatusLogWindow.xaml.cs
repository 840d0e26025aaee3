/*
 * Shows the status log of one CAM, front end or back-end output. Each constructor subscribes to
 * the shared socket's responses and sends a LoadStatusLog request whose parameters identify the
 * hardware. The response handler deserializes the XML into a StatusLog and lists its events
 * newest-first. OnClosed removes the subscription.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Xml.Serialization;
using System.IO;
using System.Linq;

using TDXGui.DataModel;

namespace TDXGui.Dialogs
{
    public partial class StatusLogWindow : ChildWindow
    {
        public StatusLogWindow(CAModule camodule)
        {
            InitializeComponent();
            ((App)App.Current).CurrentSocket.OnResponseRecieve +=new TDXSocket.OnResponseRecieveEventHandler(CurrentSocket_OnResponseRecieve);

            TDXRequest req = new TDXRequest();
            req.CMD = Commands.LoadStatusLog;
            req.Params.Add(new Param() { Identify = "Unit", Value = camodule.Unit });
            // The CAM slot is split at '-': "4-2" gives Backend "4" and Cam "2", and a slot
            // without a hyphen sends the same value for both.
            req.Params.Add(new Param() { Identify = "Backend", Value = camodule.Slot.Split('-').First() });
            req.Params.Add(new Param() { Identify = "Cam", Value = camodule.Slot.Split('-').Last() });
            ((App)App.Current).CurrentSocket.SendRequest(req);
        }

        public StatusLogWindow(FrontEndSlot frontend)
        {
            InitializeComponent();
            ((App)App.Current).CurrentSocket.OnResponseRecieve += new TDXSocket.OnResponseRecieveEventHandler(CurrentSocket_OnResponseRecieve);

            TDXRequest req = new TDXRequest();
            req.CMD = Commands.LoadStatusLog;
            req.Params.Add(new Param() { Identify = "Unit", Value = frontend.Unit });
            req.Params.Add(new Param() { Identify = "Frontend", Value = frontend.Slot });
            ((App)App.Current).CurrentSocket.SendRequest(req);
        }


        public StatusLogWindow(BackEndSlot mux)
        {
            InitializeComponent();
            ((App)App.Current).CurrentSocket.OnResponseRecieve += new TDXSocket.OnResponseRecieveEventHandler(CurrentSocket_OnResponseRecieve);

            TDXRequest req = new TDXRequest();
            req.CMD = Commands.LoadStatusLog;
            req.Params.Add(new Param() { Identify = "Unit", Value = mux.Unit });
            req.Params.Add(new Param() { Identify = "Backend", Value = mux.Slot });
            req.Params.Add(new Param() { Identify = "Output", Value = mux.Output });
            ((App)App.Current).CurrentSocket.SendRequest(req);

        }









        /// <summary>
        /// The socket event is shared, so this handler sees every response. It acts only on
        /// non-empty LoadStatusLog results and otherwise leaves the list unchanged.
        /// </summary>
        void CurrentSocket_OnResponseRecieve(object sender, TDXResponse response)
        {
            if (response.CMD == Commands.LoadStatusLog && response.Result != "")
            {

                StringReader sr = new StringReader(response.Result);
                XmlSerializer deSerializer = new XmlSerializer(typeof(StatusLog));
                StatusLog statuslog = (StatusLog)deSerializer.Deserialize(sr);
                // Reversing in place puts the last event in the XML at the top of the list.
                statuslog.EventList.Reverse();
                // The list is cleared first, so a repeated response replaces the events instead of
                // appending to them.
                cameventsListBox.Items.Clear();
                foreach (StatusEvent camevent in statuslog.EventList)
                {
                    cameventsListBox.Items.Add(camevent);
                }

            }
        }

        /// <summary>
        /// Unsubscribing through a new delegate works because delegates compare equal by target and
        /// method; without it, the closed window would keep reacting to socket responses.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            ((App)App.Current).CurrentSocket.OnResponseRecieve -= new TDXSocket.OnResponseRecieveEventHandler(CurrentSocket_OnResponseRecieve);
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
           
            this.DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
