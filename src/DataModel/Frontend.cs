/*
 * Holds the settings of one input frontend, identified by Slot and Unit, which are written as XML
 * attributes. Most values, including flags such as isTransparent and UseDefaultLNB, are kept as
 * strings. EITSources lists the alternative EIT sources as tag and content pairs, and the
 * constructor creates it empty.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TDXGui.DataModel
{
    public class Frontend
    {

        public Frontend()
        {
            EITSources = new List<Frontend.Source>();
        }

        [XmlAttribute]
        public string Slot { get; set; }
        [XmlAttribute]
        public string Unit { get; set; }
        public string Type { get; set; }
        public string Bandwidth { get; set; }
        public string Polarity { get; set; }
        public string LNB { get; set; }
        public string Symbolrate { get; set; }
        public string Modulation { get; set; }
        public string System { get; set; }
        public string Channel { get; set; }
        public string ChannelFreq { get; set; }
        public string isTransparent { get; set; }
        public string Bitrate { get; set; }

        /// <summary>
        /// A single EIT source; both of its fields are written as attributes of its XML element.
        /// </summary>
        public class Source
        {
            [XmlAttribute]
            public string Tag { get; set; }
            [XmlAttribute]
            public string Content { get; set; }
        }

        public string Encoding { get; set; }
        public string ServiceName { get; set; }
        public string UseDefaultLNB { get; set; }


        public string SatBand { get; set; }
        public string LNBType { get; set; }
        public string LOFLow { get; set; }
        public string LOFHigh { get; set; }
        public string LOFSwitch { get; set; }
        public string IPAdress { get; set; }
        public string IPPort { get; set; }
        public string AudioEncoding { get; set; }
        public string VideoRendering { get; set; }
        public string AltEITSource { get; set; }
        public string WhoUsesMeAsEITSource { get; set; }
        public bool AltEITSourceLicense { get; set; }
        public string PLP { get; set; }
        public string availablePLPs { get; set; }
        public string TsTimingRecovery { get; set; }
        public bool VideoCombFilter { get; set; }

        public bool UseViasatEPG { get; set; }
        
        public List<Source> EITSources { get; set; }

        /// <summary>
        /// Returns the text "Visibility.Collapsed" or "Visibility.Visible", not a Visibility value.
        /// Only a UseDefaultLNB of exactly "true" collapses, so "True" or null show the advanced
        /// settings. The setter discards what it is given.
        /// </summary>
        [XmlIgnore]
        public string AdvancedLNBSettingsVisibility
        {
            get
            {
                if (UseDefaultLNB == "true")
                    return "Visibility.Collapsed";
                else
                    return "Visibility.Visible";
            }
            set
            {
            }
        }   // AdvancedLNBSettingsVisibility

    }   // class
}
