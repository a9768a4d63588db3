/*
 * When loaded, this window points its embedded browser at ConstsTrader.CASH_ABCUnSignURL, passing
 * the logged-in username as AcctID and IsMember=false in the query string. Any exception while
 * navigating shows a message box instead of propagating. The close button closes the window.
 */
using Torravo.Client.Common.Util;
using Torravo.Client.Trader.Util;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Torravo.Client.Trader.Views.Cash
{
    /// <summary>
    /// ABCUnsignUI.xaml 的交互逻辑
    /// </summary>
    public partial class ABCUnsignUI : Window
    {
        public ABCUnsignUI()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.webBrowser.Navigate(ConstsTrader.CASH_ABCUnSignURL + "?AcctID=" + AppInfo.Instance().Login.Username + "&IsMember=false");
            }catch
            {
                MessageBox.Show("进入农行解约时出错", "农行出入金");
            }
        }

        private void CloseButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }
    }
}
