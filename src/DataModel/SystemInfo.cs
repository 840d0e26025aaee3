/*
 * Holds the system information reply as six boolean XML attributes: Unit1 to Unit3 and Present1 to
 * Present3.
 */
using System.Xml.Serialization;
using System.Xml;

namespace TDXGui.DataModel
{
    [XmlRoot(ElementName = "SystemInfo")]
    public class SystemInfo
    {
        #region Properties
        [XmlAttribute]
        public bool Unit1 { get; set; }
        [XmlAttribute]
        public bool Unit2 { get; set; }
        [XmlAttribute]
        public bool Unit3 { get; set; }
        [XmlAttribute]
        public bool Present1 { get; set; }
        [XmlAttribute]
        public bool Present2 { get; set; }
        [XmlAttribute]
        public bool Present3 { get; set; }
        #endregion

    }
}
