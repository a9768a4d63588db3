using System.Windows.Controls;

namespace Torravo.Client.Trader.UserControls
{
    /// <summary>
    /// The main window's status bar: the last error, the account and the capital summary.
    /// </summary>
    public partial class UIStatusBar : UserControl
    {
        public UIStatusBar()
        {
            InitializeComponent();
        }

        public void updateMessage2(string message)
        {
            txtMessage2.Text = message;
        }

        public void updateMessage3(string message)
        {
            txtMessage3.Text = message;
        }

        public void updateMessage4(string message)
        {
            txtMessage4.Text = message;
        }
    }
}
