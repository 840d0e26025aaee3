/*
 * Lets the user view and edit the services and settings of the CA module held in the App's
 * CurrentCAModule, addressing it by Unit and by a Slot string split at '-' into slot and cam
 * parts. Navigating to the page subscribes to the shared socket, asks for the service list and
 * starts a timer that polls module status and the module list. All replies come back through one
 * handler that branches on the command. Submit sends the chosen services and settings, and the
 * save reply navigates back to the module overview. OnNavigatedFrom stops the timer and
 * unsubscribes, so it must stay paired with OnNavigatedTo.
 */
#region Usings
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Xml.Serialization;
using TDXGui.DataModel;
using MessageBoxControl;
using TDXGui.Dialogs;
#endregion

namespace TDXGui.NavigationPages
{
	public partial class CAModulSetupPage : BaseNavigationPage
	{
		#region Private Variables
        /// <summary>
        /// Supplies localized strings by key for dialog titles, messages, button captions and the
        /// service count text.
        /// </summary>
        private PrineriaResources _triaxresources = new PrineriaResources();
        /// <summary>
        /// Threading timer created by StartRequestStatusTimer and disposed by
        /// StopRequestStatusTimer when the page is left.
        /// </summary>
        Timer CheckStatusTimer;
        bool IsUpdate = false;
        /// <summary>
        /// Gates navigation to the MMI page. It is reset to true on each navigation here and then
        /// refreshed from every LoadCAModulesList reply.
        /// </summary>
        bool mCardIsActiv = true;
        /// <summary>
        /// Holds the last deserialized service list. It stays null until the first non-empty
        /// LoadCAMServiceList reply, and SelectedCheckbox_Click keeps its NoServices counter in
        /// step with the checkboxes.
        /// </summary>
        private CamServiceList camServiceList;
        #endregion

        #region Construktur
        /// <summary>
        /// The service count stays hidden until a service list reply fills and shows it.
        /// </summary>
        public CAModulSetupPage()
        {	
            InitializeComponent();
            Loaded += new RoutedEventHandler(CAModulSetupPage_Loaded);
            ServiceCount.Visibility = Visibility.Collapsed;
		}
        
       

        /// <summary>
        /// Empties the status rows and sets the Submit state and title before any reply has
        /// arrived.
        /// </summary>
        private void CAModulSetupPage_Loaded(object sender, RoutedEventArgs e)
        {
            ClearStatusWindow();
            UpdateGUI();
        }
        #endregion

        #region sb

        /// <summary>
        /// Resets the twelve label/value pairs that UpdateStatusWindow looks up by name, so no text
        /// from an earlier module stays visible.
        /// </summary>
        private void ClearStatusWindow()
        {
            this.Label1.Text = "";
            this.Value1.Text = "";
            this.Label2.Text = "";
            this.Value2.Text = "";
            this.Label3.Text = "";
            this.Value3.Text = "";
            this.Label4.Text = "";
            this.Value4.Text = "";
            this.Label5.Text = "";
            this.Value5.Text = "";
            this.Label6.Text = "";
            this.Value6.Text = "";
            this.Label7.Text = "";
            this.Value7.Text = "";
            this.Label8.Text = "";
            this.Value8.Text = "";
            this.Label9.Text = "";
            this.Value9.Text = "";
            this.Label10.Text = "";
            this.Value10.Text = "";
            this.Label11.Text = "";
            this.Value11.Text = "";
            this.Label12.Text = "";
            this.Value12.Text = "";
        }

        /// <summary>
        /// Entry N of the status list goes into the controls named "Label"+N and "Value"+N. Rows
        /// past the list's length keep their old text because nothing clears them here.
        /// </summary>
        private void UpdateStatusWindow(TDXGui.DataModel.CAMStatus camStatus)
        {
            int i = 1;
            foreach (TDXGui.DataModel.Status status in camStatus.StatusList)
            {
                TextBlock text = (TextBlock)FindName("Label"+i);
                TextBlock value = (TextBlock)FindName("Value"+i);
                text.Text = status.Label;
                value.Text = status.Value;
                i++;
                // Caps output at twelve rows: after the twelfth entry i becomes 13 and the loop
                // stops, so later entries are dropped.
                if (i > 12) break;
            }
        }

