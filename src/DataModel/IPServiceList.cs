/*
 * IPServiceList bundles the services offered for IP output with the output service IDs already
 * taken, and each OutSIDEntry is written as XML attributes. The three counts are separate values
 * and are not derived from the collections.
 */
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using System.ComponentModel.DataAnnotations;
using TDXGui;

namespace TDXGui.DataModel
{
    public class IPServiceList
    {
        public ObservableCollection<Service> Servicelist { get; set; }
        /// <summary>
        /// Observable collections let bound views follow additions and removals.
        /// </summary>
        public ObservableCollection<OutSIDEntry> UsedOutSIDs { get; set; }

        public int NoServices { get; set; }
        public int AllowedServices { get; set; }
        public int UsedIPOutServices { get; set; }

        public IPServiceList()
        {
            Servicelist = new ObservableCollection<Service>();
            UsedOutSIDs = new ObservableCollection<OutSIDEntry>();
        }   // IPServiceList.C'tor

    }   // class

    public class OutSIDEntry
    {
        [XmlAttribute]
        public string OutSid { get; set; }
        [XmlAttribute]
        public string TsId { get; set; }
        [XmlAttribute]
        public string Location { get; set; }

    }   // class

}   // TDXGui.DataModel
