using System.Collections.Generic;
using System.Xml.Serialization;

namespace TDXGui.DataModel
{
    /// <summary>
    /// The IP streams of one priority (output) of an IP back-end, as the LoadIPServices reply
    /// gives them and SaveIPBePrioServices sends them back.
    /// </summary>
    public class IpOutputPrio
    {
        public IpOutputPrio()
        {
            Streams = new List<IPStream>();
            IpPairs = new List<IpSourcePair>();
        }

        public string IPPacketRatio { get; set; }
        public List<IPStream> Streams { get; set; }
        public string ReservedIP { get; set; }
        public List<IpSourcePair> IpPairs { get; set; }
    }   // class

    /// <summary>
    /// One stream; ServiceID, OutputSID and ServiceName are comma lists in the same order.
    /// </summary>
    public class IPStream
    {
        public string Ipix { get; set; }
        public string IP { get; set; }
        public string Port { get; set; }
        public bool RTP { get; set; }
        public string ServiceID { get; set; }
        public string OutputSID { get; set; }
        public string ServiceName { get; set; }

        /// <summary>
        /// Set for a stream made on the page and not yet saved.
        /// </summary>
        [XmlIgnore]
        public bool Addedlocally { get; set; }
        [XmlIgnore]
        public BackendServiceList myServiceList { get; set; }
    }   // class

}   // TDXGui.DataModel