        /// <summary>
        /// Submit is enabled only once the grid has an ItemsSource, which happens when a service
        /// list reply arrives.
        /// </summary>
        private void UpdateGUI()
        {
            if (ServiceDatagrid.ItemsSource != null)
            {
                SubmitButton.IsEnabled = true;
            }
            else
            {
                SubmitButton.IsEnabled = false;
            }

            // The TDH variant shows only the slot and hides the PanAccess panel.
            if (Application.Current.Resources["Variant"].ToString() == "TDH")
            {
                UnitSlotTitel.Text = "Slot " + ((App)Application.Current).CurrentCAModule.Slot;
                PanAccessStackPanel.Visibility = Visibility.Collapsed;
            }
            else
            { 
                // Maps unit codes to titles: "1" gives "Main unit", "2" gives "Unit 1", and any
                // other value gives "Unit 2". For example, Unit "2" with Slot "3-1" gives "Unit 1
                // - Slot 3-1".
                string unit;
                if (((App)Application.Current).CurrentCAModule.Unit == "1")
                    unit = "Main unit";
                else if (((App)Application.Current).CurrentCAModule.Unit == "2")
                    unit = "Unit 1";
                else unit = "Unit 2";
                UnitSlotTitel.Text = unit + " - Slot " + ((App)Application.Current).CurrentCAModule.Slot;
            }
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // Clears the per-visit flags, because the same page instance can be navigated to
            // again.
            IsUpdate = false;
            mCardIsActiv = true;
            ((App)Application.Current).CurrentSocket.OnResponseRecieve += new TDXSocket.OnResponseRecieveEventHandler(OnResponseRecieve);
            TDXRequest request = new TDXRequest();
            request.CMD = Commands.LoadCAMServiceList;
            request.Params.Add(new Param { Identify = "Unit", Value = ((App)Application.Current).CurrentCAModule.Unit });
            // A Slot of "3-1" sends Slot "3" and Cam "1". A Slot without '-' sends the same text
            // for both.
            request.Params.Add(new Param { Identify = "Slot", Value = ((App)Application.Current).CurrentCAModule.Slot.Split(new char[] { '-' }).First() });
            request.Params.Add(new Param { Identify = "Cam", Value = ((App)Application.Current).CurrentCAModule.Slot.Split(new char[] { '-' }).Last() });
            ((App)Application.Current).CurrentSocket.SendRequest(request);
            // Polling starts only after the list request, and its replies use the same handler.
            StartRequestStatusTimer();

        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            // Stops polling before unsubscribing. Removing a newly built delegate works because
            // delegates compare equal on target and method.
            StopRequestStatusTimer();
            ((App)Application.Current).CurrentSocket.OnResponseRecieve -= new TDXSocket.OnResponseRecieveEventHandler(OnResponseRecieve);
        }

