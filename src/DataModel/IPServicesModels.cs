/*
 * IpServiceGroup holds a group's type, MultiIP and port settings together with its IPService
 * entries. IPService describes one service, and IP2 is its only checked field.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace TDXGui.DataModel
{
    public class IpServiceGroup
    {
        public string Type { get; set; }
        public string MultiIP { get; set; }
        public string Port { get; set; }
        public string ActiveIPServices { get; set; }
        public string IPServicesOnOtherLink { get; set; }

        public ObservableCollection<IPService> Services { get; set; }

        public IpServiceGroup()
        {
            Services = new ObservableCollection<IPService>();
        }
    }   // class

    public class IPService
    {
        [XmlAttribute]
        public string Dummy { get; set; }
        public string Order { get; set; }
        public string IP { get; set; }
        public string MAC { get; set; }
        public string Port { get; set; }
        public string Link { get; set; }
        public string ServiceName { get; set; }
        public string ServiceID { get; set; }
        public string GroupNo { get; set; }
        public string IP1 { get; set; }

        private PrineriaResources _triaxresources = new PrineriaResources();

        [XmlIgnore]
        private string _ip2;

        public string IP2
        {
            get
            {
                return _ip2;
            }

            // The value is checked before it is stored, so a rejected value leaves the old one in
            // place. "abc" or null fail the number test. "0" or "256" fail the range test, where 1
            // is the lowest accepted value. "10" is stored as given. Error texts come from the
            // resource keys, formatted with the field name.
            set
            {
                int ip;
                if (!int.TryParse(value, out ip))
                    throw new ValidationException(string.Format(_triaxresources.Get("Validation_NotValidNumber"), "IP"));

                if (ip < 1 || ip > 255)
                    throw new ValidationException(string.Format(_triaxresources.Get("Validation_NotValidRange"), "IP", 0, 255));

                _ip2 = value;
            }   // set
        }   // IP2

    }   // class

}   // TDXGui.DataModel
