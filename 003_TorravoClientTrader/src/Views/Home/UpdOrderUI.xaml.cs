/*
 * Dialog that amends a pending order's price and quantity; OrderBook must be set before the window
 * loads. Window_Loaded reads the raw order to choose one or two price rows, size the window and
 * fill in the current values, then registers OnSubPriceResult1 with the price feed. Each tick for
 * the order's symbol asks PriceHelper for the allowed bound of each price, stores the condition
 * and value in the four instance fields, and shows them as labels. btnUpd_Click checks the entered
 * quantity and prices against whatever bounds were last stored, checks opening orders against the
 * symbol's maximum, then sends one ChangeOrder, or one per leg for a combined stop order. OnClosed
 * removes the feed handler.
 */
using Torravo.Client.Common.Model;
using Torravo.Client.Common.Service;
using Torravo.Client.Common.Util;
using Torravo.Client.Trader.Model;
using Torravo.Client.Trader.Util;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;


namespace Torravo.Client.Trader.Views.Home
{
    /// <summary>
    /// UpdOrderUI.xaml 的交互逻辑
    /// </summary>
    public partial class UpdOrderUI : Window
    {
        #region Instance Variables
        
        /// <summary>
        /// 价格1
        /// </summary>
        private float mPriceValue;
        /// <summary>
        /// Bound for the first price: with GreaterEqual the entered price must be at least
        /// mPriceValue, otherwise at most it; the tick callback writes it and btnUpd_Click reads
        /// it.
        /// </summary>
        private PriceHelper.PriceCondition mPriceCondition;

        /// <summary>
        /// 价格2
        /// </summary>
        private float mPriceValue1;
        /// <summary>
        /// The same kind of bound for the second price row, checked only for combined
        /// stop-gain/stop-loss orders.
        /// </summary>
        private PriceHelper.PriceCondition mPriceCondition1;

        #endregion
        #region Properties

        /// <summary>
        /// 订单
        /// </summary>
        public OrderBooksResultObjectVO OrderBook { get; set; }
        #endregion
        #region Constructors

        /// <summary>
        /// 构造方法
        /// </summary>
        public UpdOrderUI()
        {
            // Until the first tick for the symbol arrives, both bounds read "at least 0", so any
            // non-negative price passes the checks in btnUpd_Click.
            mPriceValue = 0;
            mPriceCondition = PriceHelper.PriceCondition.GreaterEqual;

            mPriceValue1 = 0;
            mPriceCondition1 = PriceHelper.PriceCondition.GreaterEqual;

            InitializeComponent();
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// 界面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The price feed calls back through this slot, so each open dialog adds its handler
            // beside those already registered there; the callback may arrive off the UI
            // thread, which is why OnSubPriceResult1 marshals through the Dispatcher. OnClosed
            // takes it off again.
            DDSService.Instance().OnSubPriceResult1 += OnSubPriceResult1;

            // The raw order supplies the deal type, the open/close flag and the order numbers that
            // the rest of the dialog uses.
            OrderBookObject others2 = OrderBook.RawOrder;

            #region 改单限制是否可调

            // 改建仓单数量、建仓委托价、平止损价格，止盈价格是否可调
            numQty.IsEnabled = true;

            // Only combined stop orders show the second price row; the window grows from 260 to
            // 340 to fit it.
            if (others2.DealType != EDealType.StopGainLossOrder)
            {
                // 单一止盈或止损
                panelPrice1.Visibility = System.Windows.Visibility.Collapsed;
                Height = 260;
            }
            else
            {
                // 双向
                panelPrice1.Visibility = System.Windows.Visibility.Visible;
                Height = 340;
            }

            #endregion

            #region 显示修改订单参数

            txtName.Text = OrderBook.Name;

            #region 设置默认显示的价格

            // The delegate price, parsed from its string form, is only the default; the three stop
            // deal types replace it with their stop prices.
            numLimitPrice.Number = float.Parse(OrderBook.DelegatePrice.ToString());
            numQty.Number = OrderBook.Number.ToString();

            if (others2.DealType == EDealType.StopGainOrder)
            {
                // 止盈价格
                txtPrice.Content = "平仓止盈价";
                numLimitPrice.Number = others2.StopGainPrice;
            }
            else if (others2.DealType == EDealType.StopLossOrder)
            {
                // 止损
                txtPrice.Content = "平仓止损价";
                numLimitPrice.Number = others2.StopLossPrice;
            }
            else if (others2.DealType == EDealType.StopGainLossOrder)
            {
                txtPrice.Content = "平仓止盈价";
                numLimitPrice.Number = others2.StopGainPrice;

                txtPrice1.Content = "平仓止损价";
                numLimitPrice1.Number = others2.StopLossPrice;
            }

            #endregion

            // Quantity is locked for closing orders, but btnUpd_Click still sends the quantity
            // shown.
            if (others2.OpenClose == EOpenClose.Close)
            {
                numQty.IsEnabled = false;
            }

            #endregion
        }