        private void OnResponseRecieve(object sender, TDXResponse response)
        {
            // Any error reply shows a message box with the command and the device's error text,
            // and none of the command branches below runs.
            if (response.Error.Code != ErrorCode.None)
            {
                string errorMessage = "Error in command " + response.CMD + "\r\r" + response.Error.ErrorMessage;
                PrineriaMessageBox error = new PrineriaMessageBox(_triaxresources.Get("ErrorDialog_Title"), errorMessage, MessageBoxButtons.OK, MessageBoxIcon.Error);
                error.Show();
 
            }
            else
            {

                if (response.CMD == Commands.LoadCAMServiceList)
                {
                    // An empty result leaves the grid and settings exactly as they were.
                    if (response.Result != "")
                    {
                        StringReader reader = new StringReader(response.Result);
                        XmlSerializer mySerializer = new XmlSerializer(typeof(CamServiceList));
                        camServiceList = (CamServiceList)mySerializer.Deserialize(reader);
                        UpdateCmbbxIndex(CardSpeedComboBox, camServiceList.CardSpeed);
                        // Only the exact text "true" selects Scramble, and any other value selects
                        // Descramble.
                        if (camServiceList.UseForScramble == "true")
                            ScrambleRadioButton.IsChecked = true;
                        else
                            DescrambleRadioButton.IsChecked = true;

                        // Only the exact text "false" unchecks CBR, and any other value checks it.
                        if (camServiceList.UseCBR == "false")
                            CamCBR.IsChecked = false;
                        else
                            CamCBR.IsChecked = true;

                        // The grid is bound to the services sorted by name. This OrderBy result is
                        // never null, so the check below enables Submit here.
                        ServiceDatagrid.ItemsSource = camServiceList.Servicelist.OrderBy(s => s.Name);
                        ServiceCount.Text = string.Format(_triaxresources.Get("ServiceList_NoServices"), camServiceList.NoServices);
                        ServiceCount.Visibility = Visibility.Visible;

                        if (ServiceDatagrid.ItemsSource != null)
                        {
                            SubmitButton.IsEnabled = true;
                        }
                        else
                        {
                            SubmitButton.IsEnabled = false;
                        }
                    }
                }

                // A status reply refills the twelve status rows on each poll.
                if (response.CMD == Commands.LoadCAModuleStatus)
                {
                    StringReader reader = new StringReader(response.Result);
                    XmlSerializer mySerializer = new XmlSerializer(typeof(TDXGui.DataModel.CAMStatus));
                    TDXGui.DataModel.CAMStatus camStatus = (TDXGui.DataModel.CAMStatus)mySerializer.Deserialize(reader);
                    UpdateStatusWindow(camStatus);
                }

                // The reply to SubmitButton_Click's save request returns the user to the CA module
                // overview.
                if (response.CMD == Commands.SaveCAMServiceList)
                {
                    if (IsUpdate)
                    {
                        IsUpdate = false;
                        ServiceDatagrid.ItemsSource = null;
                    }
                    NavigationService.Navigate(new Uri("CA-Modules", UriKind.Relative));
                }

                if (response.CMD == Commands.LoadCAModulesList)
                {
                    StringReader reader = new StringReader(response.Result);
                    XmlSerializer mySerializer = new XmlSerializer(typeof(CAModulesList));
                    CAModulesList cAModList = (CAModulesList)mySerializer.Deserialize(reader);
                    try
                    {
                        // Picks the CardIsActiv flag of the entry whose Slot and Unit equal the
                        // current module's. No match gives false through SingleOrDefault. When
                        // more than one entry matches, the exception is swallowed and the previous
                        // value is kept.
                        mCardIsActiv = cAModList.CAModules.Where(c => c.Slot == ((App)Application.Current).CurrentCAModule.Slot && c.Unit == ((App)Application.Current).CurrentCAModule.Unit).Select(c => c.CardIsActiv).SingleOrDefault();
                    }
                    catch (Exception) { };
                    // The MMI button follows the flag, so it tracks each poll.
                    MMIButton.IsEnabled = mCardIsActiv;
                }

            }
        }

        /// <summary>
        /// Selects the first item whose ChannelString equals the value and otherwise falls back to
        /// the first item. An empty list leaves the selection null.
        /// </summary>
        private void UpdateCmbChannel(ComboBox comboBox, string value)
        {
            bool found = false;
            bool first = true;
            ChannelListElement firstItem = null;
            if (comboBox.Items != null)
            {
                foreach (ChannelListElement item in comboBox.Items)
                {
                    if (first)
                    {
                        firstItem = item;
                        first = false;
                    }
                    if (item.ChannelString == value)
                    {
                        found = true;
                        comboBox.SelectedItem = item;
                        break;
                    }
                }
                if (!found)
                {
                    comboBox.SelectedItem = firstItem;
                }
            }

        }

        /// <summary>
        /// Works like UpdateCmbChannel but compares each ComboBoxItem's Content as text.
        /// </summary>
        private void UpdateCmbbx(ComboBox comboBox, string value)
        {
            bool found = false;
            bool first = true;
            ComboBoxItem firstItem = null;
            if (comboBox.Items != null)
            {
                foreach (ComboBoxItem item in comboBox.Items)
                {
                    if (first)
                    {
                        firstItem = item;
                        first = false;
                    }
                    if (item.Content.ToString() == value)
                    {
                        found = true;
                        comboBox.SelectedItem = item;
                        break;
                    }
                }
                if (!found)
                {
                    comboBox.SelectedItem = firstItem;
                }
            }

        }


        /// <summary>
        /// Matches the value against each item's Tag as text, so every item needs a Tag. With no
        /// match, the first item is selected. CardSpeedComboBox is set this way from the service
        /// list reply.
        /// </summary>
        private void UpdateCmbbxIndex(ComboBox comboBox, string value)
        {
            bool found = false;
            bool first = true;
            ComboBoxItem firstItem = null;
                foreach (ComboBoxItem item in comboBox.Items)
                {
                    if (first)
                    {
                        firstItem = item;
                        first = false;
                    }
                    if (item.Tag.ToString() == value)
                    { 
                        found = true;
                        comboBox.SelectedItem = item;
                        break;
                    }
                }
                if (!found)
                {
                    comboBox.SelectedItem = firstItem;
                }

        }


        private void StartRequestStatusTimer()
        {
            // The first tick comes after 500 ms and later ticks every 6000 ms. The callback runs
            // on a thread-pool thread.
            CheckStatusTimer = new Timer(RequestStatus);
            CheckStatusTimer.Change(500, 6000);
        }

