/*
 * Shows a backend's IP services in a data grid, sorted by name, in a child window whose OK and
 * Cancel buttons only set DialogResult.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using TDXGui.DataModel;
namespace TDXGui.Dialogs
{                                 
    public partial class IPServiceListWindow : ChildWindow
    {
        private bool init = true;
        public IPServiceListWindow(DataModel.IPServiceList ipservicelist)
        {
            InitializeComponent();          
            PrineriaResources _triaxresources = new PrineriaResources();
            this.Title = _triaxresources.Get("BackendServiceListWindow_ServiceListTitel");  
            // OrderBy is deferred, so the sort runs when the grid enumerates the source, not here.
            ServiceDatagrid.ItemsSource = ipservicelist.Servicelist.OrderBy(s => s.Name);
            // The first GotFocus clears the init flag set at construction.
            GotFocus += new RoutedEventHandler(IPServiceListWindow_GotFocus);
        }
        void IPServiceListWindow_GotFocus(object sender, RoutedEventArgs e)
        {
            init = false;
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
        }

    }
}
