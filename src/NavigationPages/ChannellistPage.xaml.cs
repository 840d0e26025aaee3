/*
 * Requests the channel list from the server when the page is shown and binds the reply to a data
 * grid. Arrival subscribes OnResponseRecieve to the app's shared socket, then sends a
 * LoadChannelList request. The handler unsubscribes itself first, so each subscription handles one
 * response. An error reply shows a message box, a channel-list reply is read as XML into the grid,
 * and any other reply asks for the list again; leaving the page removes the handler.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using TDXGui.DataModel;
using TDXGui;
using System.IO;
using System.Xml.Serialization;
using PrineriaResources = TDXGui.PrineriaResources;
using MessageBoxControl;

namespace TDXGui.NavigationPages
{
    public partial class ChannellistPage : BaseNavigationPage
    {
        PrineriaResources _triaxresources = new PrineriaResources();

        public ChannellistPage()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            TDXRequest loadChannelRequest = new TDXRequest { CMD = Commands.LoadChannelList };

            ((App)Application.Current).CurrentSocket.OnResponseRecieve += new TDXSocket.OnResponseRecieveEventHandler(OnResponseRecieve);
            ((App)Application.Current).CurrentSocket.SendRequest(loadChannelRequest);
        }

        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);

            ((App)Application.Current).CurrentSocket.OnResponseRecieve -= new TDXSocket.OnResponseRecieveEventHandler(OnResponseRecieve);
        }

        void OnResponseRecieve(object sender, TDXResponse response)
        {
            ((App)Application.Current).CurrentSocket.OnResponseRecieve -= new TDXSocket.OnResponseRecieveEventHandler(OnResponseRecieve);

            if (response.Error.Code != 0)
            {
                // The text joins the command name, two carriage returns and the server's error
                // message.
                string message = "Error in command " + response.CMD.ToString() + "\r\r" + response.Error.ErrorMessage;

                PrineriaMessageBox ErrorMessage = new PrineriaMessageBox(_triaxresources.Get("ErrorDialog_Title"), message, MessageBoxButtons.OK, MessageBoxIcon.Error);

                ErrorMessage.Show();
                return;
            }

            if (response.CMD == Commands.LoadChannelList)
            {
                // Result must hold XML that matches ChannelListModel, or Deserialize throws.
                StringReader reader = new StringReader(response.Result);
                XmlSerializer serializer = new XmlSerializer(typeof(ChannelListModel));
                ChannelListModel model = (ChannelListModel)serializer.Deserialize(reader);

                ChannelListDataGrid.ItemsSource = model.ChannelList;
                return;
            }

            // A reply to some other command re-subscribes and sends a fresh list request,
            // continuing the one-response cycle.
            TDXRequest loadChannelRequest = new TDXRequest { CMD = Commands.LoadChannelList };

            ((App)Application.Current).CurrentSocket.OnResponseRecieve += new TDXSocket.OnResponseRecieveEventHandler(OnResponseRecieve);
            ((App)Application.Current).CurrentSocket.SendRequest(loadChannelRequest);
        }

    }
}
