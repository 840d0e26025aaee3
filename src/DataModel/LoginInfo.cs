/*
 * Maps the login reply to XML attributes: the GUI language, the firmware version string and a
 * network-switched flag.
 */
using System.Xml.Serialization;
using System.Xml;

namespace TDXGui.DataModel
{
    [XmlRoot(ElementName = "LoginInfo")]
    public class LoginInfo
    {
        [XmlAttribute]
        public string GUILanguage { get; set; }
        [XmlAttribute]
        public string FirmwareVersion { get; set; }
        [XmlAttribute]
        public bool NetworkSwitched { get; set; }
    }
}
