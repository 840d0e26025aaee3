/*
 * Shows front-end slots in a grid, preselects the first one whose isSelected flag is set, and then
 * moves that flag to whichever row the user picks. OK and Cancel only set DialogResult for the
 * caller.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using TDXGui.DataModel;


namespace TDXGui.Dialogs
{
	public partial class BackendSelectFrontendWindow : ChildWindow
	{
		/// <summary>
		/// Stays true until the window first gets focus; while it is true, selection changes write
		/// no flags.
		/// </summary>
		private bool init = true;
		private PrineriaResources _triaxresources = new PrineriaResources();

		public BackendSelectFrontendWindow()
		{
			InitializeComponent();
			Title = _triaxresources.Get("BackendSelectFrontendWindow_Titel");
			Loaded += new RoutedEventHandler(BackendSelectFrontendWindow_Loaded);
			GotFocus += new RoutedEventHandler(BackendSelectFrontendWindow_GotFocus);
		}


		void BackendSelectFrontendWindow_Loaded(object sender, RoutedEventArgs e)
		{
			// If no slot is flagged, the grid starts with nothing selected.
			foreach (FrontEndSlot f in UnitDataGrid.ItemsSource)
			{
				if (f.isSelected)
				{
					UnitDataGrid.SelectedItem = f;
					break;
				}
			}
			// Hooked only after the preselection, so setting SelectedItem above does not run the
			// handler.
			UnitDataGrid.SelectionChanged += new SelectionChangedEventHandler(UnitDataGrid_SelectionChanged);
		}


		void BackendSelectFrontendWindow_GotFocus(object sender, RoutedEventArgs e)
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

		private void UnitDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (init == false)
			{
				// The deselected row loses isSelected and the picked row gets it, a first pick
				// included.
				if (e.RemovedItems.Count > 0)
				{
					var removedSlot = e.RemovedItems[0] as FrontEndSlot;
					removedSlot.isSelected = false;
				}
				if (e.AddedItems.Count > 0)
				{
					var addedSlot = e.AddedItems[0] as FrontEndSlot;
					addedSlot.isSelected = true;
				}
			}
		}
	}
}
