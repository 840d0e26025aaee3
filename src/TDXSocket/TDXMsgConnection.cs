/*
 * Declares delegate signatures for events: one delivers a received TDXResponse, one a received
 * byte count, and two report whether a connection is up as a bool.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Messaging;
using System.Xml.Serialization;
using TDXGui.DataModel;
using System.Net.Sockets;



namespace TDXGui.TDXSocket
{
    public delegate void OnResponseRecieveEventHandler(object sender, TDXResponse response);
    public delegate void OnStreamRecieveEventHandler(object sender, int bytes);

    public delegate void OnMsgConnectionChangeEventHandler(object sender, bool connected);
    public delegate void OnStreamConnectionChangeEventHandler(object sender, bool connected);
}
