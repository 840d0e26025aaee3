/*
 * Pairs a channel with the place it is used. Channel is written as an XML attribute, while the
 * combined text, such as "21 (Main unit)", is computed and not serialized.
 */
using System.Xml.Serialization;

namespace TDXGui.DataModel
{
    public class ChannelUsageModel
    {
        [XmlAttribute]
        public string Channel { get; set; }
        public string UsageLocation { get; set; }

        [XmlIgnore]
        public string ChannelAndUsageLocation
        {
            get
            {
                return Channel + " (" + UsageLocation + ")";
            }   // get
        }   // ChannelAndUsageLocation
    }
} // TDXGui.DataModel
