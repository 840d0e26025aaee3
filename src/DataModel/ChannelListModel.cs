using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Xml.Serialization;
using TDXGui;
using System;


namespace TDXGui.DataModel
{
    public class ChannelListModel
    {
        public List<ChannelInfo> ChannelList { get; set; }

        public ChannelListModel()
        {
            ChannelList = new List<ChannelInfo>();
        }
    }   // class

    public class ChannelInfo
    {

        public string Channel { get; set; }
        public string MuxName { get; set; }
        public string TSID { get; set; }
        public ObservableCollection<Service> Servicelist { get; set; }
        public string Output { get; set; }
        public string UnitPresent { get; set; }
        [XmlIgnore]
        string _services = "";

        public ChannelInfo()
        {
            Servicelist = new ObservableCollection<Service>();

        }   // ChannelInfo.C'tor

        [XmlIgnore]
        public string ServicesFormat
        {
            get
            {
                _services = "";
                // Sorting by name
                foreach (Service Service in Servicelist.OrderBy(s => s.Name))
                {
                    if (_services.Length > 0)
                        _services += ", ";

                    _services += Service.Name;
                }

                // The cut is at 50 characters, which keeps long lists to one line.
                // ShowExpandButton compares the same cached text against 50.
                if (_services.Length > 50)
                    return _services.Substring(0, 50) + " ...";
                else
                    return _services;
            }   // get

        }   // ServicesFormat

        /// <summary>
        /// This reads the _services cache filled by ServicesFormat or ServicesList. Before either
        /// getter has run, the cache is empty and this returns Collapsed.
        /// </summary>
        [XmlIgnore]
        public Visibility ShowExpandButton
        {
            get
            {
                if (_services.Length > 50)
                    return Visibility.Visible;

                return Visibility.Collapsed;
            }   // get

        }   // ShowExpandButton

        [XmlIgnore]
        public List<string> ServicesList
        {
            get
            {
                _services = "";
                // Sorting by name
                foreach (Service Service in Servicelist.OrderBy(s => s.Name))
                {
                    if (_services.Length > 0)
                        _services += ", ";

                    _services += Service.Name;
                }

                // Split on the ", " separator, so no name keeps a leading space. An empty list
                // still gives one empty entry, so the null branch is never reached.
                var servicesArray = _services.Split(new string[] { ", " }, StringSplitOptions.None);
                if (servicesArray.Length > 0)
                    return servicesArray.ToList<string>();
                else
                    return null;

            }   // get

        }   // ServicesList

        /// <summary>
        /// This returns whatever the last ServicesFormat or ServicesList call cached, and is empty
        /// before either has run.
        /// </summary>
        [XmlIgnore]
        public string Services
        {
            get
            {
                return _services;
            }   // get

        }   // Services

        [XmlIgnore]
        public string TextColor
        {
            get
            {
                // A channel is shown in red when its output contains "NONE" or its unit is
                // reported absent. Output must not be null here, or Contains throws.
                if ((Output.Contains("NONE")) || ((UnitPresent == "False")))
                    return "Red";
                else
                    return "Black";
            }

        }   // TextColor

    }   // class

}   // TDXGui.DataModel
