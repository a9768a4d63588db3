using System.Windows.Controls;

namespace Torravo.Client.Trader.UserControls
{
    /// <summary>
    /// The busy bar of ProgressBarUI, shown while a report loads.
    /// </summary>
    public partial class UserProgressBar : UserControl
    {
        public UserProgressBar()
        {
            InitializeComponent();
        }
    }
}
