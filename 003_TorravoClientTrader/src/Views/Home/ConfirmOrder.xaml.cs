/*
 * Confirmation window for an order, whose caller sets the name, price, count and buy/sell strings
 * before the window loads. Window_Loaded copies those strings into the labels. Only the OK button
 * sets DialogResult to true, so a caller using ShowDialog gets true from OK and false from Cancel
 * or the close icon.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;

namespace Torravo.Client.Trader.Views.Home
{
    /// <summary>
    /// ConfirmOrder.xaml 的交互逻辑
    /// </summary>
    public partial class ConfirmOrder : Window
    {
        public ConfirmOrder()
        {
            InitializeComponent();
        }

        #region 外部可修改信息(名称、价格、操作类型 ：0 买 | 1 卖)
        /// <summary>
        /// 股票名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 股票价格
        /// </summary>
        public string Price { get; set; }
        /// <summary>
        /// 买入数量
        /// </summary>
        public string Count { get; set; }
        /// <summary>
        /// 操作类型:0 买 | 1 卖
        /// </summary>
        public string BuyOrSell { get; set; }
        #endregion

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove is called only while the left button is pressed, so the window is dragged
            // only with the left button.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void CloseButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Runs once when the window loads, so the four properties must be set before showing it;
        /// later changes are not copied into the labels.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //文本内容字体为空时，label默认的26px字体大小，导致数据显示不出来
            ProductName.Content = this.Name != null ? this.Name : string.Empty;
            ProductPrice.Content = this.Price != null ? this.Price : string.Empty;
            ProductStyle.Content = this.BuyOrSell != null ? this.BuyOrSell : string.Empty;
            ProductCount.Content = this.Count != null ? this.Count : string.Empty;

        }
    }
}
