using System.Windows;
using System.Windows.Controls;

namespace Torravo.Client.Trader.UserControls
{
    /// <summary>
    /// The tip of a price box: lines of text in tbTip.
    /// </summary>
    public partial class TipContent : UserControl
    {
        public TipContent()
        {
            InitializeComponent();
        }

        /// <summary>Fits the width to the text now in tbTip.</summary>
        public void AutoWidth()
        {
            tbTip.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            Width = tbTip.DesiredSize.Width + 12;
        }
    }
}
