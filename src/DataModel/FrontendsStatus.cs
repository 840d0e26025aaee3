/*
 * Carries a frontend status reply as XML: two string fields plus a list of label/value Status
 * pairs, each written with attributes.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Xml;

namespace TDXGui.DataModel
{
    [XmlRoot(ElementName = "FrontendStatus")]
    public class FrontendStatus
    {
        public string PLPTuned { get; set; }
        public string EITDetected { get; set; }
        public List<Status> StatusList { get; set; }

        public FrontendStatus()
        {
            // Creating the list here keeps StatusList non-null after construction, so callers can
            // iterate it without a check.
            this.StatusList = new List<Status>();
        }
    }

    [XmlRoot(ElementName = "Status")]
    public class Status
    {
        [XmlAttribute]
        public string Label { get; set; }
        [XmlAttribute]
        public string Value { get; set; }
    }
}
