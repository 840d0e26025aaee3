/*
 * Maps a unit status table to XML. Each UnitStatusInfo row holds a group name and two column
 * strings as attributes, and UnitStatusList collects the rows.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Xml;

namespace TDXGui.DataModel
{
    [XmlRoot(ElementName = "UnitStatusInfo")]
    public class UnitStatusInfo
    {
        [XmlAttribute]
        public string Group { get; set; }
        [XmlAttribute]
        public string Col1 { get; set; }
        [XmlAttribute]
        public string Col2 { get; set; }
    }

    [XmlRoot(ElementName = "UnitStatusList")]
    public class UnitStatusList
    {
        public List<UnitStatusInfo> StatusList { get; set; }

        public UnitStatusList()
        {
            // Creating the list here keeps StatusList non-null after construction, so empty
            // replies can be iterated safely.
            this.StatusList = new List<UnitStatusInfo>();
        }
    }
}
