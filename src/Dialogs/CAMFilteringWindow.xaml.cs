/*
 * Supplies a fixed list of audio-language codes and a dialog that edits a service's CAM filtering
 * settings. The constructor marks the service selected and turns its NonAVDesc and CamAudioLang
 * strings into control states: ALLAUDIO ticks the all-audio box and hides the language list, NONE
 * shows the list with no prefilled boxes, and any other value becomes one prefilled
 * AutoCompleteBox per comma-separated code. A trailing empty box is always appended, and
 * LanguageList_LostFocus adds another whenever the last one gets text, so a free box stays at the
 * end.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Collections.Generic;
using TDXGui.DataModel;


namespace TDXGui.Dialogs
{
	public class AudioLanguage
	{
		public string Name { get; set;  }

		/// <summary>
		/// Returning Name makes the language code the text shown for and matched against each item.
		/// </summary>
		public override string ToString()
		{
			return Name;
		}

		/// <summary>
		/// Builds a new list on each call, so each window gets its own AudioLanguage objects.
		/// </summary>
		public static List<AudioLanguage> GetLanguageChoices()
		{
			return new List<AudioLanguage>
			{
				new AudioLanguage{Name="ENG"},
				new AudioLanguage{Name="GER"},
				new AudioLanguage{Name="DAN"},
				new AudioLanguage{Name="SWE"},
				new AudioLanguage{Name="HUN"},
				new AudioLanguage{Name="GRE"}
			};
		}

	}

	public partial class CAMFilteringWindow : ChildWindow
	{
		private PrineriaResources _triaxresources = new PrineriaResources();
		/// <summary>
		/// Shared as ItemsSource by every language box in this window.
		/// </summary>
		private List<AudioLanguage> choices = AudioLanguage.GetLanguageChoices();

		public CAMFilteringWindow(Service service)
		{
			InitializeComponent();
			
			this.Title = String.Format(_triaxresources.Get("CAMFiltering_Titel"),service.Name);

			// Opening the dialog marks the passed service selected, whether or not the dialog is
			// later confirmed.
			service.Selected = true;

			// init states
			DescrNonAudioCheckbox.IsChecked = service.NonAVDesc == "true";

			// CamAudioLang holds ALLAUDIO, NONE or a comma-separated list of codes; only the list
			// case prefills boxes.
			if (service.CamAudioLang == "ALLAUDIO")
			{
				CamAudioLangCheckbox.IsChecked = true;
				LanguageListStackPanel.Visibility = Visibility.Collapsed;
			}
			else if (service.CamAudioLang == "NONE")
			{
				LanguageListStackPanel.Visibility = Visibility.Visible;
			}
			else
			{
				char [] chars = {','};
				// Empty entries are dropped, so "ENG,,GER," yields two boxes, ENG and GER.
				string [] languages = service.CamAudioLang.Split(chars);

				foreach(string language in languages)
				{	
					if (language.Length > 0)
					{
						AutoCompleteBox languageBox = new AutoCompleteBox();
						languageBox.ItemsSource = choices;
						languageBox.Width = 200;
						languageBox.Height = 25;
						languageBox.MinimumPopulateDelay = 100;
						languageBox.MinimumPrefixLength = 0;
						languageBox.Style = Application.Current.Resources["EditableComboStyle"] as Style;
						languageBox.Text = language;
						LanguageList.Items.Add(languageBox);
					}
				}
			}

			// add empty one
			AutoCompleteBox emptyBox = new AutoCompleteBox();
			emptyBox.ItemsSource = choices;
			emptyBox.Width = 200;
			emptyBox.Height = 25;
			emptyBox.MinimumPopulateDelay = 100;
			emptyBox.MinimumPrefixLength = 0;
			emptyBox.Style = Application.Current.Resources["EditableComboStyle"] as Style;
			emptyBox.Text = "";
			// Added in every case, including ALLAUDIO where the list is hidden, so there is always
			// a free box to type a new code into.
			LanguageList.Items.Add(emptyBox);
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
		/// Selects the item whose Tag text equals value and falls back to the first item; with no
		/// items SelectedItem becomes null.
		/// </summary>
		private void UpdateCmbbxIndex(ComboBox comboBox, string value)
		{
			bool foundItem = false;
			bool first = true;
			ComboBoxItem firstItem = null;

			foreach (ComboBoxItem item in comboBox.Items)
			{
				if (first == true)
				{
					firstItem = item;
					first = false;
				}

				if (item.Tag.ToString() == value)
				{
					foundItem = true;
					comboBox.SelectedItem = item;

					break;
				}
			}

			if (foundItem == false)
			{
				comboBox.SelectedItem = firstItem;
			}
		}

		private void CamAudioLangCheckbox_Checked(object sender, RoutedEventArgs e)
		{
			// Reads IsChecked instead of assuming a tick, so the same handler can also serve an
			// untick.
			if (CamAudioLangCheckbox.IsChecked == true)
			{
				LanguageListStackPanel.Visibility = Visibility.Collapsed;
			}
			else
			{
				LanguageListStackPanel.Visibility = Visibility.Visible;
			}

			// Forces a layout pass so the changed visibility is measured and arranged right away.
			this.UpdateLayout();
		}

		private void LanguageList_LostFocus(object sender, RoutedEventArgs e)
		{
			var listBox = (ListBox)sender;
			// The constructor always adds one box, so Last() has an item to return.
			AutoCompleteBox lastBox = listBox.Items.Last() as AutoCompleteBox;



			// Only text in the trailing box adds a new one; edits to earlier boxes or an empty
			// last box add nothing.
			if (lastBox.Text.Length > 0)
			{
				AutoCompleteBox emptyBox = new AutoCompleteBox();
				emptyBox.ItemsSource = choices;
				emptyBox.Width = 200;
				emptyBox.Height = 25;
				emptyBox.MinimumPopulateDelay = 100;
				emptyBox.MinimumPrefixLength = 0;
				emptyBox.Style = Application.Current.Resources["EditableComboStyle"] as Style;
				emptyBox.Text = "";
				LanguageList.Items.Add(emptyBox);
			}
		}
	}
}
