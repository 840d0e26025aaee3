/*
 * Holds a list of Status entries, which the constructor creates empty.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TDXGui.DataModel
{
    public class IPStatus
    {
        public IPStatus()
        {
            StatusList = new List<Status>();
        }

        public List<Status> StatusList { get; set; }
    }   // class

}   // TDXGui.DataModel
