/*
 * Describes IP outputs: IPOutput is one output with its address, port, link and services, and
 * IPOutputList gathers them in an observable collection for binding.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace TDXGui.DataModel
{
    /// <summary>
    /// IP output. View model
    /// </summary>
    public class IPOutput
    {
        public IPOutput()
        {
            IpPairs = new List<IpSourcePair>();
        }

        public List<IpSourcePair> IpPairs { get; set; }

        [XmlAttribute]
        public string Dummy { get; set; }
        public string Unit { get; set; }
        public string Order { get; set; }
        public string Type { get; set; }
        public string IP { get; set; }
        public string MAC { get; set; }
        public string Port { get; set; }
        public string RTP { get; set; }
        public string Link { get; set; }
        public string Services { get; set; }
        public string Ipix { get; set; }

        /// <summary>
        /// Builds the place name from Unit and Link: Unit "2" and Link "1" give "Sub unit 1 Link
        /// 1", and Unit "0" gives no device name. A Unit outside 0 to 3, or one that is not a
        /// number, throws. The setter discards its value.
        /// </summary>
        public string Location
        {
            get
            {
                string[] deviceName = { "", "Main unit", "Sub unit 1", "Sub unit 2" };
                return deviceName[int.Parse(Unit)] + " Link " + Link;
            }
            set
            {

            }
        }
        public string ReservedIP { get; set; }
    }   // class

    public class IPOutputList
    {
        public ObservableCollection<IPOutput> IPOutputs { get; set; }
        public IPOutputList()
        {
            IPOutputs = new ObservableCollection<IPOutput>();
        }
    }   // class

}   // TDXGui.DataModel
