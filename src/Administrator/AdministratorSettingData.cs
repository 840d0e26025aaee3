/*
 * Holds the values edited in an administrator settings dialog as one bindable object: password
 * change, language, country, network addressing, SNTP, SNMP and version strings. Only the
 * LanguageIndex, CountryIndex and ConfirmPassword setters raise their own change flags; every
 * other Is...Changed flag, isRebootRequired and IllegalValue are left for calling code to set.
 * Only LanguageIndex and the three password properties raise PropertyChanged. ConfirmPassword is
 * checked against the current NewPassword, so NewPassword has to be assigned first, and a mismatch
 * throws.
 */
namespace TDXGui.Administrator
{
    using System.Windows;
    using System.ComponentModel;
    using System;
    using System.Collections.ObjectModel;
    using System.Collections.Generic;
    using TDXGui.DataModel;

    public class AdministratorSettingData : INotifyPropertyChanged
    {
        private string _oldPassword;
        private string _newPassword;
        private string _confirmPassword;
        private string _languageIndex;
        private string _countryIndex;
        private string _serial;
        private string _sysID;

        private string _ipadress;
        private string _subnetadress;
        private string _defaultgateway;
        private string _dnsserver1;
        private string _dnsserver2;

        private bool _sntpEnabled;
        private string _sntpserver1;
        private string _sntpserver2;
        private string _reservedSubnet;

        /// <summary>
        /// Resource lookup used here only to get the localized text for the password mismatch
        /// exception.
        /// </summary>
        PrineriaResources _triaxresources = new PrineriaResources();


        /// <summary>
        /// Both version strings read "(none)" until the caller assigns a value.
        /// </summary>
        private string firmwareversion = "(none)";
        private string tdxguiversion = "(none)";

        public ObservableCollection<FrontEndSlot> FrontEndsOnMainUnit
        {
            get;
            set;
        }

        public List<IpSourcePair> UsedIpPairs { get; set; }

        /// <summary>
        /// Set only by the ConfirmPassword setter: true after a matching confirmation, false after
        /// a mismatch.
        /// </summary>
        public bool IsPasswordChanged { get; set; }

        public bool IsLanguageChanged { get; set; }

        public bool IsCountryChanged { get; set; }

        public bool IsTimeZoneChanged { get; set; }

        /// <summary>
        /// None of the network flags are set by the address setters below, so whoever edits the
        /// addresses must set them.
        /// </summary>
        public bool IsIPAdressChanged { get; set; }
        public bool IsIPAdress1Changed { get; set; }
        public bool IsIPAdress2Changed { get; set; }
        public bool IsIPReservedSubnetChanged { get; set; }

        public bool IllegalValue { get; set; }

        /// <summary>
        /// Never set or read in this class; callers decide when a reboot or SNMP/SNTP change
        /// applies.
        /// </summary>
        public bool isRebootRequired { get; set; }
        public bool isSNMPChanged { get; set; }

        public bool isSNTPChanged { get; set; }

        public string LanguageIndex
        {
            get
            {
                return _languageIndex;
            }

            set
            {
                // The flag is raised on every assignment, including one that stores the same value
                // again.
                _languageIndex = value;
                IsLanguageChanged = true;
                this.NotifyPropertyChanged("LanguageIndex");
            }
        }

        public string CountryIndex
        {
            get
            {
                return _countryIndex;
            }

            set
            {
                // Sets the change flag but raises no PropertyChanged, so bound views are not told
                // when code changes this value.
                _countryIndex = value;
                IsCountryChanged = true;
            }
        }

        public string Serial
        {
            get
            {
                return _serial;
            }

            set
            {
                _serial = value;
            }
        }

        public string SysID
        {
            get
            {
                return _sysID;
            }

            set
            {
                _sysID = value;
            }
        }

        public string IPAdress
        {
            get
            {
                return _ipadress;
            }
            set
            {
                // Stored unchecked; IsIPAdressChanged is not touched here.
                _ipadress = value;
                
            }

        }

        public string Subnetmask
        {
            get
            {
                return _subnetadress;
            }
            set
            {
               _subnetadress= value;
               
            }

        }

        public string DefaultGateway
        {
            get
            {
                return _defaultgateway;
            }
            set
            {
                _defaultgateway = value;
            }

        }

        public string DNSServer1
        {
            get
            {
                return _dnsserver1;
            }
            set
            {
                _dnsserver1 = value;
            }

        }
        public string DNSServer2
        {
            get
            {
                return _dnsserver2;
            }
            set
            {
                _dnsserver2 = value;
            }

        }

        /// <summary>
        /// None of the SNTP setters touch isSNTPChanged.
        /// </summary>
        public bool SNTPEnabled
        {
            get
            {
                return _sntpEnabled;
            }
            set
            {
                _sntpEnabled = value;

            }

        }
        public string SNTPServer1
        {
            get
            {
                return _sntpserver1;
            }
            set
            {
                _sntpserver1 = value;

            }

        }

        public string SNTPServer2
        {
            get
            {
                return _sntpserver2;
            }
            set
            {
                _sntpserver2 = value;
            }

        }

        public string ReservedSubnetIPStart
        {
            get
            {
                return _reservedSubnet;
            }
            set
            {
                _reservedSubnet = value;
            }
        }

        
        /// <summary>
        /// Assigning TimeZone does not set IsTimeZoneChanged.
        /// </summary>
        public string TimeZone
        {
            get;
            set;
        }

        public string FrontendSlot
        {
            get;
            set;
        }

        public string SNMPIP
        {
            get;
            set;
        }

        public string SNMPPort
        {
            get;
            set;
        }

        public string SNMPPortTrap
        {
            get;
            set;
        }

        public string SNMPCommunityString
        {
            get;
            set;
        }

        public int FlashInitialized
        {
            get;
            set;
        }

        public string OldPassword
        {
            get
            {
                return _oldPassword;
            }

            set
            {
                _oldPassword = value;
                this.NotifyPropertyChanged("OldPassword");
            }
        }

        public string NewPassword
        {
            get
            {
                return _newPassword;
            }

            // Assigning NewPassword neither re-checks ConfirmPassword nor resets
            // IsPasswordChanged; the comparison runs only when ConfirmPassword is assigned.
            set
            {
                _newPassword = value;
                this.NotifyPropertyChanged("NewPassword");
          
            }
        }

        public string ConfirmPassword
        {
            get
            {
                return _confirmPassword;
            }

            set
            {

                // String inequality compares by value, so two nulls count as matching. Example:
                // NewPassword "abc" with "abd" here throws, while "abc" passes.
                if (value != NewPassword)
                {
                    // Cleared before throwing so an earlier successful confirmation no longer
                    // counts; _confirmPassword keeps its previous value because the throw skips
                    // the store.
                    IsPasswordChanged = false;
                    throw new ArgumentException(_triaxresources.Get("AdministratorSettingDialog_PasswordMismatch"));
                }  
                
                // Reached only when the value matches NewPassword, so a stored confirmation always
                // equalled NewPassword at the time it was set.
                IsPasswordChanged = true;
                _confirmPassword = value;
                this.NotifyPropertyChanged("ConfirmPassword");
          
            }
        }

        public string FirmwareVersion
        {
            get
            {
                return firmwareversion;
            }
            set
            {
                firmwareversion = value;
                  
            }

        }
      
        public string TDXGUIVersion
        {
            get
            {
                return tdxguiversion;
            }
            set
            {
                tdxguiversion = value;

            }

        }
        
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with this object as sender, and only when at least one handler is
        /// attached.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
  		
    }

}
