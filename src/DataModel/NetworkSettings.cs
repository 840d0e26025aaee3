/*
 * Network-wide settings for the DVB-T, DVB-C and IP outputs: network identities, EIT and NIT
 * options and the barker output chosen for each system, mostly kept as strings. The barker output
 * is stored as three parts (unit, backend and output) and exposed joined for display.
 */
using System.Collections.Generic;

namespace TDXGui.DataModel
{
    public class NetworkSettings
    {
        public NetworkSettings()
        {
            IpPairs = new List<IpSourcePair>();
        }

        public string DvbT_ID { get; set; }
        public string DvbT_Name { get; set; }
        public string DvbT_OrigID { get; set; }
        public string DvbT_ManualOrigID { get; set; }
        public string DvbT_RegionalOrigID { get; set; }
        public string DvbC_ID { get; set; }
        public string DvbC_Name { get; set; }
        public string DvbC_OrigID { get; set; }
        public string DvbC_ManualOrigID { get; set; }
        public string DvbC_DefaultOrigID { get; set; }
        public string EIT { get; set; }

        public string DVBTBarkerUnit { get; set; }
        public string DVBTBarkerBackend { get; set; }
        public string DVBTBarkerOutput { get; set; }
        public string DVBCBarkerUnit { get; set; }
        public string DVBCBarkerBackend { get; set; }
        public string DVBCBarkerOutput { get; set; }
        public bool ManualTSID { get; set; }
        public string NIT_Version { get; set; }
        public bool CAT_enable { get; set; }

        public string EITBarkerIP { get; set; }
        public string EITBarkerPort { get; set; }
        public string ReservedIpRangeStart { get; set; }

        public bool UseNordigNITForDVBT { get; set; }
        public bool UseNordigNITForDVBC { get; set; }
        public string DVBTEitType { get; set; }
        public string DVBCEitType { get; set; }
        public string IPEITOutputSource { get; set; }
        public string IPEitType { get; set; }

        /// <summary>
        /// Joins the three parts with dots, so unit "1", backend "2" and output "3" give "1.2.3". A
        /// null part becomes empty, so nothing set gives "..". The setter discards its value, so
        /// the parts must be set one by one.
        /// </summary>
        public string DVBTBarkerCombined
        {
            get
            {
                return DVBTBarkerUnit + "." + DVBTBarkerBackend + "." + DVBTBarkerOutput;
            }
            set
            {
            }

        }   // DVBTBarkerCombined

        public string DVBCBarkerCombined
        {
            get
            {
                return DVBCBarkerUnit + "." + DVBCBarkerBackend + "." + DVBCBarkerOutput;
            }
            set
            {
            }

        }   // DVBCBarkerCombined

        /// <summary>
        /// Not created by the constructor, so it stays null until assigned, unlike IpPairs.
        /// </summary>
        public List<OutputPairs> DVBOutputs { get; set; }

        public List<IpSourcePair> IpPairs { get; set; }

        /// <summary>
        /// One selectable output entry with its type, display text and tag, all kept as strings.
        /// </summary>
        public class OutputPairs
        {
            public string Type { get; set; }
            public string Text { get; set; }
            public string Tag { get; set; }
        }   // class

        public bool TDH_EIT_License_Enabled { get; set; }
    }   // class

}   // TDXGui.DataModel