        #region 二级回调

        /// <summary>
        /// 二级回调
        /// </summary>
        private void OnSubPriceResult1(SubPriceResultObject pr)
        {
            // Ticks for any other symbol are ignored.
            if (pr.StockSymbol != OrderBook.RawOrder.StockSymbol)
            {
                return;
            }

            string priceName = "";
            string pricePrefix = "";
            string priceName1 = "";
            string pricePrefix1 = "";
            OrderBookObject others2 = OrderBook.RawOrder;
            // For deal types not listed here, the labels are cleared and the bounds keep their
            // previous values; the second bound changes only for combined orders.
            switch (others2.DealType)
            {
            	case EDealType.LimitOrder:
                    priceName = "建仓委托价";
                    PriceHelper.CheckOpenLimitPrice(others2.StockSymbol, others2.BuySell, 0, pr.Buy, pr.Sell, out mPriceCondition, out mPriceValue);

                    break;
                case EDealType.StopGainOrder:
                    priceName = "平仓止盈价";
                    PriceHelper.CheckCloseStopGainPrice(others2.StockSymbol, others2.BuySell, 0, pr.Buy, pr.Sell, out mPriceCondition, out mPriceValue);

                    break;
                case EDealType.StopLossOrder:
                    priceName = "平仓止损价";
                    PriceHelper.CheckCloseStopLossPrice(others2.StockSymbol, others2.BuySell, 0, pr.Buy, pr.Sell, out mPriceCondition, out mPriceValue);

                    break;
                case EDealType.StopGainLossOrder:
                    priceName = "平仓止盈价";
                    PriceHelper.CheckCloseStopGainPrice(others2.StockSymbol, others2.BuySell, 0, pr.Buy, pr.Sell, out mPriceCondition, out mPriceValue);
                    priceName1 = "平仓止损价";
                    PriceHelper.CheckCloseStopLossPrice(others2.StockSymbol, others2.BuySell, 0, pr.Buy, pr.Sell, out mPriceCondition1, out mPriceValue1);

                    break;
            }

            // Example: a GreaterEqual bound of 3520 is shown as "≥3520".
            if (mPriceCondition == PriceHelper.PriceCondition.GreaterEqual)
            {
                pricePrefix = "≥";
            }
            else
            {
                pricePrefix = "≤";
            }

            // For single-price orders the second label still gets a prefix and a value, but its
            // panel is collapsed.
            if (mPriceCondition1 == PriceHelper.PriceCondition.GreaterEqual)
            {
                pricePrefix1 = "≥";
            }
            else
            {
                pricePrefix1 = "≤";
            }

            // The labels are WPF controls, so they are set through their Dispatcher; Invoke waits
            // until the UI thread has run the delegate.
            txtRestrictPrice.Dispatcher.Invoke(new Action(delegate
            {
                txtPrice.Content = priceName;
                txtRestrictPrice.Content = pricePrefix + mPriceValue;

                txtPrice1.Content = priceName1;
                txtRestrictPrice1.Content = pricePrefix1 + mPriceValue1;
            }));
        }

