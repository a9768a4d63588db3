/*
 * Shows a browser sign-up page for the logged-in user's account, loaded once the close button
 * loads; clicking that button closes the window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Torravo.Client.Trader.Util;

namespace Torravo.Client.Trader.Views.Cash
{
  /// <summary>
  /// ABCSignUI.xaml 的交互逻辑
  /// </summary>
  public partial class ABCSignUI : Window
  {
    public ABCSignUI()
    {
      InitializeComponent();
    }

    private void CloseButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      this.Close();
    }

    private void CloseButton_Loaded(object sender, RoutedEventArgs e)
    {
      try
      {
        // A Navigate exception is caught below and reported in a message box, leaving the window
        // open.
        this.webBrowser.Navigate("https://trading-portal.example:28080/ABCBankUI/Client/ClientSign.aspx?AcctID=" + AppInfo.Instance().Login.Username
                                    + "&IsMember=false");
      }
      catch
      {
        MessageBox.Show("进入农行签约时出错", "农行出入金");
      }
    }
  }
}
