using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace Torravo.Client.Trader.Views.Home
{
    /// <summary>
    /// The notice shown while the servers are lost and being reconnected. Closing only hides it,
    /// so the main window can show it again at the next loss.
    /// </summary>
    public partial class LostConnectionUI : Window
    {
        public LostConnectionUI()
        {
            InitializeComponent();
        }

        /// <summary>Places the notice in the middle of its owner, or of the screen without one.</summary>
        public void CenterParent()
        {
            UpdateLayout();
            Window parent = Owner;
            double left = parent == null ? 0 : parent.Left, top = parent == null ? 0 : parent.Top;
            double width = parent == null ? SystemParameters.WorkArea.Width : parent.ActualWidth;
            double height = parent == null ? SystemParameters.WorkArea.Height : parent.ActualHeight;
            Left = left + (width - ActualWidth) / 2;
            Top = top + (height - ActualHeight) / 2;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }

        private void DockPanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            { DragMove(); }
        }

        private void CloseButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Hide();
        }
    }
}