        #endregion

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUpd_Click(object sender, RoutedEventArgs e)
        {
            OrderBookObject others2 = OrderBook.RawOrder;

            #region 检验参数有效性

            #region 检查数量和价格

            // 检查数量和价格
            float delegatePrice = 0;
            float delegatePrice1 = 0;
            int num = 0;

            // The empty check comes first because int.Parse throws on empty text; it also throws
            // on text that is not an integer.
            if (string.IsNullOrEmpty(numQty.Number))
            {
                MessageBox.Show("您还未输入手数！", "更新提示");
                return;
            }

            delegatePrice = numLimitPrice.Number;
            delegatePrice1 = numLimitPrice1.Number;
            num = int.Parse(numQty.Number);

            if (num <= 0)
            {
                MessageBox.Show("请输入正确的手数！", "更新提示");
                return;
            }

            // Example: with a bound of ≥3520, an entry of 3515 shows the message and nothing is
            // sent, while 3520 passes.
            if (mPriceCondition == PriceHelper.PriceCondition.GreaterEqual)
            {
                if (delegatePrice < mPriceValue)
                {
                    MessageBox.Show("请调整" + txtPrice.Content + "！", "更新提示");
                    return;
                }
            }
            else
            {
                if (delegatePrice > mPriceValue)
                {
                    MessageBox.Show("请调整" + txtPrice.Content + "！", "更新提示");
                    return;
                }
            }

            // The second price is checked only for combined orders, the only ones whose second row
            // is visible.
            if (others2.DealType == EDealType.StopGainLossOrder)
            {
                if (mPriceCondition1 == PriceHelper.PriceCondition.GreaterEqual)
                {
                    if (delegatePrice1 < mPriceValue1)
                    {
                        MessageBox.Show("请调整" + txtPrice1.Content + "！", "更新提示");
                        return;
                    }
                }
                else
                {
                    if (delegatePrice1 > mPriceValue1)
                    {
                        MessageBox.Show("请调整" + txtPrice1.Content + "！", "更新提示");
                        return;
                    }
                }
            }

            #endregion

            #region 检查品种最大建仓数

            // Only opening orders are checked against the symbol's maximum quantity.
            if (others2.OpenClose == EOpenClose.Open)
            {
                //检查该品种（建仓）订单最大数量
                bool bCheckResult = PriceHelper.CheckSymbolOpenQty(others2.StockSymbol, num);

                if (!bCheckResult)
                {
                    int maxNum = PriceHelper.GetSymbolMaxQty(others2.StockSymbol);

                    MessageBox.Show("建仓数超过最大范围，最多可建仓" + maxNum + "手", "更新提示");
                    return;
                }
            }

            #endregion

            #endregion

            #region 更新

            // A single order is amended under its own number; a combined order is amended leg by
            // leg under each leg's number, both with the same quantity.
            if (others2.DealType != EDealType.StopGainLossOrder)
            {
                // 单一止盈或止损
                OrderBooks.Instance().ChangeOrder(AppInfo.Instance().Login.Username, AppInfo.Instance().Login.Password, AppInfo.Instance().LoginResult.SessionKey,
                    others2.OrderNumber, delegatePrice, num);
            }
            else
            {
                // 双向
                OrderBooks.Instance().ChangeOrder(AppInfo.Instance().Login.Username, AppInfo.Instance().Login.Password, AppInfo.Instance().LoginResult.SessionKey,
                    others2.StopGainOrderNumber, delegatePrice, num);
                OrderBooks.Instance().ChangeOrder(AppInfo.Instance().Login.Username, AppInfo.Instance().Login.Password, AppInfo.Instance().LoginResult.SessionKey,
                    others2.StopLossOrderNumber, delegatePrice1, num);
            }

            #endregion

            // Closing runs OnClosed, which unregisters the tick handler.
            Close();
        }

        /// <summary>
        /// 关
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        #endregion

        /// <summary>Once closed, the dialog no longer takes the price feed's ticks.</summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // Removing the handler stops later ticks from writing the bounds and the labels of
            // this closed window.
            DDSService.Instance().OnSubPriceResult1 -= OnSubPriceResult1;
        }
    }
}
