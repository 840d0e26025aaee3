/*
 * Models the frontend slot table for WPF binding and XML exchange. FrontendsList holds the slots
 * in an observable collection. SlotsRemovedEmpty builds a filtered copy of that collection each
 * time it is read. Each FrontEndSlot keeps its data as plain strings. Its view-only properties
 * compare TypeConfig with HWInstall to pick a text colour and the display text. Only isSelected
 * raises PropertyChanged, so changes to other fields reach bindings only when the binding is read
 * again.
 */
using System.Xml.Serialization;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Media;



namespace TDXGui.DataModel
{
    [XmlRoot(ElementName = "FrontendsList")]
    public class FrontendsList
    {
        public ObservableCollection<FrontEndSlot> Slots { get; set; }

        public FrontendsList()
        {
            this.Slots = new ObservableCollection<FrontEndSlot>();
        }

        [XmlIgnore]
        public ObservableCollection<FrontEndSlot> SlotsRemovedEmpty
        {
            get
            {
                // A new collection is built on every read, so adding or removing items in the
                // result never changes Slots.
                ObservableCollection<FrontEndSlot> returnList = new ObservableCollection<FrontEndSlot>();
                foreach (FrontEndSlot fes in Slots)
                {
                    // A slot is dropped only when both values are exactly "NONE". A slot with
                    // TypeConfig "NONE" and HWInstall "X" is kept.
                    if (fes.TypeConfig != "NONE" || fes.HWInstall != "NONE") returnList.Add(fes);
                }
                return returnList; 
            }
        }
    }

    public class FrontEndSlot : INotifyPropertyChanged
    {
        /// <summary>
        /// This resource lookup is used only by HWInstallFormat, to fetch the mismatch wording by
        /// key.
        /// </summary>
        private PrineriaResources _triaxresources = new PrineriaResources();

        public string Unit { get; set; }
        public string Slot { get; set; }
        public string TypeConfig { get; set; }
        public string HWInstall { get; set; }
        public string Freq { get; set; }
        public string Provider { get; set; }
        public string NetworkID { get; set; }
        public string Status { get; set; }
        public string isAllreadyUsed { get; set; }
        public string WhoUsesMeAsEITSource { get; set; }

        private bool _isselected;
        [XmlIgnore]
        public bool isSelected { get { return _isselected; } set { _isselected = value; NotifyPropertyChanged("isSelected"); } }
        
        /*These properties are used to set link color between type and installed HW and to signal a mismatch.*/
        /*since attribute is used only if viewing the page is enabled, it does not affect the serialization.*/
        [XmlIgnore]
        public SolidColorBrush StateColor 
        {   get {                                                         //in view the cell displays installed, so we return color for installed, not type
                // String != is an ordinal, case-sensitive comparison, so "a" and "A" count as a
                // mismatch and show red. Two nulls count as equal and show black. A new brush is
                // created on every read.
                if (this.TypeConfig != this.HWInstall) 
                    return new SolidColorBrush(Colors.Red);
                else 
                    return new SolidColorBrush(Colors.Black); 
            } 
        }
        [XmlIgnore]
        public string HWInstallFormat
        {
            get
            {
                // For example, HWInstall "A" with TypeConfig "B" gives "A", then the looked-up
                // mismatch text, then "B", separated by single spaces.
                if (this.TypeConfig != this.HWInstall)
                    return this.HWInstall+" "+_triaxresources.Get("FrontendsSetup_TypeMisMatch")+" "+this.TypeConfig;
                else
                    return this.HWInstall;
            }
        }    


        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
