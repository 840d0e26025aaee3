/*
 * Models the list of IP inputs and the details kept for each input, with Location derived from the
 * unit and link numbers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace TDXGui.DataModel
{
    public class IpInputList
    {
        public ObservableCollection<IPInput> Inputs { get; set; }

        public IpInputList()
        {
            Inputs = new ObservableCollection<IPInput>();    
        }
    }


    public class IPInput
    {
       [XmlAttributeAttribute]
       public string Dummy{get;set;}
       public string Order { get; set; }
       public string Unit { get; set; }
       public string IP { get; set; }
       public string Port { get; set; }
       public string Link { get; set; }
       public string Ipix { get; set; }
       public string ReservedIP { get; set; }

       public string Location
       {
           get
           {
               string[] deviceName = {"", "Main unit", "Sub unit 1", "Sub unit 2"};
               
               // Unit indexes the array, so Unit "2" with Link "1" gives "Sub unit 1 Link 1". Unit
               // "0" gives a leading-space " Link ..." text, and a null, non-numeric or
               // out-of-range Unit throws. The setter discards what is assigned.
               return deviceName[int.Parse(Unit)] + " Link " + Link;
           }
           set { }
       }

       public string AltEITSource { get; set; }
       public bool UseForAltEIT { get; set; }
       
       public string WhoUsesMeAsEITSource { get; set; }

       public IPInput()
       {
           // Both lists start empty, so callers can add to them without a null check.
           IpPairs = new List<IpSourcePair>();
           EITSources = new List<Frontend.Source>();
       }

       public List<Frontend.Source> EITSources
       {
           get;
           set;
       }

       public String EITInputAllreadyChosenAs { get; set; }

       public List<IpSourcePair> IpPairs { get; set; }
    }
}
