/*
 * Defines the service table exchanged as XML and bound to the UI. ServiceList holds capacity
 * counts, PLP strings, hidden-column text and the Service rows. In each Service, Selected and
 * UseErrorHandling are coupled: turning on error handling selects the service, and deselecting a
 * service turns error handling off. Both raise PropertyChanged. OutputSid falls back to the input
 * Sid until an explicit value is stored.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media;

namespace TDXGui.DataModel
{
    [XmlRoot(ElementName = "ServiceList")]
    public class ServiceList
    {
        public int NoServices { get; set; }
        public int AllowedServices { get; set; }
        public int UsedIPInServices { get; set; }
        public string availablePLPs { get; set; }
        public string currentPLP { get; set; }
        public bool SDTFound { get; set; }
        public string HiddenColumns { get; set; }
        public List<Service> Services { get; set; }

        public ServiceList()
        {
            // Services starts empty rather than null, so code can add rows or iterate right after
            // construction.
            this.Services = new List<Service>();
        }
    }

    [XmlRoot(ElementName = "Service")]
    public class Service : INotifyPropertyChanged
    {
        [XmlIgnore]
        private bool _selected;
        [XmlIgnore]
        private bool _errorHandling;
        [XmlIgnore]
        private string _outsid;
        [XmlIgnore]
        private UInt32 _sid;

        [XmlAttribute]
        public string InputSid { get;set; }
        
        [XmlAttribute]
        public string ServiceType { get; set; }
        [XmlAttribute]
        public string ServiceAvail { get; set; }
        [XmlAttribute]
        public UInt32 Sid { get { return _sid; } set { _sid = value; } }
        [XmlAttribute]
        public bool Selected { get { return _selected; } set { _selected = value; if (_errorHandling && !_selected) UseErrorHandling = false;  NotifyPropertyChanged("Selected"); } }
        [XmlAttribute]
        public bool Descrambling;
        [XmlIgnore]
        public SolidColorBrush DescramblingColor 
        {
            get
            {
                // Black when descrambling is set and red otherwise. A new brush is created on
                // every read.
                if (this.Descrambling)
                    return new SolidColorBrush(Colors.Black);
                else
                    return new SolidColorBrush(Colors.Red); 
            }
        }
        /// <summary>
        /// Name has no attribute marker, so it is written as a child element, like the string
        /// properties below.
        /// </summary>
        public string Name { get;set;}
        [XmlAttribute]
        public string OutputSid { 
            get { 
                // With Sid 1234 and no value stored, this returns "1234". After OutputSid is set
                // to "5", it returns "5", and setting null restores the fallback. Because the
                // getter never returns null, serialization always writes this attribute.
                if (_outsid == null) 
                    return _sid.ToString(); 
                else 
                    return _outsid; 
            } 
            set { 
                _outsid = value; 
            } 
        }

        public event PropertyChangedEventHandler PropertyChanged;
        internal void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public string Source { get; set; }
        public string Input { get; set; }
        public string Lcn { get; set; }
        public string HdLcn { get; set; }
        public string Bitrate { get; set; }
        public string Cam { get; set; }
        public string DstPal { get; set; }
        public string OutPal { get; set; }
        public string DstQam { get; set; }
        public string OutQam { get; set; }
        public string OutSidQam { get; set; }
        public string DstCofdm { get; set; }
        public string OutCofdm { get; set; }
        public string OutSidCofdm { get; set; }
        public string DstIP { get; set;}
        public string OutIP { get; set;}
        public string OutSidIP { get; set; }
        public string IpixIn { get; set; }
        public string IpixOut { get; set; }
        public string NonAVDesc { get; set; }
        public string CamAudioLang { get; set; }
        public bool UseErrorHandling { 
            get 
            { 
                return _errorHandling; 
            } 
            set 
            { //we must be sure that a service that is not selected has no option
                // The field is assigned before Selected is set. When Selected=true then runs,
                // _selected becomes true, so its clearing branch does not fire. The notifications
                // arrive as "Selected" first, then "UseErrorHandling".
                _errorHandling = value; 
                if (_errorHandling && !_selected) 
                    this.Selected = true; 
            
                NotifyPropertyChanged("UseErrorHandling"); 
            } 
        }
    }
}
