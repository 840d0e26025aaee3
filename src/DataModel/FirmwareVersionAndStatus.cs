/*
 * Maps a firmware list to and from XML. FirmwareList wraps the Firmware entries, and each entry
 * carries its version, active flag and version date as attributes.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Xml;

namespace TDXGui.DataModel
{
    [XmlRoot(ElementName = "FirmwareList")]
    public class FirmwareList
    {
        public List<Firmware> Firmwares { get; set; }
        
        public FirmwareList()
        {
            // Creating the list here means Firmwares is never null after construction, even when a
            // document has no entries.
            this.Firmwares = new List<Firmware>();
        }
    }
    [XmlRoot(ElementName = "Firmware")]
    public class Firmware
    {
        [XmlAttribute]
        public string Version { get; set; }
        [XmlAttribute]
        public bool Active { get; set; }

        [XmlAttribute]
        public string VersionDate { get; set; }
               
    }
}
