/*
 * Carries a system status reply with an ID and a message, both as child elements.
 */
using System.Xml.Serialization;

namespace TDXGui.DataModel
{
    [XmlRoot(ElementName = "SystemStatus")]
    public class SystemStatus
    {
        public string ID { get; set; }
        public string Message { get; set; }
    }
}
