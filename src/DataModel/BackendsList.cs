/*
 * Data classes that XmlSerializer reads and writes, describing backend output slots, CA modules,
 * backend PAL and non-PAL settings, service lists and status lists. Properties marked XmlIgnore
 * are not stored; they compute display values such as brushes and formatted strings from the
 * stored strings each time they are read. BackEndSlot compares the configured type with the
 * installed hardware to choose its colour and its text. In CAModule, ServicesFormat and
 * ServicesList both rebuild the shared _services field, and Services returns whatever the last of
 * those two getters left there.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using System.Windows.Media;
using System.Xml.Serialization;
using System.ComponentModel;

namespace TDXGui.DataModel
{
    public class BackendsList
    {
        public ObservableCollection<BackEndSlot> Slots { get; set; }
        
        public BackendsList()
        {
            Slots = new ObservableCollection<BackEndSlot>();
        }


        /// <summary>
        /// A new collection is built on every read, so adding to it or removing from it leaves
        /// Slots unchanged. A slot is dropped only when both TypeConfig and HWInstall are "NONE";
        /// for example, TypeConfig "NONE" with HWInstall "PAL" is kept.
        /// </summary>
        [XmlIgnore]
        public ObservableCollection<DataModel.BackEndSlot> SlotsRemovedEmpty
        {
            get
            {                
                ObservableCollection<DataModel.BackEndSlot> returnList = new ObservableCollection<DataModel.BackEndSlot>();
                foreach (var item in Slots)
                {
                    if (item.TypeConfig != "NONE" || item.HWInstall != "NONE")
                    {
                        returnList.Add(item);
                    }
                }
                return returnList;
            }
        }
    }
    public class BackEndSlot
    {
        /// <summary>
        /// Each slot creates its own resource lookup, which HWInstallFormat uses for the localized
        /// wrong-slot and mismatch suffixes.
        /// </summary>
        PrineriaResources _triaxresources = new PrineriaResources();
        /// <summary>
        /// Stored as an XML attribute of the slot element rather than as a child element.
        /// </summary>
        [XmlAttribute]
        public bool enabled { get; set; }
        public string Unit { get; set; }
        public string Slot { get; set; }
        public string Output { get; set; }
        public string TypeConfig { get; set; }
        public string HWInstall { get; set; }
        public string Channel { get; set; }
        public string Status { get; set; }

        [XmlIgnore]
        public SolidColorBrush StateColor
        {
            get
            {
                // The checks run in order. "PAL" against "PAL HD->SD" in either direction counts
                // as compatible and gives black. Any other difference gives red. A matching
                // "IPOUT-MODULE" is red outside slots "3" and "6", so Slot "4" gives red and Slot
                // "3" gives black. Every other case is black, and every read returns a new brush.
                if ((TypeConfig == "PAL" && HWInstall == "PAL HD->SD") ||
                    (TypeConfig == "PAL HD->SD" && HWInstall == "PAL"))
                {
                    return new SolidColorBrush(Colors.Black);
                }
                else if (TypeConfig != HWInstall)
                {
                    return new SolidColorBrush(Colors.Red);
                }
                else if (HWInstall == "IPOUT-MODULE")
                {
                    if ((Slot != "3") && (Slot != "6"))
                    {
                        return new SolidColorBrush(Colors.Red);
                    }
                }
                return new SolidColorBrush(Colors.Black);
            }
        }
        [XmlIgnore]
        public string HWInstallFormat
        {
            get
            {
                // Mirrors StateColor as text, but the IPOUT-MODULE slot check runs before the
                // mismatch check. HWInstall "IPOUT-MODULE" in Slot "5" therefore gets only the
                // wrong-slot suffix, even when TypeConfig differs. A plain mismatch yields
                // HWInstall, the mismatch text and then TypeConfig, separated by spaces.
                if ((TypeConfig == "PAL" && HWInstall == "PAL HD->SD") ||
                    (TypeConfig == "PAL HD->SD" && HWInstall == "PAL"))
                {
                    
                    return HWInstall;
                }
                else if (HWInstall == "IPOUT-MODULE")
                {
                    if ((Slot != "3") && (Slot != "6"))
                    {
                        return HWInstall +" "+ _triaxresources.Get("BackendsSetup_Wrong_slot"); ;
                    }
                }
                if (TypeConfig != HWInstall)
                    return HWInstall + " " + _triaxresources.Get("BackendsSetup_TypeMisMatch") + " " + TypeConfig;
                else 
                    return HWInstall;
            }
        }
        [XmlIgnore]
        public bool isSetupEnabled
        {
            get
            {
                
                // Setup is disabled only for the exact value "2xCAMONLY"; any other value,
                // including null, enables it.
                if (HWInstall == "2xCAMONLY")
                {
                    return false;
                }
                return true;

            }
        }
    }
    public class CAModulesList
    {
        public ObservableCollection<CAModule> CAModules { get; set; }

        public CAModulesList()
        {
            CAModules = new ObservableCollection<CAModule>();
        }
    }
    /// <summary>
    /// The auto-properties do not raise PropertyChanged themselves; a change notification happens
    /// only when NotifyPropertyChanged is called with a property name.
    /// </summary>
    public class CAModule : INotifyPropertyChanged
    {
        public string Unit { get; set; }
        public string Slot { get; set; }
        public string CardInstalled { get; set; }
        public string PIDs { get; set; }
        public ObservableCollection<Service> Servicelist { get; set; }

        public string Status { get; set; }

        /// <summary>
        /// A buffer for the comma-joined service names, rewritten by ServicesFormat and
        /// ServicesList and read back by Services.
        /// </summary>
        [XmlIgnoreAttribute]
        private string _services = "";


        public CAModule()
        {
            Servicelist = new ObservableCollection<Service>();
        }

        [XmlIgnoreAttribute]
        public bool CardIsActiv
        {
            get
            {
                // Only the exact text "No card" counts as inactive, so StateColor turns red for
                // that value alone.
                if (CardInstalled == "No card")
                    return false;
                else
                    return true;
            }
        }

        [XmlIgnoreAttribute]
        public SolidColorBrush StateColor
        {
            get
            {
                if (!CardIsActiv)
                    return new SolidColorBrush(Colors.Red);
                else
                    return new SolidColorBrush(Colors.Black);
            }
        }

        [XmlIgnoreAttribute]
        public string CardInstalledFormat
        {
            get
            {
                // The length test comes first and reads CardInstalled.Length, so a null
                // CardInstalled throws here. A 70-character name becomes its first 65 characters
                // plus " ...", 69 characters in all.
                if (CardInstalled.Length> 65)
                {
                    return CardInstalled.Substring(0,65) + " ...";                
                }
                else if(!CardIsActiv)
                {
                    return "Configured, but no card present";
                }
                return CardInstalled;
            }
        }
        [XmlIgnoreAttribute]
        public string ServicesFormat
        {
            get
            {
                // The buffer is reset so that repeated reads do not append to text left by an
                // earlier read.
                _services = "";
                // Names are sorted before joining, so the output order does not depend on the
                // order of insertion into Servicelist.
                List<Service> orderedservicelist = Servicelist.OrderBy(s => s.Name).ToList();
                foreach (var service in orderedservicelist)
                {
                    if (_services.Length != 0)
                        _services += ", ";
                    _services += service.Name;
                }
                // Truncation counts characters, not names, so the cut can fall inside a name. A
                // 60-character joined string returns its first 50 characters plus " ...". The
                // untruncated text stays in _services.
                if(_services.Length > 50)
                {
                    return _services.Substring(0, 50) + " ...";
                }
                return _services;
            }
        }
        [XmlIgnoreAttribute]
        public List<string> ServicesList
        {
            get
            {
                // Rebuilds the same sorted, comma-joined string as ServicesFormat and then splits
                // it back apart. The result is the sorted names, but a name that itself contains
                // ", " ends up as two entries.
                _services = "";
                List<Service> orderedservicelist = Servicelist.OrderBy(s => s.Name).ToList();
                foreach (var service in orderedservicelist)
                {
                    if (_services.Length != 0)
                        _services += ", ";
                    _services += service.Name;
                }

                // The split is on the ", " separator, so no name keeps a leading space. Split
                // always returns at least one element, so an empty service list gives a list
                // holding one empty string.
                string[] words = _services.Split(new string[] { ", " }, StringSplitOptions.None);
                if (words.Length > 0)
                {
                    return words.ToList();
                }
                return null;
            }
        }

        [XmlIgnoreAttribute]
        public string Services
        {
            get
            {
                // Returns the full, untruncated text from the last read of ServicesFormat or
                // ServicesList, and an empty string if neither has been read on this instance.
                return _services;
            }
        }


        #region Property Handlers
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The null check skips raising the event when nothing has subscribed.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName) 
        {
            if (PropertyChanged != null)
            {
               PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }

    public class BackendStatus
    {

        public List<Status> StatusList { get; set; }
        public string UsedBitRate { get; set; }
     
        public BackendStatus()
        {
            StatusList = new List<Status>();
        }
    }


    /// <summary>
    /// Slot, Unit and Output identify the output and are written as XML attributes; every other
    /// setting is a child element and is held as a string rather than parsed.
    /// </summary>
    public class BackendPAL
    {
        [XmlAttribute]
        public string Slot { get; set; }
        [XmlAttribute]
        public string Unit { get; set; }
        [XmlAttribute]
        public string Output { get; set; }

        public string Disabled { get; set; }
        public string System { get; set; }
        public string ColourSystem { get; set; }
        public string PreAudio { get; set; }
        public string AltAudio { get; set; }
        public string AudioSystem { get; set; }
        public string Channel { get; set; }
        public string ChannelFreq { get; set; }
        public string DualAudio { get; set; }
        public string AudioLevel { get; set; }
        public string PreSubTitle { get; set; }
        public string AltSubTitle { get; set; }
        public string SubTitleType { get; set; }
        public string SubtitleOffset { get; set; }
        public string AspectRatio { get; set; }
        public string DisTeleText { get; set; }
        public string RFLevelCorrection { get; set; }
        public string Bandwidth { get; set; }
        public string AltDecoderSettings { get; set; }
        public string AudioSubCarrierAtt { get; set; }
        public string DisablePCR { get; set; }
        
        public ObservableCollection<DataModel.ChannelUsageModel> ChannelUsageList { get; set; }

        /// <summary>
        /// The collection is created here so that a newly built or deserialized object never
        /// exposes a null list.
        /// </summary>
        public BackendPAL()
        {
            ChannelUsageList = new ObservableCollection<ChannelUsageModel>();
        }

    }

    /// <summary>
    /// The non-PAL counterpart of BackendPAL, with the same attribute-based addressing. ManualTSID
    /// is the only field held as a bool.
    /// </summary>
    public class BackendNonPAL
    {
        [XmlAttribute]
        public string Slot { get; set; }
        [XmlAttribute]
        public string Unit { get; set; }
        [XmlAttribute]
        public string Output { get; set; }

        public string Disabled { get; set; }
        public SelectObject Select { get; set; }
        public string TransmissionMode { get; set; }
        public string System { get; set; }
        public string Mode { get; set; }
        public string Channel { get; set; }
        public string ChannelFreq { get; set; }
        public string FEC { get; set; }
        public string Bandwidth { get; set; }
        public string MuxLimit { get; set; }
        public string Guardinterval { get; set; }
        public string RFLevelCorrection { get; set; }
        public bool ManualTSID { get; set; }
        public string TransportstreamID { get; set; }
        public string Symbolrate { get; set; }
        public string SDT_Version { get; set; }
        

        public ObservableCollection<DataModel.ChannelUsageModel> ChannelUsageList { get; set; }

        public BackendNonPAL()
        {
            // Select and ChannelUsageList are created up front, so code that fills in a new
            // instance can write into them without null checks.
            Select = new SelectObject();
            ChannelUsageList = new ObservableCollection<ChannelUsageModel>();
        }
    }

    /// <summary>
    /// Names an input by type, unit and slot, all stored as attributes on the Select element.
    /// </summary>
    public class SelectObject
    {
        [XmlAttribute]
        public string InputType { get; set; }
        [XmlAttribute]
        public string Unit { get; set; }
        [XmlAttribute]
        public string Slot { get; set; }
    }

    /// <summary>
    /// Service data for one mux, together with the OutSIDs already used and counters for allowed
    /// services and IPOut services.
    /// </summary>
    public class BackendServiceList
    {
        public string Muxname { get; set; }
        public int Index { get; set; }   
        public ObservableCollection<Service> Servicelist { get; set; }
        public ObservableCollection<OutSIDEntry> UsedOutSIDs { get; set; }
        public int AllowedServices { get; set; }
        public int UsedIPOutServices { get; set; }
        /// <summary>
        /// Both collections start empty, so a new instance never exposes a null list.
        /// </summary>
        public BackendServiceList()
        {
            Servicelist = new ObservableCollection<Service>();
            UsedOutSIDs = new ObservableCollection<OutSIDEntry>();
        }
    }


    /// <summary>
    /// Service settings for a CAM; CardSpeed, UseForScramble and UseCBR are kept as strings.
    /// </summary>
    public class CamServiceList
    {
        public int NoServices { get; set; }
        public string CardSpeed { get; set; }
        public string UseForScramble { get; set; }
        public string UseCBR { get; set; }
        public ObservableCollection<Service> Servicelist { get; set; }
        public CamServiceList()
        {
            Servicelist = new ObservableCollection<Service>();
        }
    }

    /// <summary>
    /// Holds status entries for a CAM; the list starts empty rather than null.
    /// </summary>
    public class CAMStatus
    {
        public List<Status> StatusList { get; set; }

        public CAMStatus()
        {
            StatusList = new List<Status>();
        }
    }

}
