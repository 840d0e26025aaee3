/*
 * Data holders for unit-wide administration settings. AdminSettings keeps network, time, SNMP and
 * identity values, mostly as plain strings, alongside lists of License and IpSourcePair entries
 * and IPAddressSettings. The constructor creates the lists empty, so callers can add to them at
 * once. LicenseFeatures and FlashType give names to numeric codes carried in these settings.
 */
using System.Collections.Generic;

namespace TDXGui.DataModel
{
    public class AdminSettings
    {
        public List<License> LicenseList { get; set; }
        public List<IpSourcePair> IpPairs { get; set; }
        public List<IPAddressSettings> IPAddresses { get; set; }

        public AdminSettings()
        {
            LicenseList = new List<License>();
            IpPairs = new List<IpSourcePair>();
            IPAddresses = new List<IPAddressSettings>();
        }

        public string IPAdress { get; set; }
        public string Subnetmask { get; set; }
        public string DefaultGateway { get; set; }
        public string DNSServer1 { get; set; }
        public string DNSServer2 { get; set; }
        public string ReservedSubnetIP { get; set; }
        public string Timezone { get; set; }
        public string FrontendSlot { get; set; }
        public string Country { get; set; }
        public string Serial { get; set; }
        public string ValidationId { get; set; }
        public string SNMPIP { get; set; }
        public string SNMPPort { get; set; }
        public string SNMPPortTrap { get; set; }
        public string SNMPCommunityString { get; set; }
        public string SNTPString { get; set; }
        public int FlashInitialized { get; set; }
    }   // AdminSettings

    public class License
    {
        /// <summary>
        /// ID and Quantity are kept as strings, so ID has to be parsed to an int before it can be
        /// matched to a LicenseFeatures value.
        /// </summary>
        public string ID { get; set; }
        public string Quantity { get; set; }

        public string Description { get; set; }
    }   // class

    public class IpSourcePair
    {
        public string IP { get; set; }
        public string Source { get; set; }
    }   // class

    /// <summary>
    /// The feature a License ID stands for.
    /// </summary>
    public enum LicenseFeatures
    {
        /// <summary>
        /// Numbering starts at 1, so no member has the value 0 and default(LicenseFeatures) names
        /// no feature.
        /// </summary>
        IpOutput = 1,
        IpInput = 2,
        AlternateEitSource = 3,
        SNMP = 4,
        AC3 = 5,
        Epg_Advanced = 6
    }

    /// <summary>
    /// The flash that AdminSettings.FlashInitialized reports uninitialised; 0 means both are
    /// initialised.
    /// </summary>
    public enum FlashType
    {
        DataFlash = 1,
        FlashGuiSettings = 2,
        /// <summary>
        /// Both equals DataFlash | FlashGuiSettings (1 | 2 = 3), so a bitwise test for either flag
        /// also matches Both.
        /// </summary>
        Both = 3
    }

}   // TDXGui.DataModel
