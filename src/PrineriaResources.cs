using System.Resources;
using System.Globalization;
using System.Threading;
using System.ComponentModel;
using TDXGui.Resources;

namespace TDXGui
{
    public class PrineriaResources : INotifyPropertyChanged
    {
        /// <summary>
        /// ResourceManager is shared by every instance and looks up the base name
        /// "TDXGui.Resources.Resource" in this assembly.
        /// </summary>
        private static readonly ResourceManager resourceManager =
            new ResourceManager("TDXGui.Resources.Resource", System.Reflection.Assembly.GetExecutingAssembly());

        private static Resource _resource = new Resource();

        public Resource LocalizedResource
        {
            get
            {
                return _resource;
            }
            // The assigned value is discarded; setting this only raises PropertyChanged so
            // bindings re-read the same instance after the culture changes.
            set
            {
              OnPropertyChanged ("LocalizedResource");
            }    
        }

        /// <summary>
        /// The code behind a ResX resource is named (by default):
        ///   [ResourceClassName].[ResxFileName]
        /// For example, for a Silverlight project to have a Strings.resx resource file
        /// equal to the following:  
        ///   SampleNamespace.Strings
        /// Both The .resx file and associated ResourceClass shoudld be public
        /// </summary>
        public string Get(string resource)
        {
            string s = resourceManager.GetString(resource, 
                        System.Threading.Thread.CurrentThread.CurrentUICulture);

            // A key missing from the current UI culture falls back to en-US; if that also lacks
            // it, null is returned.
            if (s == null)
            {
                CultureInfo ci = new System.Globalization.CultureInfo("en-US");
                s = resourceManager.GetString(resource, ci);
            }

            return s;
        }
        #region INotifyPropertyChanged implementation
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
