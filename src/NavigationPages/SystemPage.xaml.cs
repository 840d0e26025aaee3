/*
 * Drives a page that shows the state of up to three units and a history list of XML specs, all
 * through requests sent on the shared App.Current.CurrentSocket. Every reply arrives in
 * OnResponseRecieve, which branches on response.CMD and often sends a follow-up request, so one
 * click can become a chain such as SetActive then Reboot, or SaveXMLSpec then LoadSystemHistory.
 * Navigating to the page subscribes that handler, requests system info and starts a timer that
 * asks for system info again every five seconds; navigating away disposes the timer and
 * unsubscribes. Downloads keep an open local file in _downloadstream between the click and the
 * reply.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using TDXGui.DataModel;
using MessageBoxControl;
using System.IO;
using System.Xml.Serialization;
using System.Threading;
using System.Text;
using System.Linq;
using TDXGui.Dialogs;

namespace TDXGui.NavigationPages
{
  public partial class SystemPage : BaseNavigationPage
  {
    /// <summary>
    /// The field initializer and the constructor each create a PrineriaResources, so the
    /// constructor's instance is the one that stays in use.
    /// </summary>
    private PrineriaResources _triaxresources = new PrineriaResources();
    /// <summary>
    /// Created in StartUpdatesTimer on each navigation to the page and disposed on navigation away.
    /// </summary>
    private Timer CheckUpdatesTimer;
    /// <summary>
    /// Set once the history list first arrives, so later system info replies, including the timed
    /// ones, stop asking for the history again.
    /// </summary>
    private bool speclistLoaded = false;

    public SystemPage()
    {
      InitializeComponent();
      // The "TDH" variant shows a single unit: it hides the panels for the other two and swaps in
      // its own texts.
      if (App.Current.Resources["Variant"].ToString() == "TDH")
      {
        Unit0Hyperlink.Content = _triaxresources.Get("SystemPage_System");
        SysInfoBorder.Height = 70;
        Unit1StackPanel.Visibility = Visibility.Collapsed;
        Unit2StackPanel.Visibility = Visibility.Collapsed;
        DownloadButton.Content = _triaxresources.Get("SystemPage_Download_TDH");
        UploadButton.Content = _triaxresources.Get("SystemPage_Upload_TDH");
      }
    }

    protected override void OnNavigatedTo(NavigationEventArgs e)
    {
      TDXRequest request = new TDXRequest();
      // The handler must be attached before the request is sent, or the reply could be missed.
      App.Current.CurrentSocket.OnResponseRecieve += new TDXSocket.OnResponseRecieveEventHandler(OnResponseRecieve);
      request.CMD = Commands.LoadSystemInfo;
      App.Current.CurrentSocket.SendRequest(request);
      this.StartUpdatesTimer();
    }

    protected override void OnNavigatedFrom(NavigationEventArgs e)
    {
      base.OnNavigatedFrom(e);
      if (this.CheckUpdatesTimer != null)
      {
        this.CheckUpdatesTimer.Dispose();
      }
      // Removal with a new delegate still works, because delegates compare equal by target and
      // method.
      App.Current.CurrentSocket.OnResponseRecieve -= new TDXSocket.OnResponseRecieveEventHandler(OnResponseRecieve);
    }

    /// <summary>
    /// Handles every reply on the socket while the page is shown, including replies to requests
    /// sent from other handlers here. Any error reply shows a message and returns before any other
    /// branch runs.
    /// </summary>
    private void OnResponseRecieve(object sender, TDXResponse response)
    {
      PrineriaMessageBox msgbox;

      TDXRequest request = new TDXRequest();

      if (response.Error.Code != ErrorCode.None)
      {
        // A failed download still releases the local file opened for it.
        if (response.CMD == Commands.LoadXMLSpec && _downloadstream != null)
        {
          _downloadstream.Close();
          _downloadstream = null;
        }
        msgbox = new PrineriaMessageBox("Error in request", response.Error.ErrorMessage, MessageBoxButtons.Ok, MessageBoxIcon.Error);
        msgbox.Show();
        return;
      }

      if (response.CMD == Commands.LoadSystemInfo && response.Error.Code == ErrorCode.None)
      {
        try
        {
          StringReader sr = new StringReader(response.Result);
          XmlSerializer xmlserializer = new XmlSerializer(typeof(SystemInfo));
          var sysinfo = (SystemInfo)xmlserializer.Deserialize(sr);
          // Units 2 and 3 show as ticked only when they are also present, while unit 1 uses its
          // flag alone. The hyperlinks are offset by one from the flags: Unit0Hyperlink follows
          // Present1.
          Unit1CheckBox.IsChecked = sysinfo.Unit1;
          Unit2CheckBox.IsChecked = sysinfo.Unit2 & sysinfo.Present2;
          Unit3CheckBox.IsChecked = sysinfo.Unit3 & sysinfo.Present3;
          Unit0Hyperlink.IsEnabled = sysinfo.Present1;
          Unit1Hyperlink.IsEnabled = sysinfo.Present2;
          Unit2Hyperlink.IsEnabled = sysinfo.Present3;
          // Without this check, each five-second refresh would reload the history and clear the
          // user's selection.
          if (!speclistLoaded)
          {
            request.CMD = Commands.LoadSystemHistory;
            App.Current.CurrentSocket.SendRequest(request);
          }
        }
        catch (Exception e)
        {
          msgbox = new PrineriaMessageBox("Error in message", e.Message, MessageBoxButtons.Ok, MessageBoxIcon.Error);
          msgbox.Show();
        }
      }

      if (response.CMD == Commands.LoadSystemHistory && response.Error.Code == ErrorCode.None)
      {
        try
        {
          StringReader sr = new StringReader(response.Result);
          XmlSerializer xmlserializer = new XmlSerializer(typeof(TDXSpecList));
          var speclist = (TDXSpecList)xmlserializer.Deserialize(sr);
          // Clearing the selection leaves the buttons that need a selected spec disabled, through
          // SystemHistoryDataGrid_SelectionChanged when the grid raises it.
          SystemHistoryDataGrid.ItemsSource = speclist.XMLSpecs;
          SystemHistoryDataGrid.SelectedIndex = -1;
          speclistLoaded = true;
          if (speclist.Notifications != null && speclist.Notifications.Length > 0)
          {
            // Notifications are a comma list such as "1,1,4,x": that counts noteCounts[1]=2,
            // noteCounts[4]=1 and noteCounts[0]=1 (unknown). Empty entries, as from "1,,2", are
            // skipped, and index 5 to 9 are never used.
            string[] notes = speclist.Notifications.Split(',');
            int[] noteCounts = new int[10];
            foreach (string note in notes)
            {
              if (note == "1")
              {
                noteCounts[1]++;
              }
              else if (note == "2")
              {
                noteCounts[2]++;
              }
              else if (note == "3")
              {
                noteCounts[3]++;
              }
              else if (note == "4")
              {
                noteCounts[4]++;
              }
              else if (note.Length > 0)
              {
                noteCounts[0]++;
              }
            }
            // Each kind of notification gets at most one message box, with its count put into the
            // resource text, so "1,1,1" gives one box with 3.
            if (noteCounts[0] > 0)
            {
              msgbox = new PrineriaMessageBox(_triaxresources.Get("Notification_Header"), String.Format(_triaxresources.Get("SystemPage_Unknown_Notification"), noteCounts[0]),
                MessageBoxButtons.Ok, MessageBoxIcon.Warning);
              msgbox.Show();
            }
            if (noteCounts[1] > 0)
            {
              // The card formatting notices use the Activate button set and carry the formatting
              // instructions as extra text.
              msgbox = new PrineriaMessageBox(_triaxresources.Get("Notification_Header"), String.Format(_triaxresources.Get("SystemPage_Main_SD_Formatted"), noteCounts[1]),
                MessageBoxButtons.Activate, MessageBoxIcon.Warning, _triaxresources.Get("SystemPage_Format_instructions"));
              msgbox.Show();
            }
            if (noteCounts[2] > 0)
            {
              msgbox = new PrineriaMessageBox(_triaxresources.Get("Notification_Header"), String.Format(_triaxresources.Get("SystemPage_Sub1_SD_Formatted"), noteCounts[2]),
                MessageBoxButtons.Activate, MessageBoxIcon.Warning, _triaxresources.Get("SystemPage_Format_instructions"));
              msgbox.Show();
            }
            if (noteCounts[3] > 0)
            {
              msgbox = new PrineriaMessageBox(_triaxresources.Get("Notification_Header"), String.Format(_triaxresources.Get("SystemPage_Sub2_SD_Formatted"), noteCounts[3]),
                MessageBoxButtons.Activate, MessageBoxIcon.Warning, _triaxresources.Get("SystemPage_Format_instructions"));
              msgbox.Show();
            }
            if (noteCounts[4] > 0)
            {
              msgbox = new PrineriaMessageBox(_triaxresources.Get("Notification_Header"), String.Format(_triaxresources.Get("SystemPage_Flash_Full"), noteCounts[4]),
                MessageBoxButtons.Ok, MessageBoxIcon.Warning);
              msgbox.Show();
            }
          }
        }
        catch (Exception e)
        {
          msgbox = new PrineriaMessageBox("Error in message", e.Message, MessageBoxButtons.Ok, MessageBoxIcon.Error);
          msgbox.Show();
        }
      }

      // A spec made active is followed straight away by a Reboot request without parameters.
      if (response.CMD == Commands.SetActive)
      {
        request = new TDXRequest();
        request.CMD = Commands.Reboot;
        App.Current.CurrentSocket.SendRequest(request);
      }
      // Any change to the spec list reloads the history so the grid shows it.
      if (response.CMD == Commands.SaveXMLSpec)
      {
        request.CMD = Commands.LoadSystemHistory;
        App.Current.CurrentSocket.SendRequest(request);
      }
      if (response.CMD == Commands.DeleteXMLSpec || response.CMD == Commands.NewXMLSpec)
      {
        request.CMD = Commands.LoadSystemHistory;
        App.Current.CurrentSocket.SendRequest(request);
      }

      // Only a download started by DownloadButton_Click has an open stream; a LoadXMLSpec reply
      // without one is ignored. The reply text is written as UTF-8 and the file is closed, which
      // ends that download.
      if (response.CMD == Commands.LoadXMLSpec && _downloadstream != null)
      {
        var bytes = new UTF8Encoding().GetBytes(response.Result);
        _downloadstream.Write(bytes, 0, bytes.Length);
        _downloadstream.Close();
        _downloadstream = null;
        }
    }

    private void StartUpdatesTimer()
    {
      // The timer is created without a due time, so it does not fire until Change sets the first
      // call at 5000 ms and the period at 5000 ms.
      this.CheckUpdatesTimer = new Timer(new TimerCallback(RequestUpdates));
      this.CheckUpdatesTimer.Change(5000, 5000);
    }

    /// <summary>
    /// Runs on a timer thread, not the UI thread. It skips a tick while the socket is updating or
    /// streaming, so no system info request is queued during those operations.
    /// </summary>
    private void RequestUpdates(object state)
    {
      if (!App.Current.CurrentSocket.IsUpdateting && !App.Current.CurrentSocket.IsStreaming)
      {
        TDXRequest request = new TDXRequest();
        request.CMD = Commands.LoadSystemInfo;

        App.Current.CurrentSocket.SendRequest(request);
      }
    }

    private void SetActiveButton_Click(object sender, RoutedEventArgs e)
    {
      var buttons = new List<string>();
      buttons.Add(_triaxresources.Get("Neutral_Yes"));
      buttons.Add(_triaxresources.Get("Neutral_No"));
      PrineriaMessageBox msgbox = new PrineriaMessageBox(_triaxresources.Get("SystemPage_ConfirmSetActiveTitle"),
          _triaxresources.Get("SystemPage_ConfirmSetActiveMsg"), MessageBoxButtons.Custom, buttons, MessageBoxIcon.Question);
      msgbox.OnMessageBoxClosed += new PrineriaMessageBox.MessageBoxClosedDelegate(confirmSetActive_OnMessageBoxClosed);
      msgbox.Show();
    }

    /// <summary>
    /// The spec is read from the grid when the box closes, not when the button was clicked. Any
    /// answer other than Yes sends nothing.
    /// </summary>
    private void confirmSetActive_OnMessageBoxClosed(MessageBoxResult result)
    {
      if (result == MessageBoxResult.Yes)
      {
        XMLSpec spec = (XMLSpec)SystemHistoryDataGrid.SelectedItem;
        TDXRequest request = new TDXRequest();
        request.CMD = Commands.SetActive;
        request.Params.Add(new Param() { Identify = "FileName", Value = spec.FileName });
        App.Current.CurrentSocket.SendRequest(request);
      }
    }

    private void UploadButton_Click(object sender, RoutedEventArgs e)
    {
      string filecontents = string.Empty;
      OpenFileDialog ofd = new OpenFileDialog() { Filter = "XML Files|*.xml", FilterIndex = 1 };
      if (ofd.ShowDialog() == true)
      {
        // The extension is checked again after the dialog, case-insensitively, since the filter
        // alone does not enforce it.
        string extension = ofd.File.Extension.ToLower();
        if (extension != ".xml")
        {
          PrineriaMessageBox msg = new PrineriaMessageBox(_triaxresources.Get("SystemPage_InvalFile_Header"),
            _triaxresources.Get("SystemPage_InvalFile_Text"), MessageBoxButtons.Ok, MessageBoxIcon.Error);
          msg.Show();
          return;
        }
        // File names with '&' or ';' are rejected before anything is read or sent.
        if(ofd.File.Name.Contains('&') || ofd.File.Name.Contains(';')){
            PrineriaMessageBox msg = new PrineriaMessageBox(
                _triaxresources.Get("SystemPage_InvalFileName_Header"),
                _triaxresources.Get("SystemPage_InvalFileName_Text"), MessageBoxButtons.Ok, MessageBoxIcon.Error);
            msg.Show();
            return;
        }
        StreamReader reader = new StreamReader(ofd.File.OpenRead());
        // ReadToEnd consumes the whole stream, so the loop body runs at most once; an empty file
        // leaves filecontents empty and still sends the request.
        while (!reader.EndOfStream)
          filecontents = reader.ReadToEnd();
        reader.Close();
        TDXRequest req = new TDXRequest();
        req.CMD = Commands.SaveXMLSpec;
        // The server gets the local file name and the whole file text in one SaveXMLSpec request.
        req.Params.Add(new Param() { Identify = "FileName", Value = ofd.File.Name });
        req.XMLSpec = filecontents;
        App.Current.CurrentSocket.SendRequest(req);
      }
    }

    /// <summary>
    /// Open local file for the one download in progress, closed and cleared by the LoadXMLSpec
    /// reply or an error reply.
    /// </summary>
    private Stream _downloadstream = null;

    private void DownloadButton_Click(object sender, RoutedEventArgs e)
    {
      // A download still waiting for its reply gives up its file to the new one.
      if (_downloadstream != null)
      {
        _downloadstream.Close();
      }
      _downloadstream = null;
      // The spec is taken before the dialog opens; the file is opened before the request goes out,
      // so the reply has somewhere to write.
      XMLSpec spec = (XMLSpec)SystemHistoryDataGrid.SelectedItem;
      SaveFileDialog sfd = new SaveFileDialog() { DefaultExt = ".xml", Filter = "XML Files|*.xml|All Files|*.*", FilterIndex = 1 };
      if (sfd.ShowDialog() == true)
      {
        _downloadstream = sfd.OpenFile();
        TDXRequest request = new TDXRequest();
        request.CMD = Commands.LoadXMLSpec;
        request.Params.Add(new Param() { Identify = "FileName", Value = spec.FileName });
        App.Current.CurrentSocket.SendRequest(request);
      }
    }

    /// <summary>
    /// Sends nothing itself: the delete request goes out only when the confirmation box closes with
    /// Yes.
    /// </summary>
    private void DeleteButton_Click(object sender, RoutedEventArgs e)
    {
      var buttons = new List<string>();
      buttons.Add(_triaxresources.Get("Neutral_Yes"));
      buttons.Add(_triaxresources.Get("Neutral_No"));
      PrineriaMessageBox msgbox = new PrineriaMessageBox(_triaxresources.Get("SystemPage_ConfirmDeleteTitle"),
          _triaxresources.Get("SystemPage_ConfirmDeleteMsg"), MessageBoxButtons.Custom, buttons, MessageBoxIcon.Question);
      msgbox.OnMessageBoxClosed += new PrineriaMessageBox.MessageBoxClosedDelegate(confirmdelete_OnMessageBoxClosed);
      msgbox.Show();
    }

    private void confirmdelete_OnMessageBoxClosed(MessageBoxResult result)
    {
      if (result == MessageBoxResult.Yes)
      {
        XMLSpec spec = (XMLSpec)SystemHistoryDataGrid.SelectedItem;
        TDXRequest request = new TDXRequest();
        request.CMD = Commands.DeleteXMLSpec;
        request.Params.Add(new Param() { Identify = "FileName", Value = spec.FileName });
        App.Current.CurrentSocket.SendRequest(request);
      }
    }

    private void NewButton_Click(object sender, RoutedEventArgs e)
    {
      TDXRequest request = new TDXRequest();
      request.CMD = Commands.NewXMLSpec;
      App.Current.CurrentSocket.SendRequest(request);
    }

    /// <summary>
    /// The active spec can be downloaded but neither deleted nor made active again; with no
    /// selection all three buttons are disabled.
    /// </summary>
    private void SystemHistoryDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      if (e.AddedItems.Count > 0)
      {
        XMLSpec spec = (XMLSpec)e.AddedItems[0];
        if (spec.Active)
        {
          DeleteButton.IsEnabled = false;
          SetActiveButton.IsEnabled = false;
          DownloadButton.IsEnabled = true;
        }
        else
        {
          DeleteButton.IsEnabled = true;
          SetActiveButton.IsEnabled = true;
          DownloadButton.IsEnabled = true;
        }
      }
      else
      {
        DeleteButton.IsEnabled = false;
        SetActiveButton.IsEnabled = false;
        DownloadButton.IsEnabled = false;
      }

    }

    /// <summary>
    /// The hyperlink's Tag text tells the unit window which unit to show.
    /// </summary>
    private void UnitHyperlink_Click(object sender, RoutedEventArgs e)
    {
      var hyper = sender as HyperlinkButton;
      if (hyper != null)
      {
        var unitwindow = new UnitSystemInfoWindow(hyper.Tag.ToString());
        unitwindow.Show();
      }
    }

    /// <summary>
    /// Yes asks for a reboot with Failsafe set to "false"; No only reloads the history; any other
    /// answer does nothing.
    /// </summary>
    private void PleaseRebootMsgBox_OnMessageBoxClosed(MessageBoxResult result)
    {
      TDXRequest request = new TDXRequest();
      if (result == MessageBoxResult.Yes)
      {
        request.CMD = Commands.Reboot;
        request.Params.Add(new Param() { Identify = "Failsafe", Value = "false" });
        App.Current.CurrentSocket.SendRequest(request);
      }
      if (result == MessageBoxResult.No)
      {
        request.CMD = Commands.LoadSystemHistory;
        App.Current.CurrentSocket.SendRequest(request);
      }
    }
}
}
