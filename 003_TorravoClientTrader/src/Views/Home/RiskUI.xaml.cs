/*
 * Shows the risk notice page named by AppConfig.RiskURL before login. Accepting marks it read in
 * the config and opens the login window. Cancelling or clicking the close button ends the whole
 * process with exit code 0.
 */
using Torravo.Client.Trader.Util;
using Torravo.Client.Trader.Views.User;
using System;
using System.Windows;
using System.Windows.Input;

namespace Torravo.Client.Trader.Views.Home
{
    public partial class RiskUI : Window
    {
        public RiskUI()
        {
            InitializeComponent();
            // With an empty or null URL the web control is left blank, but the buttons still work.
            if (!string.IsNullOrEmpty(AppInfo.Instance().AppConfig.RiskURL))
            {
                this.webContent.Navigate(AppInfo.Instance().AppConfig.RiskURL);
            }
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            AppInfo.Instance().AppConfig.IsReadRisk = true;
            LoginUI loginUI = new LoginUI();
            loginUI.Show();
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Environment.Exit(0);
        }

        private void CloseButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Environment.Exit(0);
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is held, so other buttons are ignored here.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }
    }
}
