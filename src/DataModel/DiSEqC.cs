/*
 * Holds one DiSEqC setting for XML serialization. Slot and Unit are written as attributes of the
 * DiSEqC element, and the other four string properties are written as child elements.
 */
using System.Xml.Serialization;
using System.Xml;

namespace TDXGui.DataModel
{
    [XmlRoot(ElementName = "DiSEqC")]
    public class DiSEqC
    {
        [XmlAttribute]
        public string Slot { get; set; }
        [XmlAttribute]
        public string Unit { get; set; }
        public string DiSEqCVersion { get; set; }
        public string SatAPos { get; set; }
        public string SatBPos { get; set; }
        public string UseExtDiSEqC { get; set; }
        
    }
}
