using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using log4net;
using Torravo.Client.Trader.Util;
using Torravo.Client.Common.Model;
using Torravo.Client.Common.Util;
using Torravo.Client.Trader.UserControls;
using Torravo.Client.Common.Resource;
using Torravo.Client.Trader.Model;
using Torravo.Client.Trader.Views.Login;
using Torravo.Client.Trader.Views.MarketDeeps;
using Torravo.Client.Trader.Components;
using System.Windows.Media.Animation;
using Torravo.Client.Trader.Views;

namespace Torravo.Client.Trader.Views.Home
{
    /// <summary>
    /// HomeUI.xaml 的交互逻辑
    /// </summary>
    public partial class HomeUI : Window
    {
        /// <summary>
        /// Handles the open-position button. It checks trade rights, the selected product and the
        /// quantity, then branches on the order category. A market, limit or breakout order is
        /// placed only when every check passes and any confirmation is accepted.
        /// </summary>
        private void btn_Open_Click(object sender, RoutedEventArgs e)
        {
            //判断是否登录
            bool isLogin = AppInfo.Instance().LoginResult.CanTrade;
            if (isLogin == false)
            {
                PopWindow win = new PopWindow("您没有权限进行下单！", "建仓提示");
                win.Show();
                return;
            }

            if (string.IsNullOrEmpty(symbleOpen))
            {
                PopWindow win = new PopWindow("您还未选择建仓产品！", "建仓提示");
                win.Show();
                return;
            }

            bool isCheckRange = false;
            float checkRange = 0;
            int count = 0;
            bool isConfirm = false;
            //市价单变量
            float marketPrice = 0;
            //限价单变量
            float openLimitPrice = 0;
            // These stay 0 when their boxes are unchecked, and 0 is what PlaceLimitOpenOrder
            // receives in that case.
            float OpenStopGainPrice = 0;
            float OpenStopLossPrice = 0;
            //破位单变量
            float openTracePrice = 0;
            float deltaPrice = 0;

            float price = 0;

            EBuySell buyOrSell = EBuySell.Buy;
            EUpDown upOrDown = EUpDown.Up;

            // The selected category text picks the branch. A category matching none of the three
            // places nothing.
            string marketCategory = jc_Categories.SelectedItem.ToString();

            string buyOrSell_str = "买入";
            string marketPriceType = string.Empty;
            bool isBuy = jc_BuyRadionBtn.IsChecked.Value;
            string username = AppInfo.Instance().Login.Username;
            string password = AppInfo.Instance().Login.Password;
            string sessionKey = AppInfo.Instance().LoginResult.SessionKey;
            string counterParty = AppInfo.Instance().CounterParty;

            log.InfoFormat("Open: {0},{1},Buy:{2},Qty:{3}", marketCategory, symbleOpen, isBuy, jc_Count.Number);
            
            if(string.IsNullOrEmpty(jc_Count.Number))
            {
                PopWindow win = new PopWindow("您还未输入建仓数量！", "建仓提示");
                win.Show();
                return;
            }
            count = int.Parse(jc_Count.Number);
            
            isCheckRange = jc_CheckRange.IsChecked.Value;
            if (isCheckRange)
            {
                if (string.IsNullOrEmpty(jc_CheckRangeNum.Number))
                {
                    PopWindow win = new PopWindow("您还未输入点差范围！", "建仓提示");
                    win.Show();
                    return;
                }
            }
            // The range is parsed even when the box is unchecked. The market branch then forces it
            // back to 0, and the breakout branch re-reads its own fields.
            checkRange = string.IsNullOrEmpty(jc_CheckRangeNum.Number) ? 0 : float.Parse(jc_CheckRangeNum.Number);

            isConfirm = jc_Conifrm.IsChecked.Value;
            
            // The direction also sets the breakout side: buy maps to Up ("追涨") and sell maps to
            // Down ("追跌").
            if (isBuy == true)
            {
                buyOrSell = EBuySell.Buy;
                upOrDown = EUpDown.Up;
                buyOrSell_str = "买入";
                marketPriceType = "追涨";
            }
            else
            {
                buyOrSell = EBuySell.Sell;
                upOrDown = EUpDown.Down;
                buyOrSell_str = "卖出";
                marketPriceType = "追跌";
            }

            SubPriceResultObject priceVO = PriceList.Instance().GetPrice(symbleOpen);
            // The Chinese product name is shown in the confirmation when a quote exists; otherwise
            // the raw symbol is shown.
            string symbolName = priceVO != null ? priceVO.NameCN : symbleOpen;

            // Buying is measured against the Buy quote and selling against the Sell quote. That
            // price feeds the maximum-quantity calculation.
            if (buyOrSell == EBuySell.Buy)
            {
                price = priceVO.Buy;
            }
            else
            {
                price = priceVO.Sell;
            }

            // The maximum open quantity depends on the symbol's MaxQty, the margin basis and the
            // quote of the chosen side. All three order categories use this same limit.
            int maxQty = PriceHelper.GetMaxOrderQty(symbleOpen, priceVO.MaxQty, m_MarginCalculateBasic, price);

            if (marketCategory == "市价单")
            {
                if (count > maxQty)
                {
                    PopWindow win = new PopWindow("建仓数超过最大范围，最多可建仓" + maxQty + "手", "建仓提示");
                    win.Show();
                    return;
                }

                //市价
                if (isCheckRange == false)
                {
                    checkRange = 0;
                }
                // The market price is taken from the displayed label, so it is the price the
                // trader saw rather than a fresh lookup.
                marketPrice = float.Parse(jc_MarketPrice1.Content.ToString());

                if (isConfirm)
                {
                    ConfirmOrder confirmOrder = new ConfirmOrder();
                    confirmOrder.Name = symbolName;
                    confirmOrder.Count = count.ToString();
                    confirmOrder.Price = marketPrice.ToString();
                    confirmOrder.BuyOrSell = "建仓" + buyOrSell_str;
                    bool? confirmOrder_DialogResult = confirmOrder.ShowDialog();
                    // Only an explicit confirm returns true. Cancelling or closing the dialog
                    // places and logs nothing.
                    if (confirmOrder_DialogResult == true)
                    {
                        //下单
                        OrderBooks.Instance().PlaceMarketOrder(username, password, sessionKey, counterParty, symbleOpen, marketPrice, count, buyOrSell, EOpenClose.Open, null, checkRange);
                        log.InfoFormat("Open PlaceMarketOrder：Symbol:{0}, Price:{1}, Count:{2}, BuyOrSell:{3}, DeltaPrice:{4}.",
                            symbleOpen,
                            marketPrice,
                            count,
                            buyOrSell,
                            checkRange);

                    }
                }
                else
                {
                    //下单
                    OrderBooks.Instance().PlaceMarketOrder(username, password, sessionKey, counterParty, symbleOpen, marketPrice, count, buyOrSell, EOpenClose.Open, null, checkRange);
                    log.InfoFormat("Open PlaceMarketOrder：Symbol:{0}, Price:{1}, Count:{2}, BuyOrSell:{3}, DeltaPrice:{4}.",
                    symbleOpen,
                    marketPrice,
                    count,
                    buyOrSell,
                    checkRange);
                }
            }
            else if (marketCategory == "限价单")
            {
                bool SetStopGain = false;
                bool SetStopLoss = false;
                float openLimitPrice_SetStopGainPrice = 0;
                float openLimitPrice_SetStopLossPrice = 0;
                // priceCondition and deltaPrice are passed by ref to each check in turn, so each
                // check overwrites the value left by the one before.
                PriceHelper.PriceCondition priceCondition = PriceHelper.PriceCondition.MaxPrice;

                if (count > maxQty)
                {
                    PopWindow win = new PopWindow("建仓数超过最大范围，最多可建仓" + maxQty + "手", "建仓提示");
                    win.Show();
                    return;
                }

                openLimitPrice = pc_openLimitPrice.Number;
                if (openLimitPrice <= 0)
                {
                    PopWindow win = new PopWindow("请检查您输入的建仓价！", "建仓提示");
                    win.Show();
                    return;
                }

                //检查限价建仓价或当价价格是否在有效的价格范围内
                SubPriceResultObject symbolPriceVO = PriceList.Instance().GetPrice(symbleOpen);
                if (symbolPriceVO == null)
                {
                    return;
                }
                // The limit price is validated against the current Buy and Sell quotes. If no
                // quote is available, the method returns without a message.
                bool isPriceValidate = PriceHelper.CheckOpenLimitPrice(symbleOpen, buyOrSell, openLimitPrice, symbolPriceVO.Buy, symbolPriceVO.Sell, ref priceCondition, ref deltaPrice);
                if (isPriceValidate == false)
                {
                    PopWindow win = new PopWindow("您输入的建仓价不在规定范围！", "建仓提示");
                    win.Show();
                    return;
                }

                //检查限价建仓止盈价格是否在有效的价格范围内
                SetStopGain = pc_openStopGain.IsChecked.Value;
                if (SetStopGain)
                {
                    OpenStopGainPrice = pc_openStopGainPrice.Number;
                    if (OpenStopGainPrice <= 0)
                    {
                        PopWindow win = new PopWindow("请检查您输入的止盈价！", "建仓提示");
                        win.Show();
                        return;
                    }
                    // Stop gain on a limit open is validated against the entered limit price, not
                    // the live quote, because the position does not exist until that price is
                    // reached.
                    isPriceValidate = PriceHelper.CheckOpenStopGainPrice(symbleOpen, buyOrSell, OpenStopGainPrice, openLimitPrice, ref priceCondition, ref openLimitPrice_SetStopGainPrice);
                    if (isPriceValidate == false)
                    {
                        PopWindow win = new PopWindow("您输入的止盈价不在规定范围！", "建仓提示");
                        win.Show();
                        return;
                    }
                }

                //检查限价建仓止损价格是否在有效的价格范围内
                SetStopLoss = pc_openStopLoss.IsChecked.Value;
                if (SetStopLoss)
                {
                    OpenStopLossPrice = pc_openStopLossPrice.Number;
                    if (OpenStopLossPrice <= 0)
                    {
                        PopWindow win = new PopWindow("请检查您输入的止损价！", "建仓提示");
                        win.Show();
                        return;
                    }
                    // Stop loss is likewise checked relative to the limit price.
                    isPriceValidate = PriceHelper.CheckOpenStopLossPrice(symbleOpen, buyOrSell, OpenStopLossPrice, openLimitPrice, ref priceCondition, ref openLimitPrice_SetStopLossPrice);
                    if (isPriceValidate == false)
                    {
                        PopWindow win = new PopWindow("您输入的止损价不在规定范围！", "建仓提示");
                        win.Show();
                        return;
                    }
                }

                if (isConfirm)
                {
                    ConfirmOrder confirmOrder = new ConfirmOrder();
                    confirmOrder.Name = symbolName;
                    confirmOrder.Count = count.ToString();
                    confirmOrder.Price = openLimitPrice.ToString();
                    confirmOrder.BuyOrSell = "建仓" + buyOrSell_str;
                    bool? confirmOrder_DialogResult = confirmOrder.ShowDialog();
                    if (confirmOrder_DialogResult == true)
                    {
                        //下单
                        OrderBooks.Instance().PlaceLimitOpenOrder(username, password, sessionKey, counterParty, symbleOpen, count, openLimitPrice, buyOrSell, OpenStopGainPrice, OpenStopLossPrice);
                        log.InfoFormat("PlaceLimitOpenOrder: Stmbol:{0}, Price:{1}, Count:{2}, BuyOrSell:{3},StopGain:{4},StopLoss:{5}",
                            symbleOpen,
                            openLimitPrice,
                            count,
                            buyOrSell, OpenStopGainPrice, OpenStopLossPrice);
                    }
                }
                else
                {
                    //下单
                    OrderBooks.Instance().PlaceLimitOpenOrder(username, password, sessionKey, counterParty, symbleOpen, count, openLimitPrice, buyOrSell, OpenStopGainPrice, OpenStopLossPrice);
                    log.InfoFormat("PlaceLimitOpenOrder: Stmbol:{0}, Price:{1}, Count:{2}, BuyOrSell:{3},StopGain:{4},StopLoss:{5}",
                            symbleOpen,
                            openLimitPrice,
                            count,
                            buyOrSell, OpenStopGainPrice, OpenStopLossPrice);
                }
            }
            else if (marketCategory == "破位单")
            {

                if (count > maxQty)
                {
                    PopWindow win = new PopWindow("建仓数超过最大范围，最多可建仓" + maxQty + "手", "建仓提示");
                    win.Show();
                    return;
                }

                openTracePrice = jc_tracePrice.Number;
                if (openTracePrice <= 0)
                {
                    System.Windows.MessageBox.Show("请检查您输入的破仓单价格！", "建仓提示");
                    PopWindow win = new PopWindow("请检查您输入的破仓单价格！", "建仓提示");
                    win.Show();
                    return;
                }
                //检查破位单价格是否在有效的价格范围内
                SubPriceResultObject symbolPriceVO = PriceList.Instance().GetPrice(symbleOpen);
                if (symbolPriceVO == null)
                {
                    return;
                }
                PriceHelper.PriceCondition priceCondition = PriceHelper.PriceCondition.MaxPrice;
                // The breakout trigger is checked against the live quotes in the chosen direction.
                // Up must satisfy trigger >= buy + delta and Down must satisfy trigger <= sell -
                // delta, as the message below states.
                bool isPriceValidate = PriceHelper.CheckTracePrice(symbleOpen, upOrDown, openTracePrice, symbolPriceVO.Buy, symbolPriceVO.Sell, ref priceCondition, ref deltaPrice);
                if (isPriceValidate == false)
                {
                    string strMsg = "\n 追涨：触发价 >= 买入价 + 指价价差 \n 追跌：触发价 <= 卖出价 - 指价价差";

                    System.Windows.MessageBox.Show("您输入的破仓单价格无效：" + strMsg, "破仓单提示");
                    return;
                }

                // A breakout order uses its own range checkbox and field, replacing the values
                // read earlier for the market panel.
                isCheckRange = jc_traceCheckRange.IsChecked.Value;
                if (isCheckRange)
                {
                    if (string.IsNullOrEmpty(jc_traceCheckRangeNum.Number))
                    {
                        PopWindow win = new PopWindow("您还未输入点差范围！", "建仓提示");
                        win.Show();
                        return;
                    }
                }
                checkRange = string.IsNullOrEmpty(jc_traceCheckRangeNum.Number) ? 0 : float.Parse(jc_traceCheckRangeNum.Number);

                // An unchecked range is forced to 0 even if the field still holds a number.
                if (isCheckRange == false)
                {
                    checkRange = 0;
                }

                if (isConfirm)
                {
                    ConfirmOrder confirmOrder = new ConfirmOrder();
                    confirmOrder.Name = symbolName;
                    confirmOrder.Count = count.ToString();
                    confirmOrder.Price = openTracePrice.ToString();
                    // The confirmation label for a breakout order uses the direction text rather
                    // than buy or sell.
                    confirmOrder.BuyOrSell = "破仓" + marketPriceType;
                    bool? confirmOrder_DialogResult = confirmOrder.ShowDialog();
                    if (confirmOrder_DialogResult == true)
                    {
                        //下单
                        OrderBooks.Instance().PlaceTraceOrder(username, password, sessionKey, counterParty, symbleOpen, upOrDown, count, openTracePrice, checkRange);
                        log.InfoFormat("PlaceTraceOrder: Symbol:{0}, Price:{1}, Count:{2}, UpOrDown:{3}, DeltaPrice:{4}",
                            symbleOpen,
                            openLimitPrice,
                            count,
                            upOrDown,
                            checkRange);
                    }
                }
                else
                {
                    //下单
                    OrderBooks.Instance().PlaceTraceOrder(username, password, sessionKey, counterParty, symbleOpen, upOrDown, count, openTracePrice, checkRange);
                    log.InfoFormat("PlaceTraceOrder: Symbol:{0}, Price:{1}, Count:{2}, UpOrDown:{3}, DeltaPrice:{4}",
                        symbleOpen,
                        openLimitPrice,
                        count,
                        upOrDown,
                        checkRange);
                }
            }
            // This is reached only when no check returned early, including when the confirmation
            // was cancelled.
            m_IsInit = true;
        }

