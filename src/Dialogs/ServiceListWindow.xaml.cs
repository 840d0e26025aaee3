/*
 * Shows a list of services in a data grid and lets the user hide columns, filter rows by a search
 * text, export rows to a CSV file, and jump from a cell to the hardware it names. The constructor
 * wraps the services in a PagedCollectionView and hides columns. It hides those excluded for the
 * current variant and those listed in the saved hidden-column string. On OK, the checkbox states
 * are rebuilt into that string and sent back with a SaveHiddenColumns request only if it changed.
 * The cell click handlers store a "current" hardware object on the App, set navigateTo, and close
 * the window. WhereToGO then exposes the chosen target.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Text;
using System.Reflection;
using System.Linq;
using TDXGui.DataModel;
using System.Net.Browser;


using SLControls;

namespace TDXGui.Dialogs
{
    public partial class ServiceListWindow : SLWindow
    {
        private PrineriaResources _triaxresources = new PrineriaResources();
        /// <summary>
        /// Target name set by the cell click handlers just before Close; it stays empty when the
        /// window is left through OK or in any other way.
        /// </summary>
        private string navigateTo = "";

        /// <summary>
        /// Fixed order of the column checkboxes; this order decides the order of names in
        /// getActualHiddenColumnString, so changing it alters the rebuilt string and can make it
        /// differ from the saved one.
        /// </summary>
        List<CheckBox> ListOfCB = new List<CheckBox> ();
        /// <summary>
        /// Trimmed, lower-cased search text that FilterData reads for every item, so it must be set
        /// before a filter predicate is assigned.
        /// </summary>
        string searchString = "";
        private PagedCollectionView dataPCV;

        /// <summary>
        /// Hidden-column string exactly as received, kept only to compare against the rebuilt
        /// string in OKButton_Click.
        /// </summary>
        private string OrgHiddenColumnString;

        /// <summary>
        /// Column headers for the current variant that are never offered as checkboxes, never shown
        /// and never exported.
        /// </summary>
        List<string> CurrentExcludeColumns;
        List<string> ColumnsExcludeTDX = new List<string>() ;
        /// <summary>
        /// The TDH variant drops the IP columns; the TDX list is empty, so every column stays
        /// available there.
        /// </summary>
        List<string> ColumnsExcludeTDH = new List<string>() { "IP", "IP Destination", "IP SID" };

        public ServiceListWindow(ServiceList servicelist)
        {
            InitializeComponent();
            this.IsResizable = false;

            // The variant string in the application resources picks the header brush and the
            // excluded columns before any checkbox is processed.
            if (Application.Current.Resources["Variant"].ToString() == "TDH")
            {
                HeaderPanelBackground = (LinearGradientBrush)Application.Current.Resources["PrineriaBackgroundBrush"];

                CurrentExcludeColumns = ColumnsExcludeTDH;
            }
            else
            {
                CurrentExcludeColumns = ColumnsExcludeTDX;
            }
     

            ListOfCB.Add(CB_Name);
            ListOfCB.Add(CB_Type);
            ListOfCB.Add(CB_SID);
            ListOfCB.Add(CB_Source);
            ListOfCB.Add(CB_Bitrate);
            ListOfCB.Add(CB_CAM);
            ListOfCB.Add(CB_PAL);
            ListOfCB.Add(CB_QAM);
            ListOfCB.Add(CB_QAM_SID);
            ListOfCB.Add(CB_COFDM);
            ListOfCB.Add(CB_COFDM_SID);
            ListOfCB.Add(CB_IP);
            ListOfCB.Add(CB_IP_SID);
            
          
            // The view lets the search filter the grid without touching the underlying service
            // list.
            dataPCV = new PagedCollectionView(servicelist.Services);
            ServiceDatagrid.ItemsSource = dataPCV;

            OrgHiddenColumnString = servicelist.HiddenColumns;
            // A null value becomes a single empty entry; the trailing comma of a saved string also
            // yields an empty last entry, which matches no checkbox text.
            string[] hiddencolumns = (servicelist.HiddenColumns ?? "").Split(',');

            foreach (CheckBox cb in ListOfCB)
            {
                // Each checkbox's text doubles as the header of its grid column. Exclusion is
                // checked before the saved list, so an excluded column is hidden and its checkbox
                // collapsed whatever the saved string says.
                if (CurrentExcludeColumns.Contains(cb.Content.ToString()))
                {
                    cb.Visibility = System.Windows.Visibility.Collapsed;
                    EnableColumnByHeader(cb.Content.ToString(), false);
                }
                else if (hiddencolumns.ToList().Contains(cb.Content.ToString()))
                {
                    cb.IsChecked = false;
                    EnableColumnByHeader(cb.Content.ToString(), false);
                }
               
            }


        }

        public string WhereToGO()
        {
            return navigateTo;
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // Example: boxes SID and CAM unchecked rebuild "SID,CAM,"; if the saved string was the
            // same text, no request is sent.
            if (getActualHiddenColumnString() != OrgHiddenColumnString)
            {
                TDXRequest req = new TDXRequest();
                req.CMD = Commands.SaveHiddenColumns;
                req.Params.Add(new Param() { Identify = "HiddenColumns", Value = getActualHiddenColumnString() });
                ((App)Application.Current).CurrentSocket.SendRequest(req);
            }

            // Setting DialogResult closes the window.
            this.DialogResult = true;
        }

        /// <summary>
        /// Collects the text of every checkbox whose IsChecked is exactly false, each followed by a
        /// comma, in ListOfCB order. For example, SID and CAM unchecked give "SID,CAM,", and no
        /// unchecked boxes give "". An indeterminate (null) box counts as shown.
        /// </summary>
        private string getActualHiddenColumnString()
        {
            string str = "";

            foreach (CheckBox cb in ListOfCB)
            {
                if (cb.IsChecked == false)
                {
                    str += cb.Content.ToString() + ",";
                }
            }
            return str;
        }

        /// <summary>
        /// Shared by the column checkboxes; toggling a box shows or hides the matching column at
        /// once, while saving happens only on OK.
        /// </summary>
        void CB_Click(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            string name = cb.Content.ToString();
            EnableColumnByHeader(name, cb.IsChecked == true);
        }

        /// <summary>
        /// Every column whose header text equals the given name is toggled, not only the first
        /// match.
        /// </summary>
        private void EnableColumnByHeader(string header, bool enable)
        {
            for (int i = 0; i < ServiceDatagrid.Columns.Count(); i++)
            {
                DataGridColumn column = ServiceDatagrid.Columns[i];
                if (column.Header.ToString() == header)
                {
                    showColumn(enable, i);
                }
            }
        }

        private void showColumn(bool show, int column)
        {
            ServiceDatagrid.Columns[column].Visibility = show ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }


        private void ExportButton_Click(object sender, RoutedEventArgs e)
        {

            // The CSV text is built before the dialog opens. It holds every non-excluded column,
            // including columns the user hid with a checkbox, because only CurrentExcludeColumns
            // is checked.
            string serviceListString = ExportDataGrid(true, ServiceDatagrid);

            SaveFileDialog dialog = new SaveFileDialog()
            {
                DefaultExt = "csv",
                Filter = "CSV Files (*.csv)|*.csv|All files (*.*)|*.*",
                FilterIndex = 1
            };
            // In Silverlight a SaveFileDialog may only be shown from a user-initiated event, which
            // is why it is opened directly in this click handler.
            if (dialog.ShowDialog() == true)
            {
                using (Stream fs = dialog.OpenFile())
                {
                    using (StreamWriter writer = new StreamWriter(fs))
                    {
                        writer.Write(serviceListString);
                        writer.Close();
                    }
                    fs.Close();
                }
            }
        }

        /// <summary>
        /// Doubles embedded quotes, strips CR and LF so a record stays on one line, and wraps the
        /// value in quotes. Example: say "hi" becomes "say ""hi""".
        /// </summary>
        private string FormatCSVField(string data)
        {
            data = data.Replace("\"", "\"\"");
            data = data.Replace("\n", "");
            data = data.Replace("\r", "");
            return string.Format("\"{0}\"", data);
        }


        /// <summary>
        /// Builds a header line and then one line per item, with fields joined by ";" and lines
        /// ended by CRLF. A bound column is read by looking up its binding path as a property on
        /// the item. A template column is read by loading its cell template and taking the binding
        /// on the element's Text property.
        /// </summary>
        public string ExportDataGrid(bool withHeaders, DataGrid grid)
        {
            var sep = ";";    // the csv field seperator (e.g. "," or ";" or ...)

          
            // With no item source the result is empty, with not even a header line.
            if (grid.ItemsSource == null)
                return "";

            System.Text.StringBuilder str = new StringBuilder();

            List<string> headers = new List<string>();
            grid.Columns.ToList().ForEach(col =>
                                              {
                                                  if (!CurrentExcludeColumns.Contains(col.Header.ToString()))
                                                  {
                                                      headers.Add(FormatCSVField(col.Header != null
                                                                                     ? col.Header.ToString()
                                                                                     : " "));
                                                  }
                                              });
            // Header fields are quoted by FormatCSVField like the data fields.
            str.Append(string.Join(sep, headers.ToArray())).Append("\r\n");

            Binding stringBinding = null;

            // One line is written per item the source enumerates.
            foreach (object item in grid.ItemsSource)
            {
                
                List<string> lineData = new List<string>();

                foreach (var col in grid.Columns)
                {
                    if (!CurrentExcludeColumns.Contains(col.Header.ToString()))
                    {



                        // Used only by the converter branch below.
                        string cValue = null;

                        if (col is DataGridBoundColumn)
                        {
                            stringBinding = ((DataGridBoundColumn)col).Binding;
                            var path = stringBinding.Path.Path;
                            var type = item.GetType();
                            // The path is looked up as a single property name on the item's
                            // runtime type; when no such property exists, no field is added for
                            // this column.
                            var pInfo = type.GetProperty(path);
                            if (pInfo != null)
                                lineData.Add(FormatCSVField(pInfo.GetValue(item, null).ToString()));

                        }

                        if (col is DataGridTemplateColumn)
                        {
                            // A fresh element is built from the template for each item only to
                            // inspect its binding; it is never displayed.
                            var content = ((DataGridTemplateColumn)col).CellTemplate.LoadContent();
                            FrameworkElement cell = (FrameworkElement)content;

                            // Only element types that expose a static TextProperty field, such as
                            // TextBlock or TextBox, can supply a value; other templates add no
                            // field.
                            FieldInfo txtPropertyField = cell.GetType().GetField("TextProperty");
                            if (txtPropertyField != null && txtPropertyField.GetValue(null) != null)
                            {


                                if (cell.GetBindingExpression((DependencyProperty)txtPropertyField.GetValue(null)) !=
                                    null)
                                {
                                    stringBinding =
                                        cell.GetBindingExpression((DependencyProperty)txtPropertyField.GetValue(null)).
                                            ParentBinding;
                                }

                                if (stringBinding != null)
                                {
                                    // A non-empty path is resolved by reflection on the item, just
                                    // as for bound columns.
                                    if (stringBinding.Path.Path != "")
                                    {
                                        var path = stringBinding.Path.Path;
                                        var type = item.GetType();
                                        var pInfo = type.GetProperty(path);
                                        if (pInfo != null)
                                            lineData.Add(FormatCSVField(pInfo.GetValue(item, null).ToString()));

                                    }

                                    // A converter gives the field only for a binding with no path,
                                    // so each column yields one cell.
                                    else if (stringBinding.Converter != null)

                                    {
                                        // The whole item is passed to the converter as its value,
                                        // since a binding without a path binds to the item itself.
                                        cValue = ((IValueConverter)stringBinding.Converter).Convert(item, typeof(string), stringBinding.ConverterParameter, stringBinding.ConverterCulture).ToString();
                                           lineData.Add(FormatCSVField(cValue));
                                     }
                                }
                            }
                        }
                    }
                }

                // A row whose columns added no fields still produces a line, though an empty one.
                str.Append(string.Join(sep, lineData.ToArray())).Append("\r\n");
            }
            return str.ToString();
        }

       /// <summary>
       /// The cell's Tag holds its Service. Source and Input are read positionally: the text before
       /// the first comma names the unit, and space-separated words carry the kind and the slot or
       /// link. The unit name maps "Main" to "1", "Unit1" to "2" and anything else to "3".
       /// </summary>
       private void Source_TextBlock_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

            TextBlock clickedTextBlock = sender as TextBlock;
            Service service = clickedTextBlock.Tag as Service;
             
            string source = service.Source;
            string strInput = service.Input;
            string inputStr = strInput.Split(' ')[0];

            string strSourceUnit = source.Split(',')[0];

            //Goto frontend or CAM
            if (strInput == "CAM")
            {
                CAModule thiscam = new CAModule();
                thiscam.Unit = (strSourceUnit == "Main") ? "1" : (strSourceUnit == "Unit1") ? "2" : "3";
                thiscam.Slot = source.Split(' ')[2];

                ((App)App.Current).CurrentCAModule = thiscam;
                navigateTo = "CAM";
            }
            else if (source.Split(' ')[1] == "link")
            {
                ((App)App.Current).CurrentInputType = "IP";
                IPInput ipInput = new IPInput();
                ipInput.Unit = (strSourceUnit == "Main") ? "1" : (strSourceUnit == "Unit1") ? "2" : "3";
                ipInput.Link = source.Split(' ')[2];
                ipInput.Ipix = service.IpixIn;
                ((App) App.Current).CurrentIPInput = ipInput;
                navigateTo = "Frontend";
            }
            else
            {
                ((App)App.Current).CurrentInputType = "FE";
                FrontEndSlot frontend = new FrontEndSlot();
                frontend.Unit = (strSourceUnit == "Main") ? "1" : (strSourceUnit == "Unit1") ? "2" : "3";
                // The slot is the text between the first and second hyphen of Source, and the
                // first word of Input names the installed hardware.
                frontend.Slot = source.Split('-')[1];
                frontend.HWInstall = inputStr;

                ((App)App.Current).CurrentFrontEndSlot = frontend;
                navigateTo = "Frontend";
            }

            // Closing happens after the App's current object and navigateTo are set, so both are
            // ready once the window has closed.
            this.Close();
        }

        /// <summary>
        /// Shared by the PAL, QAM and COFDM cell handlers. An empty destination returns without
        /// closing. Otherwise the third space-separated word is split at '-' into slot and output.
        /// Example: "Main, slot 3-2" gives unit "1", slot "3" and output "2".
        /// </summary>
        private void Resolve_Output(string hwinstall, string destStr)
        {
            if (destStr.Length == 0)
            {
                return;
            }

            string strSourceUnit = destStr.Split(',')[0];

            BackEndSlot backend = new BackEndSlot {HWInstall=hwinstall};
            backend.Unit = (strSourceUnit == "Main") ? "1" : (strSourceUnit == "Unit1") ? "2" : "3";
            backend.Slot = destStr.Split(' ')[2].Split('-')[0];
            backend.Output = destStr.Split(' ')[2].Split('-')[1];

            ((App)App.Current).CurrentBackEndSlot = backend;
            ((App)App.Current).CurrentOutputType = "BE";
            navigateTo = "Backend";
            this.Close();
        }
        /// <summary>
        /// Each output handler passes its hardware type name with the matching destination text.
        /// </summary>
        private void Pal_Out_TextBlock_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            TextBlock clickedTextBlock = sender as TextBlock;
            Service service = (clickedTextBlock.Tag as Service);
            Resolve_Output("PAL",service.DstPal);
            
        }


        private void Qam_Out_TextBlock_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            TextBlock clickedTextBlock = sender as TextBlock;
            Service service = (clickedTextBlock.Tag as Service);
            Resolve_Output("QAM", service.DstQam);
            
        }
        private void Cofdm_Out_TextBlock_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            TextBlock clickedTextBlock = sender as TextBlock;
            Service service = (clickedTextBlock.Tag as Service);
            Resolve_Output("COFDM", service.DstCofdm);
            
        }

        /// <summary>
        /// Like the source handler's CAM branch, this takes the unit from the text before the first
        /// comma and the slot from the third space-separated word.
        /// </summary>
        private void Cam_TextBlock_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            TextBlock clickedTextBlock = sender as TextBlock;
            Service service = (clickedTextBlock.Tag as Service);
            string camStr = service.Cam;
            // As in Resolve_Output, a service with no CAM keeps the dialog open.
            if (camStr.Length == 0)
            {
                return;
            }
            string strSourceUnit = camStr.Split(',')[0];

            CAModule thiscam = new CAModule();
            thiscam.Unit = (strSourceUnit == "Main") ? "1" : (strSourceUnit == "Unit1") ? "2" : "3";
            thiscam.Slot = camStr.Split(' ')[2];
            ((App)App.Current).CurrentCAModule = thiscam;
            navigateTo = "CAM";
            this.Close();
            
        }

        private void Search_Button_Click(object sender, RoutedEventArgs e)
        {

           
                // Clearing the filter first means that a blank search shows all services again.
                searchString = this.SearchTextBox.Text.Trim().ToLower();
                dataPCV.Filter = null;
                if (searchString.Length > 0)
                {

                    dataPCV.Filter = new Predicate<object>(FilterData);
                }
        }

        /// <summary>
        /// Case-insensitive substring match over the text fields, plus the Sid as text; items that
        /// are not a Service are filtered out. Example: "bbc" matches the name "BBC One".
        /// </summary>
        private bool FilterData(object obj)
        {
            var service = obj as Service;
            if (service != null)
            {
                return (
                        service.Cam.ToLower().IndexOf(searchString) >=0 ||
                        service.HdLcn.ToLower().IndexOf(searchString) >= 0 ||
                        service.Input.ToLower().IndexOf(searchString) >= 0 ||
                        service.InputSid.ToLower().IndexOf(searchString) >= 0 ||
                        service.Lcn.ToLower().IndexOf(searchString) >= 0 ||
                        service.Name.ToLower().IndexOf(searchString) >= 0 ||
                        service.OutCofdm.ToLower().IndexOf(searchString) >= 0 ||
                        service.OutIP.ToLower().IndexOf(searchString) >= 0 ||
                        service.OutPal.ToLower().IndexOf(searchString) >= 0 ||
                        service.OutQam.ToLower().IndexOf(searchString) >= 0 ||
                        service.ServiceType.ToLower().IndexOf(searchString) >= 0 ||
                        service.Sid.ToString().IndexOf(searchString) >= 0 
                       );

            }
            return false;
        }

        /// <summary>
        /// A destination whose second word is "link" leads to the IP link page. Any other
        /// destination is treated as a back-end slot "slot-output" on an IP output module.
        /// </summary>
        private void IP_Out_TextBlock_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            TextBlock clickedTextBlock = sender as TextBlock;
            Service service = (clickedTextBlock.Tag as Service);

            string destStr = service.DstIP;
            // As in Resolve_Output, a service with no IP destination keeps the dialog open.
            if (destStr.Length == 0)
            {
                return;
            }

            string strSourceUnit = destStr.Split(',')[0];

            if (destStr.Split(' ')[1] == "link")
            {
                IPOutput ipOutput = new IPOutput();
                ipOutput.Unit = (strSourceUnit == "Main") ? "1" : (strSourceUnit == "Unit1") ? "2" : "3";
                ipOutput.Link = destStr.Split(' ')[2];
                ipOutput.Ipix = service.IpixOut;
                        
                ((App)App.Current).CurrentIPOutput = ipOutput;
                ((App)App.Current).CurrentOutputType = "IP";
                navigateTo = "IP-Link";
            }
            else
            {
                BackEndSlot backend = new BackEndSlot{HWInstall= "IPOUT-MODULE"};
                backend.Unit = (strSourceUnit == "Main") ? "1" : (strSourceUnit == "Unit1") ? "2" : "3";
                backend.Slot = destStr.Split(' ')[2].Split('-')[0];
                backend.Output = destStr.Split(' ')[2].Split('-')[1];

                ((App)App.Current).CurrentBackEndSlot = backend;
                ((App)App.Current).CurrentOutputType = "BE";
                navigateTo = "IP-BE";
            }
            this.Close();
        }
    }
}
