/*
 * Declares a delegate type whose handlers receive a sender and an IPSettingsEventArgs; nothing
 * else is defined here.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using TDXGui.TDXSocket;
using TDXGui.DataModel;
using System.Xml.Serialization;
using TDXGui.Resources;

namespace TDXGui.Administrator
{
    public delegate void OnOkButtonClick(object sender, IPSettingsEventArgs e);    
}
