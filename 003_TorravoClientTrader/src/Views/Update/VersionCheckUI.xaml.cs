/*
 * Checks whether a newer client version is published and, if so, offers to launch an external
 * updater. Loading the window starts a background thread that reads the update URL and config,
 * then hands control back to the UI thread to compare versions; every UI change made from that
 * thread goes through the Dispatcher. In "Login" mode a missing URL or config closes the window
 * silently, otherwise the reason is shown. Choosing update starts Updater.exe and ends the whole
 * process.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading;
using System.Diagnostics;
using log4net;

using Torravo.Client.Trader.Util;
using Torravo.Client.Common.Service;

namespace Torravo.Client.Trader.Views.Update
{
  /// <summary>
  /// VersionCheckUI.xaml 的交互逻辑
  /// </summary>
  public partial class VersionCheckUI : Window
  {
    static ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

    string upToDateToNew = "当前已有新版本，为方便您的正常使用，请更新至最新版！";
    string upToDateToUpToDate = "当前已是最新版本，不需要更新！";

    /// <summary>
    /// Set by DoProcess on the worker thread and read later by IsNeedUpdate and btnUpdate_Click on
    /// the UI thread.
    /// </summary>
    UpdateConfigObject config = null;

    /// <summary>
    /// A type of "Login" makes setup failures close the window quietly; isclose set to true keeps
    /// the window open to show the up-to-date message.
    /// </summary>
    string type = string.Empty;
    bool isclose = false;

    public VersionCheckUI()
    {
      InitializeComponent();
      this.Topmost = true;
    }
    public VersionCheckUI(string type, bool flag)
    {
      InitializeComponent();

      this.type = type;
      this.isclose = flag;

      this.Topmost = true;
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      Thread da = new Thread(new ThreadStart(DoProcess));
      // Marked as background so this thread cannot keep the process running on exit.
      da.SetApartmentState(ApartmentState.STA);
      da.IsBackground = true;
      da.Start();
    }

    private void DoProcess()
    {
      string updateURL = AppInfo.Instance().CurNetwork.UpdateURL;
      if (string.IsNullOrEmpty(updateURL))
      {
        if (this.type == "Login")
        {
          this.Dispatcher.Invoke(new Action(
            delegate()
            {
              this.Close();
            }
          ));
        }
        else
        {
          this.labMessage.Dispatcher.Invoke(new Action(
            delegate()
            {
              this.labMessage.Text = "网络配置文件路径不能为空！";
            }
          ));
        }
        return;
      }
      try
      {
        // A null config is handled like a missing URL: the check ends here.
        this.config = new UpdateConfigObject().Read();
        if (this.config == null)
        {
          if (this.type == "Login")
          {
            this.Dispatcher.Invoke(new Action(
              delegate()
              {
                this.Close();
              }
            ));
          }
          else
          {
            this.labMessage.Dispatcher.Invoke(new Action(
              delegate()
              {
                this.labMessage.Text = "更新文件信息读取错误！";
              }
            ));
          }
          return;
        }
      }
      catch (Exception e)
      {
        // Any exception while reading is logged and closes the window, whatever the type.
        VersionCheckUI.log.Error("read updateconfig :" + e.Message);
        this.Dispatcher.Invoke(new Action(
          delegate()
          {
            this.Close();
          }
        ));
        return;
      }
      // Version comparison updates controls, so it runs on the UI thread.
      this.Dispatcher.Invoke(new Action(this.CheckVersion));
    }

    private void CheckVersion()
    {
      if (this.IsNeedUpdate())
      {
        this.labMessage.Text = this.upToDateToNew;
        this.ShowButton();
      }
      else
      {
        this.labMessage.Text = this.upToDateToUpToDate;
        // With isclose false an up-to-date client closes the window at once, so the message is
        // only seen when isclose is true.
        if (this.isclose == false)
        {
          this.Close();
        }
      }
    }
    private void ShowButton()
    {
      this.btnUpdate.Visibility = Visibility.Visible;
      this.btnCancel.Visibility = Visibility.Visible;
    }

    private bool IsNeedUpdate()
    {
      if (this.config == null)
      { return false; }

      string clientVersion = "1.0.32";

      if (clientVersion == this.config.SoftVersion)
      {
        return false;
      }

      // Compares the first three dot-separated parts as integers, most significant first. With the
      // fixed 1.0.32: a server 1.1.0 has minor 1 > 0, so true; 1.0.31 has 31 < 32 and falls
      // through to false; 0.9.99 returns false at the major part.
      string[] version = clientVersion.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
      string[] updateVersion = this.config.SoftVersion.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);

      if (Convert.ToInt32(updateVersion[0]) > Convert.ToInt32(version[0]))
      { return true; }
      if (Convert.ToInt32(updateVersion[0]) < Convert.ToInt32(version[0]))
      { return false; }
      if (Convert.ToInt32(updateVersion[1]) > Convert.ToInt32(version[1]))
      { return true; }
      if (Convert.ToInt32(updateVersion[1]) < Convert.ToInt32(version[1]))
      { return false; }
      if (Convert.ToInt32(updateVersion[2]) > Convert.ToInt32(version[2]))
      { return true; }
      return false;
    }

    private void DockPanel_MouseDown(object sender, MouseButtonEventArgs e)
    {
      if (e.LeftButton == MouseButtonState.Pressed)
      { DragMove(); }
    }
    private void CloseButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      Close();
    }

    private void btnUpdate_Click(object sender, RoutedEventArgs e)
    {
      // SoftServer from the config is passed as the updater's command-line argument.
      Process.Start("Updater.exe", this.config.SoftServer);
      this.CloseAll();
    }

    /// <summary>
    /// Stops the heartbeat first, logs out only when a login result exists, disconnects both
    /// services, then ends the process with exit code 0.
    /// </summary>
    private void CloseAll()
    {
      ITSService.Instance().StopHeartbeat();

      if (AppInfo.Instance().LoginResult != null)
      {
        SSMService.Instance().Logout(AppInfo.Instance().LoginResult.Session);
      }

      DDSService.Instance().Disconnect();
      ITSService.Instance().Disconnect();

      Environment.Exit(0);
    }
    private void btnCancel_Click(object sender, RoutedEventArgs e)
    {
      this.Close();
    }
  }
}
