/*
 * Event payload that carries one IPAddressSettings value to its handlers.
 */
using System;
using TDXGui.DataModel;

namespace TDXGui.Administrator
{
    public class IPSettingsEventArgs : EventArgs
    {
        public IPAddressSettings settings { get; set; }
    }
}
