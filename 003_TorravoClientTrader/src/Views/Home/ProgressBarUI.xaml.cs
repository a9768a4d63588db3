/*
 * Creates a progress window and sets Topmost so it stays above other windows.
 */
using System.Windows;

namespace Torravo.Client.Trader.Views.Home
{
    public partial class ProgressBarUI : Window
    {
        public ProgressBarUI()
        {
            this.InitializeComponent();
            this.Topmost = true;
        }
    }
}