        /// <summary>
        /// Handles the close button. It closes either one grouped holding picked in the grid or the
        /// symbol-level position, using a market order or a stop-gain/stop-loss order.
        /// </summary>
        private void btn_Close_Click(object sender, RoutedEventArgs e)
        {
            //判断是否登录
            bool isLogin = AppInfo.Instance().LoginResult.CanTrade || HoldPosition.Instance().GetList().Count != 0;
            if (isLogin == false)
            {
                PopWindow win = new PopWindow("您没有权限进行下单！", "平仓提示");
                win.Show();
                return;
            }

            if (string.IsNullOrEmpty(symbleClose))
            {
                PopWindow win = new PopWindow("请先选择需要平仓的产品！", "平仓提示");
                win.Show();
                return;
            }

            // When a grouped holding is the target, a grid row must be selected. Its InternalId is
            // sent so the close applies to that holding only.
            if (symbleCloseChanged == true)
            {
                if (dg_Holding.SelectedItem == null)
                {
                    PopWindow win = new PopWindow("请先选择需要平仓的产品！", "平仓提示");
                    win.Show();
                    return;
                }
            }

            bool isCheckRange = false;
            float checkRange = 0;
            int count = 0;
            bool isConfirm = false;
            //市价单变量
            float marketPrice = 0;
            //止盈止损变量
            float stopGainPrice = 0;
            float stopLossPrice = 0;

            string marketCategory = pc_Categories.SelectedItem.ToString();

            string buyOrSell_str = string.Empty;
           
            bool isBuy = pc_BuyRadionBtn.IsChecked.Value;
            string username = AppInfo.Instance().Login.Username;
            string password = AppInfo.Instance().Login.Password;
            string sessionKey = AppInfo.Instance().LoginResult.SessionKey;
            string counterParty = AppInfo.Instance().CounterParty;

            log.InfoFormat("Close: {0},{1},Buy:{2},Qty:{3}", marketCategory, symbleClose, isBuy, pc_Count.Number);

            SubPriceResultObject priceVO = PriceList.Instance().GetPrice(symbleClose);
            int position = 0;
            string symbolName = priceVO != null ? priceVO.NameCN : symbleClose;

            SubPriceResultObject symblePriceVO = PriceList.Instance().GetPrice(symbleClose);
            if (symblePriceVO == null)
            {
                return;
            }
            EBuySell buyOrSell = EBuySell.Buy;
            // A close at market uses the quote of the chosen side: Buy for buying and Sell for
            // selling.
            marketPrice = priceVO.Buy;
            buyOrSell_str = "买入";
            if (isBuy == false)
            {
                buyOrSell = EBuySell.Sell;
                marketPrice = priceVO.Sell;
                buyOrSell_str = "卖出";
            }
            string holdId = string.Empty;

            HoldDetailGroupObjectVO selectedHoldVO = null;

            AccountPositionResultObject childHoldVO = null;

            // In the grouped-holding case, the position and hold id come from the selected row.
            // Otherwise holdId stays empty and the position is looked up by symbol.
            if (symbleCloseChanged == true)
            {
                selectedHoldVO = dg_Holding.SelectedItem as HoldDetailGroupObjectVO;
                if (selectedHoldVO == null)
                {
                    return;
                }
                position = selectedHoldVO.HoldQty;
                holdId = selectedHoldVO.InternalId;
            }
            else
            {
                holdId = string.Empty;
                position = 0;
                childHoldVO = HoldPosition.Instance().GetPosition(symbleClose);
                if (childHoldVO != null)
                {
                    if (isBuy)
                    {
                        // Buying closes a short position and selling closes a long one, so the
                        // side chosen decides which half of the position limits the quantity.
                        position = childHoldVO.ShortPosition;
                    }
                    else
                    {
                        position = childHoldVO.LongPosition;
                    }
                }
                // Zero here also covers a symbol with no position record at all, so there is
                // nothing on that side to close.
                if (position == 0)
                {
                    PopWindow win = new PopWindow("持仓不足，不能平仓产品！", "平仓提示");
                    win.Show();
                    return;
                }

            }
            
            if (string.IsNullOrEmpty(pc_Count.Number))
            {
                PopWindow win = new PopWindow("您还未输入平仓数量！", "平仓提示");
                win.Show();
                return;
            }
            count = int.Parse(pc_Count.Number);

            // The quantity that can be closed is capped by both the held amount and the symbol's
            // per-order limit. With 8 held and a MaxQty of 5, at most 5 can be closed in one
            // order.
            int maxQty = System.Math.Min(position, symblePriceVO.MaxQty);

            if (count > maxQty)
            {
                PopWindow win = new PopWindow("平仓数超过最大范围！", "平仓提示");
                win.Show();
                return;
            }

            if (count <= 0)
            {
                PopWindow win = new PopWindow("请输入正确的平仓数量！", "平仓提示");
                win.Show();
                return;
            }

            isCheckRange = pc_CheckRange.IsChecked.Value;
            if (isCheckRange)
            {
                if (string.IsNullOrEmpty(pc_CheckRangeNum.Number))
                {
                    PopWindow win = new PopWindow("您还未输入点差范围！", "平仓提示");
                    win.Show();
                    return;
                }
                // The spread range is parsed only when its box is checked. Otherwise checkRange
                // stays 0.
                checkRange = float.Parse(pc_CheckRangeNum.Number);
            }

            isConfirm = pc_Conifrm.IsChecked.Value;

            if (marketCategory == "止盈/止损单")
            {
                //检查平仓数量是否在持仓数量范围内
                bool isQtyValidate = PriceHelper.CheckCloseLimitQty(symbleClose, buyOrSell, count);
                if (isQtyValidate == false)
                {
                    PopWindow win = new PopWindow("当前产品持仓数量不足，请检查是否存在该产品的委托交易！", "提示");
                    win.Show();
                    return;
                }
            }

            if (marketCategory == "市价单")
            {
                //市价
                if (isCheckRange == false)
                {
                    checkRange = 0;
                }

                if (isConfirm)
                {
                    ConfirmOrder confirmOrder = new ConfirmOrder();
                    confirmOrder.Name = symbolName;
                    confirmOrder.Count = count.ToString();
                    confirmOrder.Price = marketPrice.ToString();
                    confirmOrder.BuyOrSell = "平仓" + buyOrSell_str;
                    bool? confirmOrder_DialogResult = confirmOrder.ShowDialog();
                    if (confirmOrder_DialogResult == true)
                    {
                        //下单
                        OrderBooks.Instance().PlaceMarketOrder(username, password, sessionKey, counterParty, symbleClose, marketPrice, count, buyOrSell, EOpenClose.Close, holdId, checkRange);
                        log.InfoFormat("Close PlaceMarketOrder：Symbol:{0}, Price:{1}, Count:{2}, BuyOrSell:{3}, DeltaPrice:{4}, InternalId:{5}.",
                            symbleClose,
                            marketPrice,
                            count,
                            buyOrSell,
                            checkRange, holdId);

                    }
                }
                else
                {
                    //下单
                    OrderBooks.Instance().PlaceMarketOrder(username, password, sessionKey, counterParty, symbleClose, marketPrice, count, buyOrSell, EOpenClose.Close, holdId, checkRange);
                    log.InfoFormat("Close PlaceMarketOrder：Symbol:{0}, Price:{1}, Count:{2}, BuyOrSell:{3}, DeltaPrice:{4}, InternalId:{5}.",
                    symbleClose,
                    marketPrice,
                    count,
                    buyOrSell,
                    checkRange, holdId);
                }
            }
            else if (marketCategory == "止盈/止损单")
            {
                bool isSetStopGain = pc_stopGain.IsChecked.Value;
                bool isSetStopLoss = pc_stopLoss.IsChecked.Value;
                // At least one of stop gain or stop loss must be chosen. A side that is not chosen
                // is sent as 0.
                if (isSetStopGain == false && isSetStopLoss == false)
                {
                    PopWindow win = new PopWindow("请选择止盈或止损！", "提示");
                    win.Show();
                    return;
                }
                //止盈价和止损价有效价格检查
                stopGainPrice = 0;
                stopLossPrice = 0;

                float deltaPrice = 0;
                // The helper sets priceCondition by ref on failure. The stop-loss check reuses the
                // same variable, so each message reads the value from its own check.
                PriceHelper.PriceCondition priceCondition = PriceHelper.PriceCondition.MaxPrice;

                if (isSetStopGain == true)
                {
                    stopGainPrice = pc_stopGainPrice.Number;
                    if (stopGainPrice <= 0)
                    {
                        PopWindow win = new PopWindow("请检查您输入的止盈价！", "平仓提示");
                        win.Show();
                        return;
                    }
                    
                    bool checkStopGain = PriceHelper.CheckCloseStopGainPrice(symbleClose, buyOrSell, stopGainPrice, priceVO.Buy, priceVO.Sell, ref priceCondition, ref deltaPrice);
                    if (checkStopGain == false)
                    {
                        //获取价格条件
                        string strNotice = string.Empty;
                        // The condition returned by the helper says whether the allowed bound is a
                        // minimum or a maximum. It is turned into "大于或等于" or "小于或等于" for the
                        // message.
                        if (priceCondition == PriceHelper.PriceCondition.MaxPrice)
                        {
                            strNotice = "大于或等于";
                        }
                        else
                        {
                            strNotice = "小于或等于";
                        }
                        
                        PopWindow win = new PopWindow("输入的止盈价格应" + strNotice + "允许价格范围", "平仓提示");
                        win.Show();
                        return;
                    }
                }
                if (isSetStopLoss == true)
                {
                    stopLossPrice = pc_stopLossPrice.Number;
                    if (stopLossPrice <= 0)
                    {
                        PopWindow win = new PopWindow("请检查您输入的止损价！", "平仓提示");
                        win.Show();
                        return;
                    }

                    bool checkStopLoss = PriceHelper.CheckCloseStopLossPrice(symbleClose, buyOrSell, stopLossPrice, priceVO.Buy, priceVO.Sell, ref priceCondition, ref deltaPrice);
                    if (checkStopLoss == false)
                    {
                        //获取价格条件
                        string strNotice = string.Empty;
                        if (priceCondition == PriceHelper.PriceCondition.MaxPrice)
                        {
                            strNotice = "大于或等于";
                        }
                        else
                        {
                            strNotice = "小于或等于";
                        }

                        PopWindow win = new PopWindow("输入的止损价格应" + strNotice + "允许价格范围", "平仓提示");
                        win.Show();
                        return;
                    }
                }
                
                if (isConfirm)
                {
                    ConfirmOrder confirmOrder = new ConfirmOrder();
                    confirmOrder.Name = symbolName;
                    confirmOrder.Count = count.ToString();
                    confirmOrder.Price = marketPrice.ToString();
                    confirmOrder.BuyOrSell = "平仓" + buyOrSell_str;
                    bool? confirmOrder_DialogResult = confirmOrder.ShowDialog();
                    if (confirmOrder_DialogResult == true)
                    {
                        //下单
                        OrderBooks.Instance().PlaceStopGainLossCloseOrder(username, password, sessionKey, counterParty, symbleClose,
                            count, stopGainPrice, stopLossPrice, buyOrSell, holdId);
                        log.InfoFormat("PlaceStopGainLossCloseOrder：Symbol:{0}, StopGainPrice:{1}, StopLossPrice:{2}, Count:{3}, BuyOrSell:{4}, InternalId:{5}.",
                            symbleClose,
                            stopGainPrice,
                            stopLossPrice,
                            count,
                            buyOrSell, holdId);
                    }
                }
                else
                {
                    //下单
                    OrderBooks.Instance().PlaceStopGainLossCloseOrder(username, password, sessionKey, counterParty, symbleClose,
                         count, stopGainPrice, stopLossPrice, buyOrSell, holdId);
                    log.InfoFormat("PlaceStopGainLossCloseOrder：Symbol:{0}, StopGainPrice:{1}, StopLossPrice:{2}, Count:{3}, BuyOrSell:{4}, InternalId:{5}.",
                        symbleClose,
                        stopGainPrice,
                        stopLossPrice,
                        count,
                        buyOrSell, holdId);
                }
            }
            // As in the open path, this is reached only when no check returned early.
            m_IsInit = true;
        }

        private void btn_Warning_Click(object sender, RoutedEventArgs e)
        {
            WarningSetUp setup = new WarningSetUp();
            setup.ShowDialog();
            // ShowDialog blocks until the settings window closes, so monitoring restarts with the
            // new settings.
            TradingWarningMonitor();
        }

        private void 报表_Click(object sender, RoutedEventArgs e)
        {
            MenuItem item = e.Source as MenuItem;

            ReportUI report = new ReportUI();
            report.Show();
        }


        /// <summary>
        /// The menu item's Tag must be one of the three theme names. Any other tag leaves the style
        /// unchanged.
        /// </summary>
        private void btn_MenuItemStyle(object sender, RoutedEventArgs e)
        {
            MenuItem item = e.Source as MenuItem;
            if (item.Tag.ToString() == "Black")
            {
                SetStyle("Black");
            }
            if (item.Tag.ToString() == "Orange")
            {
                SetStyle("Orange");
            }
            if (item.Tag.ToString() == "Yellow")
            {
                SetStyle("Yellow");
            }
        }

        
    }
}
