using System.Windows;
using System.Windows.Controls;

namespace TDXGui.Dialogs
{
    /// <summary>
    /// Shows the log text read from the unit, read-only.
    /// </summary>
    public partial class ViewLogFileWindow : ChildWindow
    {
        public ViewLogFileWindow()
        {
            InitializeComponent();
        }

        public string LogText
        {
            get { return LogTextBox.Text; }
            set { LogTextBox.Text = value; }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
