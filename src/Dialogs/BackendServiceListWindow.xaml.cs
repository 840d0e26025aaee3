/*
 * Lets the user choose which services of a back-end or IP output are selected and, for back-end
 * outputs, set their output SIDs. Each constructor fills the grid, sorted by name, from one list
 * and leaves the other list field null. The back-end constructor also hides the mux panel, and for
 * PAL the output-SID column, based on the current slot's HWInstall. CheckBox_Checked enforces the
 * per-hardware rules: a single selected SID for PAL and IPOUT-MODULE, the limit on IP output
 * services, and output-SID checks through validateOutputSID, which also decides whether OK is
 * enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using MessageBoxControl;
using TDXGui.DataModel;

namespace TDXGui.Dialogs
{
	public partial class OutputServiceListWindow : ChildWindow
	{
		private bool init = true;
		/// <summary>
		/// Set while the code itself undoes a tick, so that untick changes no count.
		/// </summary>
		private bool undoingTick = false;
		/// <summary>
		/// Each constructor sets one of these two lists; the other stays null.
		/// </summary>
		private IPServiceList myipservicelist;
		private BackendServiceList mybackendservicelist;
		private PrineriaResources _triaxresources = new PrineriaResources();

		public OutputServiceListWindow(BackendServiceList backendservicelist)
		{
			InitializeComponent();
			Title = _triaxresources.Get("BackendServiceListWindow_ServiceListTitel");

			// Column 6 holds the output-SID text box (see ServiceDatagrid_LoadingRow), so PAL and
			// PAL HD->SD hide it along with the mux panel, while IPOUT-MODULE only loses the mux
			// panel.
			if ((Application.Current as App).CurrentBackEndSlot.HWInstall == "PAL" || (Application.Current as App).CurrentBackEndSlot.HWInstall == "PAL HD->SD")
			{
				MuxPanel.Visibility = Visibility.Collapsed;
				ServiceDatagrid.Columns[6].Visibility = Visibility.Collapsed;
			}
			else if ((Application.Current as App).CurrentBackEndSlot.HWInstall == "IPOUT-MODULE")
			{
				MuxPanel.Visibility = Visibility.Collapsed;
			}

			mybackendservicelist = backendservicelist;
			MuxTextbox.Text = backendservicelist.Muxname;
			// The grid shows a name-sorted sequence over the same Service objects, so ticks and
			// SID edits land in the passed list.
			ServiceDatagrid.ItemsSource = backendservicelist.Servicelist.OrderBy(s => s.Name);
			GotFocus += new RoutedEventHandler(BackendServiceListWindow_GotFocus);
		}



		public OutputServiceListWindow(IPServiceList ipservicelist)
		{
			InitializeComponent();
			Title = _triaxresources.Get("BackendServiceListWindow_ServiceListTitel");

			MuxPanel.Visibility = Visibility.Collapsed;

			myipservicelist = ipservicelist;
			ServiceDatagrid.ItemsSource = ipservicelist.Servicelist.OrderBy(s => s.Name);
			GotFocus += new RoutedEventHandler(BackendServiceListWindow_GotFocus);
		}


		void BackendServiceListWindow_GotFocus(object sender, RoutedEventArgs e)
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

		/// <summary>
		/// Unticking in code raises the checkbox handler again; the flag makes that call skip all
		/// counting and checks, and is then cleared.
		/// </summary>
		private void UndoTick(CheckBox checkbox)
		{
			undoingTick = true;
			checkbox.IsChecked = false;
			undoingTick = false;
		}

		private void CheckBox_Checked(object sender, RoutedEventArgs e)
		{
			// Any tick before the window first gets focus changes no state.
			if (init == false && undoingTick == false)
			{
				if (((Application.Current as App).CurrentOutputType == "BE") && ((Application.Current as App).CurrentBackEndSlot != null))
				{
					if ((Application.Current as App).CurrentBackEndSlot.HWInstall == "PAL" || (Application.Current as App).CurrentBackEndSlot.HWInstall == "PAL HD->SD" || (Application.Current as App).CurrentBackEndSlot.HWInstall == "IPOUT-MODULE")
					{
						var checkbox = sender as CheckBox;
						// Net change in selected rows: +1 for each row sharing the tapped SID, -1
						// for each other row that was selected and is now cleared.
						int sidlistcount = 0;

						if (checkbox != null)
						{
							var tappedService = checkbox.Tag as Service;
							if (tappedService != null)
							{
								// make sid selection only unique for PAL and IPOUT-MODULE
								foreach (Service s in ServiceDatagrid.ItemsSource)
								{
									// Example: tapping SID 5 while SID 7 is selected gives 1 - 1 =
									// 0, so swapping one selected SID for another adds nothing
									// against the limit; tapping with nothing else selected gives
									// 1.
									if (s.Sid == tappedService.Sid)
									{
										tappedService.Selected = true;
										sidlistcount++;
									}
									else
									{
										if (s.Selected == true)
										{
											s.Selected = false;
											sidlistcount--;
										}
									}
								}

								// Only IPOUT-MODULE has a service limit in this branch, and it is
								// checked against the net count instead of a plain +1.
								if ((Application.Current as App).CurrentBackEndSlot.HWInstall == "IPOUT-MODULE" && mybackendservicelist.UsedIPOutServices + sidlistcount > mybackendservicelist.AllowedServices)
								{
									// Maximum number of used selected IP Output Services reached do not allow to select more
									UndoTick(checkbox);
									PrineriaMessageBox w = new PrineriaMessageBox(_triaxresources.Get("Warning_Dialog_Title"), _triaxresources.Get("Warning_Dialog_Max_IPOUT_Services_Reached"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
									w.Show();
								}
							}
						}
					}

					// Every hardware type except the two PAL ones gets the tapped row's current
					// output SID validated; on failure OK stays disabled.
					if ((Application.Current as App).CurrentBackEndSlot.HWInstall != "PAL" && (Application.Current as App).CurrentBackEndSlot.HWInstall != "PAL HD->SD") 
					{
						// Validation check
						Service changedService = ((CheckBox)sender).Tag as Service;
						if (!validateOutputSID(changedService.OutputSid, changedService))
						{
							this.OKButton.IsEnabled = false;
							return;
						}
					}
				}
				else if ((Application.Current as App).CurrentOutputType == "IP" && (Application.Current as App).CurrentIPOutput != null)
				{
					// Ticks and unticks both land here, so IsChecked tells a select from a
					// deselect.
					if ((sender as CheckBox).IsChecked == true)
					{
						// The tick is undone without counting, so the counters keep the licence
						// limit.
						if ((myipservicelist.UsedIPOutServices + 1 > myipservicelist.AllowedServices))
						{
							// Maximum number of used selected IP Output Services reached do not allow to select more
							UndoTick((CheckBox)sender);

							PrineriaMessageBox w = new PrineriaMessageBox(_triaxresources.Get("Warning_Dialog_Title"), _triaxresources.Get("Warning_Dialog_Max_IPOUT_Services_Reached"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
							w.Show();

							return;
						}

						// Checked only after the limit passed; the counters grow only when the
						// output SID is accepted, and otherwise the tick is undone.
						var changedService = ((CheckBox)sender).Tag as Service;
						if (validateOutputSID(changedService.OutputSid, changedService))
						{
							myipservicelist.NoServices++;
							myipservicelist.UsedIPOutServices++;
						}
						else
						{
							UndoTick((CheckBox)sender);
						}
					}
					else
					{
						// A user untick gives back one service slot; an untick made by UndoTick
						// never reaches here because undoingTick is set.
						myipservicelist.NoServices--;
						myipservicelist.UsedIPOutServices--;
					}
				}
			}
		}



		private void OutputSID_TextBox_LostFocus(object sender, RoutedEventArgs e)
		{
			var textbox = sender as TextBox;
			Service changedService = textbox.Tag as Service;

			// The returned value is not used here; the OK button state set inside
			// validateOutputSID carries the result.
			validateOutputSID(textbox.Text, changedService);
		}

		private bool validateOutputSID(String value, Service changedService)
		{
			ushort parsedSID = 0;
			// OK starts disabled and is re-enabled only at the very end, so every early return
			// leaves it off.
			this.OKButton.IsEnabled = false;

			// The accepted range is 0 to 65535; text outside it or not a number leaves isOK false.
			Boolean isOK = UInt16.TryParse(value, out parsedSID);

			if (!((Application.Current as App).CurrentOutputType == "IP"))
			{
				// Back-end outputs reject 0 and non-numbers; IP outputs skip both this check and
				// the in-grid uniqueness check below.
				if (!isOK || parsedSID == 0)
				{
					this.OKButton.IsEnabled = false;

					PrineriaMessageBox w = new PrineriaMessageBox(_triaxresources.Get("Warning_Dialog_Title"), _triaxresources.Get("Warning_Dialog_OutSID_not_valid"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					w.Show();
					return false;
				}

				foreach (Service s in ServiceDatagrid.ItemsSource)
				{
					// Another selected row with a different input SID may not use the same output
					// SID text; rows sharing the changed service's SID are not compared.
					if (s.OutputSid == value && s.Selected == true && s.Sid != changedService.Sid)
					{
						this.OKButton.IsEnabled = false;

						PrineriaMessageBox w = new PrineriaMessageBox(_triaxresources.Get("Warning_Dialog_Title"), _triaxresources.Get("Warning_Dialog_OutSID_not_unique"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
						w.Show();
						return false;
					}
				}
			}

			// The short-circuit || reads CurrentBackEndSlot only for non-IP output; output SIDs
			// already taken elsewhere come from the list's UsedOutSIDs, and the warning names the
			// taken entry's Location.
			if ((Application.Current as App).CurrentOutputType == "IP" || (Application.Current as App).CurrentBackEndSlot.HWInstall == "IPOUT-MODULE")
			{
				List<OutSIDEntry> usedOutSIDs = new List<OutSIDEntry>(); 
				if ((Application.Current as App).CurrentOutputType == "IP")
				{
					usedOutSIDs = new List<OutSIDEntry>(myipservicelist.UsedOutSIDs);
				}
				else
				{
					usedOutSIDs = new List<OutSIDEntry>(mybackendservicelist.UsedOutSIDs);
				}

				foreach (OutSIDEntry o in usedOutSIDs)
				{
					if (o.OutSid == value)
					{
						PrineriaMessageBox w = new PrineriaMessageBox(_triaxresources.Get("Warning_Dialog_Title"), String.Format(_triaxresources.Get("Warning_Dialog_OutSID_allready_used_by"), o.Location), MessageBoxButtons.OK, MessageBoxIcon.Warning);
						w.Show();
						return false;
					}
				}
			}

			// Reached only when every check for this output type has passed.
			this.OKButton.IsEnabled = true;
			return true;
		}


		private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			// Any edit re-enables OK; the typed value is checked again when the box loses focus.
			this.OKButton.IsEnabled = true;
		}

		private void ServiceDatagrid_LoadingRow(object sender, DataGridRowEventArgs e)
		{
			if ((Application.Current as App).CurrentOutputType == "IP")
			{
				// Runs as each row loads, so for IP output the output-SID box of every loaded row
				// is disabled.
				var outputSidBox = ServiceDatagrid.Columns[6].GetCellContent(e.Row) as TextBox;
				outputSidBox.IsEnabled = false;
			}
		}

		private void ServiceDatagrid_UnloadingRow(object sender, DataGridRowEventArgs e)
		{
		}
	}
}
