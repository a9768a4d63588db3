/*
 * Window that hosts a web browser showing the bank deposit and withdrawal page for the logged-in
 * account. The page is opened once the window has loaded, and a mouse-button handler closes the
 * window.
 */
using System.Windows.Input;

using Torravo.Client.Trader.Util;

namespace Torravo.Client.Trader.Views.Cash {
    /// <summary>
    /// AbcCashUI.xaml 的交互逻辑
    /// </summary>
    public partial class ABCCashUI : System.Windows.Window {

        public ABCCashUI() {
            InitializeComponent();
        }

        #region 界面事件

        /// <summary>
        /// 关闭 Click事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CLoseButton_Click(object sender, MouseButtonEventArgs e) {
            Close();
        }

        /// <summary>
        /// 自动连接
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AbcCashUI_Loaded(object sender, System.Windows.RoutedEventArgs e) {

            // Errors from Navigate are caught and shown in a message box, so they do not escape
            // the Loaded handler.
            try {
                // AcctID takes the username stored by the login window, so AppInfo's Login must be
                // set before this window loads. IsMember is always sent as false.
                webBrowser.Navigate("https://bank.example:28080/ABCBankUI/Client/DepositWithdraw.aspx?AcctID=" + AppInfo.Instance().Login.Username + "&IsMember=false");
            } catch {
                System.Windows.MessageBox.Show("进入农行出入金时出错", "农行出入金");
            }

        }
        #endregion
    }
}
