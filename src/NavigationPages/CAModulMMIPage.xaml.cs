/*
 * Runs an interactive menu session with the module at the current unit and slot, using the
 * application's shared socket. Navigating in subscribes to socket responses, sends an enter-menu
 * request and starts a timer that polls the module list. Each menu response for this unit and slot
 * clears MMIStackPanel and rebuilds it as a prompt with an answer box, a list of choice buttons or
 * a text list with OK; a close message navigates back. Button clicks send the answer or chosen
 * index and clear the panel until the next response arrives. Poll results update mCardIsActiv, and
 * leaving the page sends a close message only while the card is active and the menu is still open.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using System.Xml.Serialization;
using TDXGui.DataModel;

namespace TDXGui.NavigationPages
{
    public partial class CAModulMMIPage : BaseNavigationPage
    {
        /// <summary>
        /// Created in OnNavigatedTo and disposed in OnNavigatedFrom; its callback runs on a
        /// thread-pool thread, not the UI thread.
        /// </summary>
        private Timer CheckStatusTimer = null;

        /// <summary>
        /// Set true whenever a request is sent to the module and false when the module sends a
        /// close message; OnNavigatedFrom reads it to decide whether a close message is still
        /// needed.
        /// </summary>
        private bool mMMIOpen = false;

        /// <summary>
        /// Supplies the localized strings used for the error dialog title and the OK and Cancel
        /// button captions.
        /// </summary>
        PrineriaResources _triaxresources = new PrineriaResources();

        /// <summary>
        /// Starts true, so a close message is sent on leaving unless a status poll has reported the
        /// card inactive.
        /// </summary>
        private bool mCardIsActiv = true;

        #region Constructor / Navigation
        /// <summary>
        /// The unit and slot title is filled in on Loaded rather than here, once the page is shown.
        /// </summary>
        public CAModulMMIPage()
        {
            InitializeComponent();
            this.Loaded += CAModulMMIPage_Loaded;
        }

        void CAModulMMIPage_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateGUI();
        }

        /// <summary>
        /// Maps Unit "1" to "Main unit", "2" to "Unit 1" and any other value, including null, to
        /// "Unit 2". Example: Unit "2" with Slot "3-1" shows "Unit 1 - Slot 3-1".
        /// </summary>
        private void UpdateGUI()
        {
            String UnitString;
            if (((App)System.Windows.Application.Current).CurrentCAModule.Unit == "1")
            {
                UnitString = "Main unit";
            }
            else if (((App)System.Windows.Application.Current).CurrentCAModule.Unit == "2")
            {
                UnitString = "Unit 1";
            }
            else
            {
                UnitString = "Unit 2";
            }
            UnitSlotTitel.Text = UnitString + " - Slot " + ((App)System.Windows.Application.Current).CurrentCAModule.Slot;
        }

        /// <summary>
        /// The response handler is attached before the request goes out, so the module's first menu
        /// screen is not missed.
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            ((App)System.Windows.Application.Current).CurrentSocket.OnResponseRecieve += new TDXSocket.OnResponseRecieveEventHandler(OnResponseRecieve);
            TDXRequest tdxrequest = new TDXRequest();
            tdxrequest.CMD = Commands.TransferCAModuleMMI;
            tdxrequest.Params.Add(new Param { Identify = "Unit", Value = ((App)System.Windows.Application.Current).CurrentCAModule.Unit });
            // Slot holds "slot-cam": "3-1" gives Slot "3" and Cam "1". Without a dash both First
            // and Last return the whole string, so "4" sends Slot "4" and Cam "4".
            tdxrequest.Params.Add(new Param { Identify = "Slot", Value = ((App)System.Windows.Application.Current).CurrentCAModule.Slot.Split(new char[] { '-' }).First() });
            tdxrequest.Params.Add(new Param { Identify = "Cam", Value = ((App)System.Windows.Application.Current).CurrentCAModule.Slot.Split(new char[] { '-' }).Last() });
	        tdxrequest.Params.Add(new Param { Identify = "MMIData", Value = new MmiEnterMenu().ToString() });
            ((App)System.Windows.Application.Current).CurrentSocket.SendRequest(tdxrequest);
            // Marks the session open so leaving the page sends a close message.
            mMMIOpen = true;
            StartRequestStatusTimer();
        }

        /// <summary>
        /// The handler is removed and the timer stopped before the close request is sent, so no
        /// reply or poll result reaches this page after it has been left.
        /// </summary>
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            ((App)System.Windows.Application.Current).CurrentSocket.OnResponseRecieve -= OnResponseRecieve;
            StopRequestStatusTimer();
            TDXRequest tdxrequest = new TDXRequest();
            // A close message is sent only when the card is still active and the module has not
            // already closed the menu itself.
            if(mCardIsActiv && mMMIOpen)
            {
                tdxrequest.CMD = Commands.TransferCAModuleMMI;
                tdxrequest.Params.Add(new Param { Identify = "Unit", Value = ((App)System.Windows.Application.Current).CurrentCAModule.Unit });
                tdxrequest.Params.Add(new Param { Identify = "Slot", Value = ((App)System.Windows.Application.Current).CurrentCAModule.Slot.Split(new char[] { '-' }).First() });
                tdxrequest.Params.Add(new Param { Identify = "Cam", Value = ((App)System.Windows.Application.Current).CurrentCAModule.Slot.Split(new char[] { '-' }).Last() });
                tdxrequest.Params.Add(new Param { Identify = "MMIData", Value = new MmiMessageClose().ToString() });
                ((App)System.Windows.Application.Current).CurrentSocket.SendRequest(tdxrequest);
            }
        }
        #endregion

        #region Status Update Timer
        private void StartRequestStatusTimer()
        {
            // The timer is created without a due time, so it does not fire until Change sets the
            // schedule.
            CheckStatusTimer = new Timer(new TimerCallback(RequestStatus));
            // The first poll runs 500 ms after navigation, then every 6000 ms.
            CheckStatusTimer.Change(500, 6000);
        }

        /// <summary>
        /// Disposing stops further callbacks; if the page never navigated in, the field is still
        /// null and nothing is done.
        /// </summary>
        private void StopRequestStatusTimer()
        {
            if (CheckStatusTimer != null)
            {
                CheckStatusTimer.Dispose();
            }
        }

        /// <summary>
        /// Asks for the full module list; OnResponseRecieve reads the reply to find out whether the
        /// current card is still active.
        /// </summary>
        private void RequestStatus(object state)
        {
            TDXRequest CAModuleRequest = new TDXRequest();
            CAModuleRequest.CMD = Commands.LoadCAModulesList;
            ((App)System.Windows.Application.Current).CurrentSocket.SendRequest(CAModuleRequest, false);
        }
        #endregion

        #region FindControl
        /// <summary>
        /// Depth-first search of the visual tree for an element whose runtime type is exactly
        /// targetType (subclasses do not match) and whose Name equals ControlName. It returns null
        /// if nothing matches or parent is null.
        /// </summary>
        private T FindControl<T>(UIElement parent, Type targetType, string ControlName)
              where T : FrameworkElement
        {
            T ResultElement = null;
            if (parent == null)
                return null;

            if (parent.GetType() == targetType)
            {
                T result = (T)parent;
                if (result.Name == ControlName)
                {
                    return (T)parent;
                }
            }

            // Needed because the OK button sits inside a nested StackPanel, not directly in
            // MMIStackPanel.
            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i) as UIElement;

                // The matching subtree is searched a second time to get the result, and the loop
                // stops at the first child that contains a match.
                if (FindControl<T>(child, targetType, ControlName) != null)
                {
                    ResultElement = FindControl<T>(child, targetType, ControlName);
                    break;
                }
            }

            return ResultElement;
        }
        #endregion

        #region Event Handling
        /// <summary>
        /// Handles every response on the shared socket. An error response of any command shows a
        /// dialog and ends handling, so none of the branches below runs for it.
        /// </summary>
        private void OnResponseRecieve(object sender, TDXResponse response)
        {
            if (response.Error.Code != 0)
            {
                String ErrorMessage = "Error in command " + response.CMD + "\r\r" + response.Error.ErrorMessage;
                MessageBoxControl.PrineriaMessageBox MessageBox = new MessageBoxControl.PrineriaMessageBox(_triaxresources.Get("ErrorDialog_Title"), ErrorMessage, MessageBoxControl.MessageBoxButtons.OK, MessageBoxControl.MessageBoxIcon.Error);
                MessageBox.Show();

                return;
            }
            // Reply to an enter, answer or selection request: the XML result carries the module's
            // address and one message object whose runtime type selects the screen to build.
            if (response.CMD == Commands.TransferCAModuleMMI)
            {
                StringReader stringReader = new StringReader(response.Result);
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(CAMMMIResult));
                CAMMMIResult result = (CAMMMIResult)xmlSerializer.Deserialize(stringReader);

                // Replies for another module are ignored. The whole Slot string is compared,
                // including the "-cam" part.
                if (result.CAModule.Unit == ((App)System.Windows.Application.Current).CurrentCAModule.Unit && result.CAModule.Slot == ((App)System.Windows.Application.Current).CurrentCAModule.Slot)
                {
                    // The module has ended the session: mMMIOpen is cleared so OnNavigatedFrom
                    // does not send a second close.
                    if (result.Message is MmiMessageClose)
                    {
                        mMMIOpen = false;
                        NavigationService.Navigate(new Uri("CA-Modules setup", UriKind.Relative));
                    }
                    else if (result.Message is MmiMessageEnq)
                    {
                        // Enquiry screen: a prompt, one answer box and an OK/Cancel row.
                        MmiMessageEnq Enq = (MmiMessageEnq)result.Message;

                        MMIStackPanel.Children.Clear();

                        MMIStackPanel.Children.Add(new TextBlock() { Text = Enq.EnqText, Style = (Style)System.Windows.Application.Current.Resources["PrineriaMMIBottomTitleTextStyle"] });

                        StackPanel InputPanel = new StackPanel() { Orientation = System.Windows.Controls.Orientation.Vertical, Margin = new Thickness(0, 10, 0, 10) };

                        // BlindAnswer selects a PasswordBox, which hides what is typed; otherwise
                        // a plain TextBox is used. Both are named "AnswerText", because
                        // PasswordButton_Click finds the box by that name among the panel's direct
                        // children.
                        if (Enq.BlindAnswer)
                        {
                            PasswordBox PasswordAnswer = new PasswordBox();

                            PasswordAnswer.Name = "AnswerText";
                            PasswordAnswer.Margin = new Thickness(0, 10, 0, 10);
                            PasswordAnswer.Style = (Style)System.Windows.Application.Current.Resources["PrineriaPasswordBoxStyle"];
                            // With a fixed answer length, MaxLength caps input, and the KeyUp
                            // handler enables OK only once that many characters have been typed.
                            if (Enq.AnswerTextLength != null)
                            {
                                PasswordAnswer.MaxLength = Enq.AnswerTextLength.Value;
                                PasswordAnswer.KeyUp += passwordtextBox_KeyUp;
                            }
                            MMIStackPanel.Children.Add(PasswordAnswer);
                        }
                        else
                        {
                            TextBox TextAnswer = new TextBox();

                            TextAnswer.Name = "AnswerText";
                            TextAnswer.Style = (Style)System.Windows.Application.Current.Resources["PrineriaTextBoxStyle"];
                            TextAnswer.Margin = new Thickness(0,10,0,10);
                            if (Enq.AnswerTextLength != null)
                            {
                                TextAnswer.MaxLength = Enq.AnswerTextLength.Value;
                                TextAnswer.KeyUp += passwordtextBox_KeyUp;
                            }
                            MMIStackPanel.Children.Add(TextAnswer);
                        }

                        // FindControl looks for the name "PasswordButton". Tag 1 tells
                        // PasswordButton_Click that OK was pressed.
                        Button EnterButton = new Button();
                        EnterButton.Name = "PasswordButton";
                        EnterButton.Content = String.Format(_triaxresources.Get("Neutral_OK"));
                        EnterButton.Tag = 1;
                        EnterButton.Style = (Style)System.Windows.Application.Current.Resources["PrineriaButton"];
                        EnterButton.Height = 28;
                        EnterButton.Width = 80;
                        EnterButton.Margin = new Thickness(10, 0, 10, 0);
                        // With no required length, OK is usable at once. Otherwise it starts
                        // disabled until the KeyUp check passes.
                        EnterButton.IsEnabled = Enq.AnswerTextLength == null;
                        EnterButton.Click += this.PasswordButton_Click;

                        InputPanel.Children.Add(EnterButton);

                        Button CancelButton = new Button();
                        CancelButton.Content = String.Format(_triaxresources.Get("Neutral_Cancel"));
                        // Tag 0 means Cancel in PasswordButton_Click.
                        CancelButton.Tag = 0;
                        CancelButton.Click += this.PasswordButton_Click;
                        CancelButton.Height = 28;
                        CancelButton.Width = 120;
                        CancelButton.Margin = new Thickness(10, 0, 10, 0);
                        CancelButton.Style = (Style)System.Windows.Application.Current.Resources["PrineriaButton"];

                        InputPanel.Children.Add(CancelButton);

                        MMIStackPanel.Children.Add(InputPanel);
                    }
                    else if (result.Message is MmiMessageMenu)
                    {
                        // Menu screen: title, subtitle, one button per choice, bottom text and a
                        // Cancel button.
                        MmiMessageMenu Menu = (MmiMessageMenu)result.Message;

                        MMIStackPanel.Children.Clear();

                        MMIStackPanel.Children.Add(new TextBlock() { Text = Menu.TitleText, Style = (Style)System.Windows.Application.Current.Resources["PrineriaMMITitleTextStyle"] });

                        MMIStackPanel.Children.Add(new TextBlock() { Text = Menu.SubTitleText, Style = (Style)System.Windows.Application.Current.Resources["PrineriaMMISubTitleTextStyle"] });

                        for (int i = 0; i < Menu.ChoiceList.Count; ++i)
                        {
                            string Choice = Menu.ChoiceList[i];
                            Button button = new Button();
                            button.Content = Choice;
                            // Choice tags are 1-based: the third entry gets Tag 3, which
                            // SelectionButton_Click sends as SelectedMenu 3.
                            button.Tag = (i + 1);
                            button.Click += this.SelectionButton_Click;
                            button.Style = (Style)System.Windows.Application.Current.Resources["PrineriaButton"];
                            button.Height = 28;
                            button.Margin = new Thickness(0, 10, 0, 10);
                            MMIStackPanel.Children.Add(button);
                        }
                        MMIStackPanel.Children.Add(new TextBlock() { Text = Menu.BottomText, Style = (Style)System.Windows.Application.Current.Resources["PrineriaMMIBottomTitleTextStyle"] });

                        Button CancelButton2 = new Button();
                        CancelButton2.Content = String.Format(_triaxresources.Get("Neutral_Cancel"));
                        // Tag 0 is sent as SelectedMenu 0 for cancel.
                        CancelButton2.Tag = 0;
                        CancelButton2.Click += this.SelectionButton_Click;
                        CancelButton2.Height = 28;
                        CancelButton2.Width = 120;
                        CancelButton2.Margin = new Thickness(0, 10, 0, 10);
                        CancelButton2.Style = (Style)System.Windows.Application.Current.Resources["PrineriaButton"];

                        MMIStackPanel.Children.Add(CancelButton2);
                    }
                    else if (result.Message is MmiMessageMenuList)
                    {
                        // List screen: the items are shown only as text, and the single OK button
                        // is the only way to respond.
                        MmiMessageMenuList MenuList = (MmiMessageMenuList)result.Message;

                        MMIStackPanel.Children.Clear();

                        MMIStackPanel.Children.Add(new TextBlock() { Text = MenuList.TitleText, Style = (Style)System.Windows.Application.Current.Resources["PrineriaMMITitleTextStyle"] });

                        MMIStackPanel.Children.Add(new TextBlock() { Text = MenuList.SubTitleText, Style = (Style)System.Windows.Application.Current.Resources["PrineriaMMISubTitleTextStyle"] });

                        foreach (string ChoiceText in MenuList.TextList)
                        {
                            MMIStackPanel.Children.Add(new TextBlock() { Text = ChoiceText, Style = (Style)System.Windows.Application.Current.Resources["PrineriaMMITextStyle"] });
                        }
                        
                        MMIStackPanel.Children.Add(new TextBlock() { Text = MenuList.BottomText, Style = (Style)System.Windows.Application.Current.Resources["PrineriaMMIBottomTitleTextStyle"] });

                        Button OkayButton = new Button();
                        OkayButton.Content = String.Format(_triaxresources.Get("Neutral_OK"));
                        // OK on a list screen sends SelectedMenu 0 through SelectionButton_Click,
                        // the same value a menu's Cancel sends.
                        OkayButton.Tag = 0;
                        OkayButton.Margin = new Thickness(0, 10, 0, 10);
                        OkayButton.Click += this.SelectionButton_Click;
                        OkayButton.Width = 120;
                        OkayButton.Height = 28;

                        OkayButton.Style = (Style)System.Windows.Application.Current.Resources["PrineriaButton"];
                        
                        MMIStackPanel.Children.Add(OkayButton);
                    }
                }
            }
            // Reply to the timer poll; this branch also runs when no menu screen is shown.
            if (response.CMD == Commands.LoadCAModulesList)
            {
                StringReader stringReader = new StringReader(response.Result);
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(CAModulesList));
                CAModulesList CAModuleList = (CAModulesList)xmlSerializer.Deserialize(stringReader);

                // SingleOrDefault yields false when no entry matches unit and slot, so a module
                // missing from the list counts as inactive. It throws if more than one entry
                // matches.
                mCardIsActiv = CAModuleList.CAModules.Where(c => c.Slot == ((App)System.Windows.Application.Current).CurrentCAModule.Slot && c.Unit == ((App)System.Windows.Application.Current).CurrentCAModule.Unit).Select(c => c.CardIsActiv).SingleOrDefault();
                // An inactive card closes the page. Because mCardIsActiv is now false,
                // OnNavigatedFrom sends no close message.
                if (!mCardIsActiv) 
                {
                    closePage();
                }
            }
        }

        /// <summary>
        /// OK is enabled only when the typed length equals MaxLength exactly. Example: MaxLength 4
        /// leaves OK disabled with "123" and enables it with "1234". Only text or password boxes
        /// with a required length get this handler.
        /// </summary>
        private void passwordtextBox_KeyUp(object sender, KeyEventArgs e)
        {
            Button PasswordButton = this.FindControl<Button>(MMIStackPanel, typeof(Button), "PasswordButton");
            if (PasswordButton == null)
            {
                // Reached if the panel no longer holds the OK button, for example after it has
                // been cleared.
                throw new Exception("Error no PasswordButton");
            }
            if(sender is PasswordBox)
            {
                PasswordBox PasswordAnswer = sender as PasswordBox;
                PasswordButton.IsEnabled = PasswordAnswer.MaxLength == PasswordAnswer.Password.Length;
            }
            else if(sender is TextBox)
            {
                TextBox textAnswer = sender as TextBox;
                PasswordButton.IsEnabled = textAnswer.MaxLength == textAnswer.Text.Length;
            }
            else
            {
                throw new Exception("Error sender not PasswordBox or TextBox");
            }
        }

        private void PasswordButton_Click(object sender, RoutedEventArgs e)
        {
            // The Tag was set as a boxed int when the button was built; the cast throws for any
            // other Tag type.
            int ButtonTag = (int)((Button)sender).Tag;

            MmiMessageAnsw Answer = new MmiMessageAnsw();
            switch (ButtonTag)
            {
                case 1: // OK pressed
                    // Single throws unless exactly one direct child of MMIStackPanel is a Control
                    // named "AnswerText"; the enquiry screen adds exactly one.
                    Control AnswerControl = MMIStackPanel.Children.Where(c => c is Control && ((Control)c).Name == "AnswerText").Select(c => (Control)c).Single();
                    Answer.Answer = true;
                    if (AnswerControl is PasswordBox)
                    {
                        Answer.AnswerText = ((PasswordBox)AnswerControl).Password;
                    }
                    else if(AnswerControl is TextBox)
                    {
                        Answer.AnswerText = ((TextBox)AnswerControl).Text;
                    }
                    else
                    {
                        throw new Exception("Bad AnswerControl");
                    }
                    break;
                // Cancel sends Answer false with no answer text.
                case 0: // Cancel pressed
                    Answer.Answer = false;
                    break;
                default:
                    throw new Exception("Bad tag number");
            }
            // The reply goes to the same unit, slot and cam that opened the session.
            TDXRequest tdxrequest = new TDXRequest();
            tdxrequest.CMD = Commands.TransferCAModuleMMI;
            tdxrequest.Params.Add(new Param { Identify = "Unit", Value = ((App)System.Windows.Application.Current).CurrentCAModule.Unit });
            tdxrequest.Params.Add(new Param { Identify = "Slot", Value = ((App)System.Windows.Application.Current).CurrentCAModule.Slot.Split(new char[] { '-' }).First() });
            tdxrequest.Params.Add(new Param { Identify = "Cam", Value = ((App)System.Windows.Application.Current).CurrentCAModule.Slot.Split(new char[] { '-' }).Last() });
            tdxrequest.Params.Add(new Param { Identify = "MMIData", Value = Answer.ToString() });
            ((App)System.Windows.Application.Current).CurrentSocket.SendRequest(tdxrequest);
            // The session stays open until the module sends a close message.
            mMMIOpen = true;
            // Clearing the panel removes the buttons, so they cannot be clicked again; the next
            // screen appears when the module replies.
            MMIStackPanel.Children.Clear();
        }

        /// <summary>
        /// Used by the menu choice buttons, the menu's Cancel and the list's OK; the button's Tag
        /// is sent unchanged as SelectedMenu.
        /// </summary>
        private void SelectionButton_Click(object sender, RoutedEventArgs e)
        {
            Control buttonSender = sender as Control;

            int ButtonTag = (int)buttonSender.Tag;

            TDXRequest tdxrequest = new TDXRequest();
            tdxrequest.CMD = Commands.TransferCAModuleMMI;
            tdxrequest.Params.Add(new Param { Identify = "Unit", Value = ((App)System.Windows.Application.Current).CurrentCAModule.Unit });
            tdxrequest.Params.Add(new Param { Identify = "Slot", Value = ((App)System.Windows.Application.Current).CurrentCAModule.Slot.Split(new char[] { '-' }).First() });
            tdxrequest.Params.Add(new Param { Identify = "Cam", Value = ((App)System.Windows.Application.Current).CurrentCAModule.Slot.Split(new char[] { '-' }).Last() });
            tdxrequest.Params.Add(new Param { Identify = "MMIData", Value = new MmiMessageMenuAnsw { SelectedMenu = ButtonTag }.ToString() });
            ((App)System.Windows.Application.Current).CurrentSocket.SendRequest(tdxrequest);
            mMMIOpen = true;
            MMIStackPanel.Children.Clear();
        }
        #endregion

        #region Update GUI
        /// <summary>
        /// Selects the first item whose ChannelString equals value, or the first item when none
        /// matches. An empty combo box ends up with SelectedItem null. The foreach cast throws if
        /// an item is not a ChannelListElement.
        /// </summary>
        private void UpdateCmbChannel(ComboBox comboBox, String value)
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
        /// Same selection rule, matching each ComboBoxItem's Content text. Example: items "A", "B"
        /// with value "C" selects "A".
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
        /// Same rule, matching the Tag text of each ComboBoxItem. There is no null check, so an
        /// item with a null Tag throws.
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
        #endregion

        #region Event Handling
        /// <summary>
        /// Navigating away raises OnNavigatedFrom, which unsubscribes, stops polling and may send a
        /// close message.
        /// </summary>
        private void closePage()
        {
            NavigationService.Navigate(new Uri("CA-Modules setup", UriKind.Relative));
        }

        /// <summary>
        /// The back button goes through the same path as a close from the module or an inactive
        /// card.
        /// </summary>
        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            closePage();
        }
        #endregion
    }
}
