/*
 * Edits the multicast address, port and RTP flag of the IP output chosen application-wide in
 * CurrentIPOutput, and talks to the backend through the shared socket. On arrival the page
 * subscribes to socket replies, requests the output and starts a status poll, and
 * OnResponseRecieve dispatches every reply by its command. Polling runs as a chain: each timer
 * fires once, disposes itself and sends LoadIPStatus, and the status reply starts the next timer.
 * Submit validates the input and then sends SaveIPOutput. Its reply supplies the Ipix for any
 * queued SaveIPServices request, and the page returns to Backends after the last save reply.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Xml.Serialization;
using MessageBoxControl;
using SLControls;
using TDXGui.DataModel;
using TDXGui.Dialogs;
using System.Windows.Media;

namespace TDXGui.NavigationPages
{
	public partial class IPOutputsSetupPage : BaseNavigationPage
	{
		#region Filedeclarations
		PrineriaResources _triaxresources = new PrineriaResources();
		/// <summary>
		/// Holds the most recently created one-shot status timer, which OnNavigatedFrom disposes
		/// when the page is left.
		/// </summary>
		private Timer CheckStatusTimer;
		
		/// <summary>
		/// Service list cached from the first LoadIPServiceList reply, so later Choose clicks
		/// reopen the window without asking the backend again.
		/// </summary>
		private IPServiceList ipservicelist;
		private bool CanUpdateSubmitButton;
		/// <summary>
		/// SaveIPServices request built when the service window is confirmed. It is sent only after
		/// the SaveIPOutput reply, with the Ipix from that reply.
		/// </summary>
		private TDXRequest currentSelectedOutputServiceListrequest;
		/// <summary>
		/// Output read from the LoadIPOutput reply; the address check uses its reserved address and
		/// its list of used address pairs.
		/// </summary>
		private IPOutput ipOutput;
		SelectObject currentSelect = new SelectObject();
		#endregion

		/// <summary>
		/// The title is built from the application-wide CurrentIPOutput, so that output must be set
		/// before this page is created.
		/// </summary>
		public IPOutputsSetupPage()
		{
			InitializeComponent();
			DataContext = this;
			ClearStatusWindow();
			UpdateGUI();			
		}
		#region DisplayValues
		private void ClearStatusWindow()
		{
			Label1.Text = "";
			Value1.Text = "";
			Label2.Text = "";
			Value2.Text = "";
			Label3.Text = "";
			Value3.Text = "";
			Label4.Text = "";
			Value4.Text = "";
			Label5.Text = "";
			Value5.Text = "";
			Label6.Text = "";
			Value6.Text = "";
			Label7.Text = "";
			Value7.Text = "";
			Label8.Text = "";
			Value8.Text = "";
			Label9.Text = "";
			Value9.Text = "";
			Label10.Text = "";
			Value10.Text = "";
			Label11.Text = "";
			Value11.Text = "";
			Label12.Text = "";
			Value12.Text = "";
		}
		/// <summary>
		/// Fills the label/value rows in list order, starting at row 1. The loop stops after row
		/// 11, so with 15 status entries rows 1 to 11 are filled and row 12 keeps its text. Rows
		/// beyond a shorter list keep their earlier text, since only the constructor clears them.
		/// </summary>
		private void UpdateStatusWindow(IPStatus backendstatus)
		{
			int ctr = 1;
			TextBlock lbl;
			TextBlock val;

			foreach (Status status in backendstatus.StatusList)
			{
				lbl = (TextBlock)FindName("Label" + ctr);
				val = (TextBlock) FindName("Value" + ctr);
				lbl.Text = status.Label;
				val.Text = status.Value;
				ctr++;
				if (ctr > 11)
				{
					break;
				}
			}
			PayloadStackPanel.Visibility = Visibility.Collapsed;
		}
		#endregion

		#region Socket communication
		/// <summary>
		/// Subscribes to socket replies and asks for the selected output by unit, link, output
		/// order and Ipix. It then starts the status poll, whose first request goes out 5 seconds
		/// later.
		/// </summary>
		protected override void OnNavigatedTo(NavigationEventArgs e)
		{			
			BackendTypeTitel.Text = " ";			
			RTPStackPanel.Visibility = Visibility.Collapsed;			
			// Reset buttons have to be turned off when the page is loaded.
			DefaultButton.Visibility = Visibility.Collapsed;
			ResetButton.Visibility = Visibility.Collapsed;
			PayloadStackPanel.Visibility = Visibility.Collapsed;
			((App)Application.Current).CurrentSocket.OnResponseRecieve += OnResponseRecieve;
			TDXRequest request = new TDXRequest();
			request.CMD = Commands.LoadIPOutput;
			request.Params.Add(new Param() { Identify = "Unit", Value = ((App)Application.Current).CurrentIPOutput.Unit });
			request.Params.Add(new Param() { Identify = "Link", Value = ((App)Application.Current).CurrentIPOutput.Link });
			request.Params.Add(new Param() { Identify = "Output", Value = ((App)Application.Current).CurrentIPOutput.Order });
			request.Params.Add(new Param() { Identify = "Ipix", Value = ((App)Application.Current).CurrentIPOutput.Ipix });
			((App)Application.Current).CurrentSocket.SendRequest(request);
			StartRequestStatusTimer();
		}

		/// <summary>
		/// Every backend reply arrives here and is handled by its command. An error reply only
		/// shows a message box and returns, so no command branch runs. For a LoadIPStatus reply
		/// this means no new timer is started and polling stops.
		/// </summary>
		private void OnResponseRecieve(object sender, TDXGui.DataModel.TDXResponse response)
		{
			if (response.Error.Code != ErrorCode.None)
			{
				string msg = "Error in command " + response.CMD + "\r" + "\r" + response.Error.ErrorMessage;
				List<string> btns = new List<string>();
				btns.Add(_triaxresources.Get("Neutral_OK"));
				PrineriaMessageBox dlg = new PrineriaMessageBox(_triaxresources.Get("ErrorDialog_Title"), msg, MessageBoxButtons.Ok, btns, MessageBoxIcon.Error);
				dlg.Show();
				return;
			}

			if (response.CMD == Commands.LoadIPOutput)
			{
				// The reply holds the output as XML. Its RTP flag is a string, and only "True"
				// checks the checkbox.
				StringReader sr = new StringReader(response.Result);
				XmlSerializer ser = new XmlSerializer(typeof(DataModel.IPOutput));
				ipOutput = (DataModel.IPOutput)ser.Deserialize(sr);
				RTPEnableCheckBox.IsChecked = ipOutput.RTP == "True";
				IPAddressTextBox.Text = ipOutput.IP;
				IPPortTextBox.Text = ipOutput.Port;
				// The Submit text is turned red only after an output has loaded, so a Default
				// click before that leaves it unchanged. Submit itself waits for the output too,
				// because its address check reads the reserved and used lists from it.
				CanUpdateSubmitButton = true;
				SubmitButton.IsEnabled = true;
			}
			// The reply carries the new Ipix wrapped in <Ipix> tags; stripping the tags gives the
			// value stored on the application-wide output.
			if (response.CMD == TDXGui.DataModel.Commands.SaveIPOutput)
			{
				((App)Application.Current).CurrentIPOutput.Ipix = response.Result.Replace("<Ipix>", "").Replace("</Ipix>", "");

				// We have to save IPservices too					
				if (currentSelectedOutputServiceListrequest != null)
				{
					// The queued services request was built with the Ipix known when the services
					// were chosen, so its Ipix parameter is replaced by the one just returned
					// before it is sent. Navigation back to Backends then waits for the
					// SaveIPServices reply.
					currentSelectedOutputServiceListrequest.Params.First(p => p.Identify == "Ipix").Value = ((App)Application.Current).CurrentIPOutput.Ipix;
					((App)Application.Current).CurrentSocket.SendRequest(currentSelectedOutputServiceListrequest);
				}
				else
				{
					NavigationService.Navigate(new Uri("Backends", UriKind.Relative));
				}
			}
			if (response.CMD == TDXGui.DataModel.Commands.SaveIPServices)
			{
				NavigationService.Navigate(new Uri("Backends", UriKind.Relative));
			}

			if (response.CMD == TDXGui.DataModel.Commands.LoadIPStatus)
			{
				// Each status reply starts a fresh timer, so the next request goes out 5 seconds
				// after this reply and only one request is pending at a time.
				StartRequestStatusTimer();
				StringReader sr = new StringReader(response.Result);
				XmlSerializer ser = new XmlSerializer(typeof(IPStatus));
				IPStatus status = (IPStatus)ser.Deserialize(sr);
				UpdateStatusWindow(status);
			}
			if (response.CMD == Commands.LoadIPServiceList)
			{
				StringReader sr = new StringReader(response.Result);
				XmlSerializer ser = new XmlSerializer(typeof(IPServiceList));
				// Caching the list lets ChooseButton_Click open the window directly next time.
				ipservicelist = (IPServiceList)ser.Deserialize(sr);
				ShowIPServiceListWindow();
			}
		}
		
		/// <summary>
		/// Closing the window calls BackendServiceListWindow_Closed, which turns the selection into
		/// the queued services request.
		/// </summary>
		private void ShowIPServiceListWindow()
		{
			OutputServiceListWindow bl = new OutputServiceListWindow(ipservicelist);
			bl.Closed += BackendServiceListWindow_Closed;
			bl.Show();
		}
		/// <summary>
		/// Disposes the current status timer and unsubscribes, so replies that arrive after the
		/// page is left are no longer handled here. OnNavigatedTo subscribes again on return.
		/// </summary>
		protected override void OnNavigatedFrom(NavigationEventArgs e)
		{
			base.OnNavigatedFrom(e);
			if (CheckStatusTimer != null)
				CheckStatusTimer.Dispose();
			((App)Application.Current).CurrentSocket.OnResponseRecieve -= OnResponseRecieve;
		}
		#endregion

		#region Gui
		private void UpdateGUI()
		{
			string unit;
			// Units "1" and "2" get their own names, and any other value is titled "Unit 2". For
			// example, unit "2", link "3" and order "1" give "Unit 1 - Link 3 - Output 1".
			if (((App)Application.Current).CurrentIPOutput.Unit == "1")
			{
				unit = "Main unit";
			}
			else if (((App)Application.Current).CurrentIPOutput.Unit == "2")
			{
				unit = "Unit 1";
			}
			else
			{
				unit = "Unit 2";
			}

			UnitSlotTitel.Text = unit + " - Link " + ((App)Application.Current).CurrentIPOutput.Link + " - Output " + ((App)Application.Current).CurrentIPOutput.Order;
		}
		#endregion
		#region UserInput
		private void BackButton_Click(object sender, RoutedEventArgs e)
		{
			NavigationService.Navigate(new Uri("Backends", UriKind.Relative));
		}
		/// <summary>
		/// Without a cached list this only sends LoadIPServiceList; the window opens when the reply
		/// arrives in OnResponseRecieve.
		/// </summary>
		private void ChooseButton_Click(object sender, RoutedEventArgs e)
		{
			currentSelect.InputType = "Services";
			if (ipservicelist != null)
			{
				ShowIPServiceListWindow();
			}
			else
			{
				TDXRequest request = new TDXRequest();
				request.CMD = Commands.LoadIPServiceList;
				request.Params.Add(new Param() { Identify = "Unit", Value = ((App)Application.Current).CurrentIPOutput.Unit });
				request.Params.Add(new Param() { Identify = "Link", Value = ((App)Application.Current).CurrentIPOutput.Link });
				request.Params.Add(new Param() { Identify = "Ipix", Value = ((App)Application.Current).CurrentIPOutput.Ipix });
				((App)Application.Current).CurrentSocket.SendRequest(request);
			}
		}
		/// <summary>
		/// Only a confirmed window replaces the queued request, and each selected service adds one
		/// ServiceID parameter. With none selected, the request still goes out without any
		/// ServiceID. A cancelled window keeps any earlier request.
		/// </summary>
		private void BackendServiceListWindow_Closed(object sender, System.EventArgs e)
		{
			OutputServiceListWindow bl = (OutputServiceListWindow)sender;
			if (bl.DialogResult == true)
			{
				currentSelectedOutputServiceListrequest = new TDXRequest();
				currentSelectedOutputServiceListrequest.CMD = TDXGui.DataModel.Commands.SaveIPServices;
				currentSelectedOutputServiceListrequest.Params.Add(new Param() { Identify = "Unit", Value = ((App)Application.Current).CurrentIPOutput.Unit });
				currentSelectedOutputServiceListrequest.Params.Add(new Param() { Identify = "Link", Value = ((App)Application.Current).CurrentIPOutput.Link });
				currentSelectedOutputServiceListrequest.Params.Add(new Param() { Identify = "Ipix", Value = ((App)Application.Current).CurrentIPOutput.Ipix });
				System.Collections.IEnumerable items = bl.ServiceDatagrid.ItemsSource;
				foreach (Service item in items)
				{
					if (item.Selected)
					{
						currentSelectedOutputServiceListrequest.Params.Add(new Param() { Identify = "ServiceID", Value = item.Sid.ToString() });
					}
				}
			}
		}
		#endregion
		#region Timers
		private void StartRequestStatusTimer()
		{
			// The single-argument Timer constructor passes the timer itself as the state, which
			// RequestStatus relies on to dispose it.
			CheckStatusTimer = new Timer(RequestStatus);
			// The timer is due after 5000 ms with a 5000 ms period, but the callback disposes it
			// on its first run, so each timer sends one request.
			CheckStatusTimer.Change(5000, 5000);
		}
		/// <summary>
		/// Runs on a thread-pool thread. It disposes its own timer and sends LoadIPStatus, and the
		/// reply handler creates the next timer.
		/// </summary>
		private void RequestStatus(object state)
		{
			Timer x = (Timer)state;
			x.Dispose();

			TDXRequest request = new TDXRequest();
			request.CMD = TDXGui.DataModel.Commands.LoadIPStatus;
			request.Params.Add(new Param() { Identify = "Unit", Value = ((App)Application.Current).CurrentIPOutput.Unit });
			request.Params.Add(new Param() { Identify = "Link", Value = ((App)Application.Current).CurrentIPOutput.Link });
			request.Params.Add(new Param() { Identify = "Ipix", Value = ((App)Application.Current).CurrentIPOutput.Ipix });
			((App)Application.Current).CurrentSocket.SendRequest(request);
		}
		#endregion

		#region SubmitButton

		/// <summary>
		/// The address is checked before the port and only the first failure is reported; both must
		/// pass before SaveIPOutput is sent.
		/// </summary>
		private void SubmitButton_Click(object sender, RoutedEventArgs e)
		{
			string errorMsg;
			if (!validateIPAdress(IPAddressTextBox.Text, out errorMsg))
			{
				PrineriaMessageBox dlg = new PrineriaMessageBox(_triaxresources.Get("ErrorDialog_Title"),
				                                          errorMsg, MessageBoxButtons.Ok,
				                                          MessageBoxIcon.Error);
				dlg.Show();
				return;
			}
			
			if (!validateIPPort(IPPortTextBox.Text))
			{
				PrineriaMessageBox dlg = new PrineriaMessageBox(_triaxresources.Get("ErrorDialog_Title"),
				                                          _triaxresources.Get("FrontendsSetup_IPPort_invalid"), MessageBoxButtons.Ok,
				                                          MessageBoxIcon.Error);
				dlg.Show();
				return;
			}
			SubmitButton_Click_OK();
		}

		private void ConfirmSubmitMsgBox_OnMessageBoxClosed(MessageBoxResult result)
		{
			if (result == MessageBoxResult.Yes)
			{
				SubmitButton_Click_OK();
			}
		}

		private void SubmitButton_Click_OK()
		{
			TDXRequest request = new TDXRequest();
			request.CMD = TDXGui.DataModel.Commands.SaveIPOutput;
			request.Params.Add(new Param() { Identify = "Unit", Value = ((App)Application.Current).CurrentIPOutput.Unit });
			request.Params.Add(new Param() { Identify = "Link", Value = ((App)Application.Current).CurrentIPOutput.Link });
			request.Params.Add(new Param() { Identify = "Ipix", Value = ((App)Application.Current).CurrentIPOutput.Ipix });
			request.Params.Add(new Param() { Identify = "Ip", Value = IPAddressTextBox.Text });
			request.Params.Add(new Param() { Identify = "Port", Value = IPPortTextBox.Text });
			// RTP is sent as "True" only when the checkbox is checked; unchecked and indeterminate
			// both send "False".
			request.Params.Add(new Param() { Identify = "RTP", Value = RTPEnableCheckBox.IsChecked==true?"True":"False" });
			((App)Application.Current).CurrentSocket.SendRequest(request);
		}

		#endregion

		#region DefaultButton

		private void DefaultButton_Click(object sender, RoutedEventArgs e)
		{
			List<string> btns = new List<string>();
			btns.Add(_triaxresources.Get("Neutral_Yes"));
			btns.Add(_triaxresources.Get("Neutral_No"));

			PrineriaMessageBox dlg = new PrineriaMessageBox(_triaxresources.Get("ConfirmDefaultTitleMessageBox"),
			                                          _triaxresources.Get("ConfirmDefaultMessageMessageBox"),
			                                          MessageBoxButtons.YesNo,
			                                          btns,
			                                          MessageBoxIcon.Question);
			dlg.OnMessageBoxClosed += ConfirmDefaultMsgBox_OnMessageBoxClosed;
			dlg.Show();
			// Runs in the click itself, right after the dialog is shown, so the Submit text turns
			// red whatever answer is given later.
			UpdateSubmitButton();
		}

		private void ConfirmDefaultMsgBox_OnMessageBoxClosed(MessageBoxResult result)
		{
			// Yes sends SetDefault for the application-wide back-end slot with hardware type "BE",
			// not for the current IP output.
			if (result == MessageBoxResult.Yes)
			{
					TDXRequest request = new TDXRequest();
					request.CMD = Commands.SetDefault;
					request.Params.Add(new Param() { Identify = "Unit", Value = ((App)Application.Current).CurrentBackEndSlot.Unit });
					request.Params.Add(new Param() { Identify = "HWtype", Value = "BE" });
					request.Params.Add(new Param() { Identify = "Slot", Value = ((App)Application.Current).CurrentBackEndSlot.Slot });
					((App)Application.Current).CurrentSocket.SendRequest(request);
			}
		}

		private void UpdateSubmitButton()
		{
			if (SubmitButtonButtonText != null && CanUpdateSubmitButton)
			{
				SubmitButtonButtonText.Foreground = new SolidColorBrush(Colors.Red);
			}
		}
		#endregion
		#region ResetButton
		private void ResetButton_Click(object sender, RoutedEventArgs e)
		{
			List<string> btns = new List<string>();
			btns.Add(_triaxresources.Get("Neutral_Yes"));
			btns.Add(_triaxresources.Get("Neutral_No"));

			PrineriaMessageBox dlg = new PrineriaMessageBox(_triaxresources.Get("BackendsSetup_Confirm_Reset_Header"),
													  _triaxresources.Get("BackendsSetup_Confirm_Reset_Text"),
													  MessageBoxButtons.YesNo,
													  btns,
													  MessageBoxIcon.Question);
			dlg.OnMessageBoxClosed += ConfirmResetMsgBox_OnMessageBoxClosed;
			dlg.Show();
		}

		private void ConfirmResetMsgBox_OnMessageBoxClosed(MessageBoxResult result)
		{
			// Yes sends ResetModule for the application-wide back-end slot with module type "BE".
			if (result == MessageBoxResult.Yes)
			{
					TDXRequest request = new TDXRequest();
					request.CMD = Commands.ResetModule;
					request.Params.Add(new Param() { Identify = "Unit", Value = ((App)Application.Current).CurrentBackEndSlot.Unit });
					request.Params.Add(new Param() { Identify = "Slot", Value = ((App)Application.Current).CurrentBackEndSlot.Slot });
					request.Params.Add(new Param() { Identify = "ModuleType", Value = "BE" });
					((App)Application.Current).CurrentSocket.SendRequest(request);
			}
		}
		#endregion

		private void IPAddressTextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
		}

		#region validation

		/// <summary>
		/// Accepts whole numbers from 1 to 65535, so "0", "65536" and "abc" all fail.
		/// </summary>
		private bool validateIPPort(string port)
		{
			int portNumber;
			if (int.TryParse(port, out portNumber) && portNumber > 0 && portNumber <= 65535)
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// Requires four dot-separated numeric parts, with the first part from 224 to 239 (the IPv4
		/// multicast range) and the others from 0 to 255. It then rejects reserved and already used
		/// addresses. Format and range failures share one message.
		/// </summary>
		private bool validateIPAdress(string ip, out string errorMsg)
		{
			errorMsg = "";
			int[] ipArr = new int[] {-1, -1, -1, -1};
			String[] splitIPArr = ip.Split('.');

			if (splitIPArr.Length == 4)
			{
				int i = 0;
				foreach (String tmp in splitIPArr)
				{
					// A part that is empty or not a number fails the format check.
					if (tmp.Length > 0 && int.TryParse(tmp, out ipArr[i]))
					{
						i++;
					}
					else
					{
						errorMsg = _triaxresources.Get("IPOutputsSetup_IPAdress_invalid");
						return false;
					}
				}

			    if (ipArr[0] >= 224 && ipArr[0] <= 239 &&
			        ipArr[1] >= 0 && ipArr[1] <= 255 &&
			        ipArr[2] >= 0 && ipArr[2] <= 255 &&
			        ipArr[3] >= 0 && ipArr[3] <= 255)
				{
					//Check if the IP address conflicts with reserved ips
					if (ipOutput.ReservedIP.Length > 0)
					{
						long rIP = 0;
						long ownIP = (uint.Parse(splitIPArr[0]) << 24) + (uint.Parse(splitIPArr[1]) << 16) + (uint.Parse(splitIPArr[2]) << 8) + uint.Parse(splitIPArr[3]);
						String[] reservedIPs = ipOutput.ReservedIP.Split('.');
						if (reservedIPs.Length == 4)
						{
							rIP = (uint.Parse(reservedIPs[0]) << 24) + (uint.Parse(reservedIPs[1]) << 16) + (uint.Parse(reservedIPs[2]) << 8) + uint.Parse(reservedIPs[3]);
							if (ownIP >= rIP && ownIP <= (rIP + 511))
							{
								errorMsg = _triaxresources.Get("FrontendsSetup_IPAdress_Conflicts_Reserved");
								return false;
							}
						}
					}

                    //Check if the IP address is used by other backends
                    if (ipOutput.IpPairs.Count() > 0)
                    {
                        foreach (IpSourcePair ipT in ipOutput.IpPairs)
                        {
                            // Compares the typed text with each used address as strings, so only
                            // an exact match in spelling counts. The message names the source that
                            // uses the address.
                            if (ipT.IP == ip)
                            {
                                errorMsg = String.Format(_triaxresources.Get("FrontendsSetup_IPAdress_Used"), ipT.Source);
                                return false;
                            }
                        }
                    }
					return true;
				}
			}
			errorMsg = _triaxresources.Get("IPOutputsSetup_IPAdress_invalid");
			return false;

		}
		#endregion
	}
}