        private void StopRequestStatusTimer()
        {
            if (CheckStatusTimer != null)
                CheckStatusTimer.Dispose();
        }

        /// <summary>
        /// Sends two requests on each tick: the status of this module and the whole module list.
        /// Their replies update the status rows and the MMI flag in OnResponseRecieve.
        /// </summary>
        private void RequestStatus(object state)
        {
            TDXRequest request = new TDXRequest();
            request.CMD = Commands.LoadCAModuleStatus;
            request.Params.Add(new Param { Identify = "Unit", Value = ((App)Application.Current).CurrentCAModule.Unit });
            request.Params.Add(new Param { Identify = "Slot", Value = ((App)Application.Current).CurrentCAModule.Slot.Split(new char[]{'-'}).First() });
            request.Params.Add(new Param { Identify = "Cam", Value = ((App)Application.Current).CurrentCAModule.Slot.Split(new char[] { '-' }).Last() });
            ((App)Application.Current).CurrentSocket.SendRequest(request, false);

            request = new TDXRequest();
            request.CMD = Commands.LoadCAModulesList;
            ((App)Application.Current).CurrentSocket.SendRequest(request, false);

        }


		#endregion

		#region PrineriaEvents
		#region buttons
		#region onClick
        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("CA-Modules", UriKind.Relative));
		}

        /// <summary>
        /// Leaves the page only when the last module list reply marked this card active.
        /// </summary>
        private void MMIButton_Click(object sender, RoutedEventArgs e)
        {
            if(mCardIsActiv)
                NavigationService.Navigate(new Uri("CA-Modules MMI", UriKind.Relative));
		}

        /// <summary>
        /// Builds one SaveCAMServiceList request. It carries the unit, slot and cam, then one
        /// ServiceID parameter for each selected service with its NonAVDesc, CamAudioLang and
        /// UseErrorHandling values, then CardSpeed, UseCBR and UseForScramble. Services that are
        /// not selected are left out.
        /// </summary>
        private void SubmitButton_Click(object sender, RoutedEventArgs e)
		{
            if (ServiceDatagrid.ItemsSource != null)
            {

                TDXRequest request = new TDXRequest();
                request.CMD = Commands.SaveCAMServiceList;
                request.Params.Add(new Param { Identify = "Unit", Value = ((App)Application.Current).CurrentCAModule.Unit });
                request.Params.Add(new Param { Identify = "Slot", Value = ((App)Application.Current).CurrentCAModule.Slot.Split(new char[] { '-' }).First() });
                request.Params.Add(new Param { Identify = "Cam", Value = ((App)Application.Current).CurrentCAModule.Slot.Split(new char[] { '-' }).Last() });

                foreach (TDXGui.DataModel.Service s in ServiceDatagrid.ItemsSource)
                {
                    if (s.Selected)
                    {
                        request.Params.Add(
                            new Param { 
                                Identify = "ServiceID",
                                Value = "" + s.Sid,
                                Identify1 = "NonAVDesc",
                                Value1 = s.NonAVDesc,
                                Identify2 = "CamAudioLang",
                                Value2 = s.CamAudioLang,
                                Identify3 = "UseErrorHandling",
                                Value3 = s.UseErrorHandling == true ? "true" : "false"
                            }
                        );
                    }
                }

                if (CardSpeedComboBox.SelectedItem != null)
                    request.Params.Add(new Param { Identify = "CardSpeed", Value =  ((ComboBoxItem)CardSpeedComboBox.SelectedItem).Tag.ToString()});

                request.Params.Add(new Param { Identify = "UseCBR", Value =  CamCBR.IsChecked == true ? "true" : "false"});

                if (ScrambleRadioButton.IsChecked == true)
                    request.Params.Add(new Param { Identify = "UseForScramble", Value = "true" });
                else
                    request.Params.Add(new Param { Identify = "UseForScramble", Value = "false" });


                ((App)Application.Current).CurrentSocket.SendRequest(request);
            }
		}

        /// <summary>
        /// Opens the filter window for the service currently selected in the grid.
        /// </summary>
        private void SetupButtonUnit_Click(object sender, RoutedEventArgs e )
        {
            CAMFilteringWindow camFilterWin = new CAMFilteringWindow((TDXGui.DataModel.Service)ServiceDatagrid.SelectedItem);
            camFilterWin.Closed += new EventHandler(CAMFilteringWindow_Closed);
            camFilterWin.Show();
        }

        /// <summary>
        /// Changes take effect only when the window closes with a true DialogResult. They are
        /// written into the grid's Service object and reach the device only on Submit.
        /// </summary>
        private void CAMFilteringWindow_Closed(object sender, EventArgs e)
        {
            CAMFilteringWindow camFilterWin = (CAMFilteringWindow)sender;
            if (camFilterWin.DialogResult == true)
            {
                string lang = "";
                if (camFilterWin.CamAudioLangCheckbox.IsChecked == true)
                {
                    // The all-audio checkbox takes priority over any languages typed in the list.
                    lang = "ALLAUDIO";
                }
                else
                {
                    // Joins the non-empty language entries, each followed by a comma, so "deu" and
                    // "eng" give "deu,eng,". With no entries the value is "NONE".
                    foreach (AutoCompleteBox acb in camFilterWin.LanguageList.Items)
                    {
                        if (acb.Text.Length > 0)
                        {

                            lang += acb.Text;
                            lang += ",";
                        }
                    }

                    if (lang.Length == 0)
                        lang = "NONE";
                }

                ((TDXGui.DataModel.Service)ServiceDatagrid.SelectedItem).CamAudioLang = lang;

                if (camFilterWin.DescrNonAudioCheckbox.IsChecked == true)
                {
                    ((TDXGui.DataModel.Service)ServiceDatagrid.SelectedItem).NonAVDesc = "true";
                }
                else
                {
                    ((TDXGui.DataModel.Service)ServiceDatagrid.SelectedItem).NonAVDesc = "false";
                }
            }
        }


        /// <summary>
        /// Asks for confirmation with localized Yes/No captions before the module is reset.
        /// </summary>
        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            var buttons = new List<string>();
            buttons.Add(_triaxresources.Get("Neutral_Yes"));
            buttons.Add(_triaxresources.Get("Neutral_No"));

            PrineriaMessageBox confirmResetMsgBox = new PrineriaMessageBox(_triaxresources.Get("CAModules_Confirm_Reset_Header"), _triaxresources.Get("CAModules_Confirm_Reset_Text"), MessageBoxButtons.YesNo, buttons, MessageBoxIcon.Information);
            confirmResetMsgBox.OnMessageBoxClosed += new PrineriaMessageBox.MessageBoxClosedDelegate(ConfirmResetMsgBox_OnMessageBoxClosed);
            confirmResetMsgBox.Show();
        }
        #endregion
        /// <summary>
        /// Only a Yes answer sends ResetModule for this module, marked with ModuleType "CAM".
        /// </summary>
        private void ConfirmResetMsgBox_OnMessageBoxClosed(MessageBoxResult result)
        {
            if (result == MessageBoxResult.Yes)
            {
                TDXRequest request = new TDXRequest();
                request.CMD = Commands.ResetModule;
                request.Params.Add(new Param { Identify = "Unit", Value = ((App)Application.Current).CurrentCAModule.Unit });
                request.Params.Add(new Param { Identify = "Slot", Value = ((App)Application.Current).CurrentCAModule.Slot.Split(new char[] { '-' }).First() });
                request.Params.Add(new Param { Identify = "Cam", Value = ((App)Application.Current).CurrentCAModule.Slot.Split(new char[] { '-' }).Last() });
                request.Params.Add(new Param { Identify = "ModuleType", Value = "CAM" });
                ((App)Application.Current).CurrentSocket.SendRequest(request);
            } 
        }

        /// <summary>
        /// Keeps NoServices in step with the checkboxes and caps the total at 495. At 494, a check
        /// raises the count to 495. At 495, a new check gives 496 &gt; 495, so the box is unchecked
        /// again and a warning is shown.
        /// </summary>
        private void SelectedCheckbox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox chkBox = sender as CheckBox;
            if (chkBox.IsChecked == true )
            {
                if (camServiceList.NoServices + 1 > 495)
                {
                    chkBox.IsChecked = false;
                    PrineriaMessageBox error = new PrineriaMessageBox(_triaxresources.Get("Warning_Dialog_Title"), _triaxresources.Get("Warning_Dialog_Max_Services_Reached"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    error.Show();
                }
                else
                {
                     camServiceList.NoServices += 1;
                }
            }
            else { camServiceList.NoServices -= 1;}
            // The count text is refreshed after every click, including a rejected one.
            ServiceCount.Text = string.Format(_triaxresources.Get("ServiceList_NoServices"), camServiceList.NoServices);
        }
        #endregion
		#endregion
	}
}
