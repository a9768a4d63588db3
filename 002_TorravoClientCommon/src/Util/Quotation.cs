/*
 * Validates order prices and quantities against per-symbol quote parameters, and tracks open
 * position lots built from completed fills. Most PriceHelper methods read the symbol's
 * SubPriceResultObject from PriceList.Instance(). When that entry is missing they return 0, false
 * or the unchanged market price. The price checks take a market or limit price, shift it by the
 * symbol's spreads, round it to two decimals, and hand the bound back with the direction the
 * entered price must meet. HoldDetail is one shared instance fed through AddOrderBook. Opening
 * fills create lots, and closing fills reduce them either by memo tag or first-in-first-out,
 * waiting in caches until a lot can absorb them.
 */
using System;
using System.Collections.Generic;

namespace Torravo.Client.Common.Util
{
    public class PriceHelper
    {
        private static log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Returned through priceMinMax so a caller knows which side of restrictPrice the entered
        /// price must lie on: GreaterEqual means price &gt;= restrictPrice passes, LessEqual means
        /// price &lt;= restrictPrice passes.
        /// </summary>
        public enum PriceCondition
        {
             GreaterEqual,
             LessEqual
        };

        /// <summary>
        /// Reads MaxQty from the symbol's quote entry; a symbol with no entry yields 0.
        /// </summary>
        public static int GetSymbolMaxQty(string symbol)
        {
            Model.SubPriceResultObject sub = PriceList.Instance().GetPrice(symbol);
            if (sub == null)
            {
                return 0;
            }

            return sub.MaxQty;
        }

        public static bool CheckSymbolOpenQty(string symbol, int qty)
        {
            bool flag = true;
            // Passes when qty is at most the symbol's MaxQty. With no quote entry the limit is 0,
            // so qty 1 fails while qty 0 passes.
            if (qty > GetSymbolMaxQty(symbol))
            {
                flag = false;
            }

            return flag;
        }

        /// <summary>
        ///  获得标的价格和指定差额浮动后的报价
        /// </summary>
        public static float GetMarketPriceWithDelta(string symbol, Model.EBuySell buySell, float marketPrice, float maxDelta)
        {
            Model.SubPriceResultObject sub = PriceList.Instance().GetPrice(symbol);
            if(sub == null)
            {
                // Without a quote there is no DecimalNum to scale maxDelta, so the market price
                // comes back unchanged.
                return marketPrice;
            }

            float price = 0;
            // maxDelta arrives in units of the last price decimal and is scaled by 10^DecimalNum:
            // DecimalNum 2 and maxDelta 5 give 0.05, so a buy at 12.30 returns 12.35 and a sell
            // returns 12.25.
            maxDelta = maxDelta / (float)Math.Pow(10, sub.DecimalNum);
            // Only Buy moves the price up; any other EBuySell value is handled as a sell.
            if (buySell == Model.EBuySell.Buy)
            {
                price = marketPrice + maxDelta;
            }
            else
            {
                price = marketPrice - maxDelta;
            }

            return price;
        }

        /// <summary>
        /// 开仓对标的限价单报价进行检查
        /// </summary>
        public static bool CheckOpenLimitPrice(string symbol, Model.EBuySell buySell, float price, float marketBuy, float marketSell, out PriceCondition priceMinMax, out float restrictPrice)
        {
            bool flag = false;
            // The out values are set before the quote lookup so that every path assigns them,
            // including the no-quote return of false; the other check methods follow the same
            // pattern.
            priceMinMax = PriceCondition.GreaterEqual;
            restrictPrice = 0;
            Model.SubPriceResultObject sub = PriceList.Instance().GetPrice(symbol);
            if (sub == null)
            {
                return false;
            }

            if (buySell == Model.EBuySell.Buy)
            {
                priceMinMax = PriceCondition.LessEqual;
                // A buy limit must sit at least MinPriceSpread below the current sell price:
                // marketSell 100.50 and MinPriceSpread 0.30 give 100.20, so a price of 100.20
                // passes and 100.21 fails.
                restrictPrice = marketSell - sub.MinPriceSpread;
                // The bound is rounded to two decimals whatever the symbol's DecimalNum, while
                // price itself is compared unrounded.
                restrictPrice = (float)Math.Round(restrictPrice, 2);
                if (price <= restrictPrice)
                {
                    flag = true;
                }
            }
            else
            {
                priceMinMax = PriceCondition.GreaterEqual;
                // A sell limit mirrors the buy case: it must be at least MinPriceSpread above the
                // current buy price.
                restrictPrice = marketBuy + sub.MinPriceSpread;
                restrictPrice = (float)Math.Round(restrictPrice, 2);
                if (price >= restrictPrice)
                {
                    flag = true;
                }
            }

            return flag;
        }
        /// <summary>
        /// 开仓对标的止盈报价进行检查
        /// </summary>
        public static bool CheckOpenStopGainPrice(string symbol, Model.EBuySell buySell, float price, float limitPrice, out PriceCondition priceMinMax, out float restrictPrice)
        {
            bool flag = false;
            priceMinMax = PriceCondition.GreaterEqual;
            restrictPrice = 0;
            Model.SubPriceResultObject sub = PriceList.Instance().GetPrice(symbol);
            if (sub == null)
            {
                return false;
            }

            if (buySell == Model.EBuySell.Buy)
            {
                //1.多仓止盈报价大于限价单报价+最小限价差-跳动差
                priceMinMax = PriceCondition.GreaterEqual;
                // With limitPrice 100.00, MinPriceSpread 0.50 and PriceSpread 0.10 the bound is
                // 100.40, so a long take-profit of 100.40 or more passes.
                restrictPrice = limitPrice + sub.MinPriceSpread - sub.PriceSpread;
                restrictPrice = (float)Math.Round(restrictPrice, 2);
                if (price >= restrictPrice)
                {
                    flag = true;
                }
            }
            else
            {
                //2.空仓止盈报价小于限价单报价-最小限价差+跳动差
                priceMinMax = PriceCondition.LessEqual;
                // With the same numbers a short take-profit must be at most 99.60.
                restrictPrice = limitPrice - sub.MinPriceSpread + sub.PriceSpread;
                restrictPrice = (float)Math.Round(restrictPrice, 2);
                if (price <= restrictPrice)
                {
                    flag = true;
                }
            }

            return flag;
        }
        /// <summary>
        /// 开仓对标的止损报价进行检查
        /// </summary>
        public static bool CheckOpenStopLossPrice(string symbol, Model.EBuySell buySell, float price, float limitPrice, out PriceCondition priceMinMax, out float restrictPrice)
        {
            bool flag = false;
            priceMinMax = PriceCondition.GreaterEqual;
            restrictPrice = 0;
            Model.SubPriceResultObject sub = PriceList.Instance().GetPrice(symbol);
            if (sub == null)
            {
                return false;
            }

            if (buySell == Model.EBuySell.Buy)
            {
                //1.多仓止损报价小于限价单报价-最小限价差-跳动差
                priceMinMax = PriceCondition.LessEqual;
                // With the same numbers a long stop-loss must be at most 99.40; here PriceSpread
                // widens the gap, whereas CheckOpenStopGainPrice subtracts it.
                restrictPrice = limitPrice - sub.MinPriceSpread - sub.PriceSpread;
                restrictPrice = (float)Math.Round(restrictPrice, 2);
                if (price <= restrictPrice)
                {
                    flag = true;
                }
            }
            else
            {
                //2.空仓止损报价大于限价单报价+最小限价差+跳动差
                priceMinMax = PriceCondition.GreaterEqual;
                // With the same numbers a short stop-loss must be at least 100.60.
                restrictPrice = limitPrice + sub.MinPriceSpread + sub.PriceSpread;
                restrictPrice = (float)Math.Round(restrictPrice, 2);
                if (price >= restrictPrice)
                {
                    flag = true;
                }
            }

            return flag;
        }
        /// <summary>
        /// 平仓对标的止盈报价检查
        /// </summary>
        public static bool CheckCloseStopGainPrice(string symbol, Model.EBuySell buySell, float price, float marketBuy, float marketSell, out PriceCondition priceMinMax, out float restrictPrice)
        {
            bool flag = false;
            priceMinMax = PriceCondition.GreaterEqual;
            restrictPrice = 0;
            Model.SubPriceResultObject sub = PriceList.Instance().GetPrice(symbol);
            if (sub == null)
            {
                return false;
            }

            if (buySell == Model.EBuySell.Buy)
            {
                //1.多仓止盈报价小于(买入价-最小限价差)
                priceMinMax = PriceCondition.LessEqual;
                // Closing checks measure from the live quote rather than a limit price: marketBuy
                // 50.00 and MinPriceSpread 0.20 give 49.80 for the Buy side.
                restrictPrice = marketBuy - sub.MinPriceSpread;
                restrictPrice = (float)Math.Round(restrictPrice, 2);
                if (price <= restrictPrice)
                {
                    flag = true;
                }
            }
            else
            {
                //2.空仓止盈报价大于(卖出价+最小限价差)
                priceMinMax = PriceCondition.GreaterEqual;
                // The other side measures from marketSell instead: 50.40 plus 0.20 gives 50.60,
                // and the price must be at or above it.
                restrictPrice = marketSell + sub.MinPriceSpread;
                restrictPrice = (float)Math.Round(restrictPrice, 2);
                if (price >= restrictPrice)
                {
                    flag = true;
                }
            }

            return flag;
        }
        /// <summary>
        /// 平仓对标的止损报价检查
        /// </summary>
        public static bool CheckCloseStopLossPrice(string symbol, Model.EBuySell buySell, float price, float marketBuy, float marketSell, out PriceCondition priceMinMax, out float restrictPrice)
        {
            bool flag = false;
            priceMinMax = PriceCondition.GreaterEqual;
            restrictPrice = 0;
            Model.SubPriceResultObject sub = PriceList.Instance().GetPrice(symbol);
            if (sub == null)
            {
                return false;
            }

            if (buySell == Model.EBuySell.Buy)
            {
                //1.多仓止损报价大于(买入价+最小限价差)
                priceMinMax = PriceCondition.GreaterEqual;
                // Same quote legs as CheckCloseStopGainPrice but with the directions swapped, so a
                // Buy stop-loss needs a price at or above marketBuy plus MinPriceSpread.
                restrictPrice = marketBuy + sub.MinPriceSpread;
                restrictPrice = (float)Math.Round(restrictPrice, 2);
                if (price >= restrictPrice)
                {
                    flag = true;
                }
            }
            else
            {
                //2.空仓止损报价小于卖出价-最小限价差
                priceMinMax = PriceCondition.LessEqual;
                restrictPrice = marketSell - sub.MinPriceSpread;
                restrictPrice = (float)Math.Round(restrictPrice, 2);
                if (price <= restrictPrice)
                {
                    flag = true;
                }
            }

            return flag;
        }
        /// <summary>
        /// 对标的停损量检查
        /// </summary>
        public static bool CheckTracePrice(string symbol, Model.EUpDown upDown, float price, float marketBuy, float marketSell, out PriceCondition priceMinMax, out float restrictPrice)
        {
            bool flag = false;
            priceMinMax = PriceCondition.GreaterEqual;
            restrictPrice = 0;
            Model.SubPriceResultObject sub = PriceList.Instance().GetPrice(symbol);
            if (sub == null)
            {
                return false;
            }

            // Only EUpDown.Up takes the upward branch; every other value is checked as a downward
            // break.
            if (upDown == Model.EUpDown.Up)
            {
                //1.趋突破大于(买入价+最小限价差)
                priceMinMax = PriceCondition.GreaterEqual;
                // marketBuy 20.00 and MinPriceSpread 0.05 give 20.05, so a trigger of 20.05 or
                // higher passes.
                restrictPrice = marketBuy + sub.MinPriceSpread;
                restrictPrice = (float)Math.Round(restrictPrice, 2);
                if (price >= restrictPrice)
                {
                    flag = true;
                }
            }
            else
            {
                //2.趋跌破小于卖出价-最小限价差
                priceMinMax = PriceCondition.LessEqual;
                restrictPrice = marketSell - sub.MinPriceSpread;
                restrictPrice = (float)Math.Round(restrictPrice, 2);
                if (price <= restrictPrice)
                {
                    flag = true;
                }
            }

            return flag;
        }
        /// <summary>
        /// 计算浮动盈亏
        /// </summary>
        /// <summary>
        /// The highest price an order may take: the market price of its side plus the symbol's
        /// PriceSpread, rounded to two decimals. Returns how far price lies below it, 0 when it is
        /// above it or the symbol has no quote.
        /// </summary>
        public static float GetUpperLimit(string symbol, float price, float marketPrice, out double upperLimit)
        {
            upperLimit = 0;
            Model.SubPriceResultObject sub = PriceList.Instance().GetPrice(symbol);
            if (sub == null)
            {
                return 0;
            }
            // Unlike the check methods this uses PriceSpread, not MinPriceSpread, and rounds in
            // double: marketPrice 10.00 and PriceSpread 0.50 give 10.50, so price 10.20 returns
            // about 0.30 and price 10.80 returns 0.
            upperLimit = Math.Round(marketPrice + sub.PriceSpread, 2);
            return (float)Math.Max(0, upperLimit - price);
        }

        /// <summary>
        /// Floating profit or loss of a holding: a Buy position is valued at marketSell and any
        /// other side at marketBuy. The price difference is rounded to two decimals before being
        /// scaled by quantity and Multiplier, and a symbol with no quote gives 0.
        /// </summary>
        public static float CalcFloatPL(string symbol, Model.EBuySell buySell, int holdQty, float avgPrice, float marketBuy, float marketSell)
        {
            double floatPl = 0;
            Model.SubPriceResultObject sub = PriceList.Instance().GetPrice(symbol);
            if (sub == null)
            {
                return 0;
            }

            if (buySell == Model.EBuySell.Buy)
            {
                // avgPrice 10.00, marketSell 10.25, holdQty 2 and Multiplier 100 give 0.25 × 2 ×
                // 100 = 50; a sell price of 9.90 gives -20.
                floatPl = Math.Round(marketSell - avgPrice, 2) * holdQty * sub.Multiplier;
            }
            else
            {
                // A short gains as marketBuy falls below avgPrice, so the operands are reversed.
                floatPl = Math.Round(avgPrice - marketBuy, 2) * holdQty * sub.Multiplier;
            }

            return (float)floatPl;
        }

        /// <summary>
        /// 验证平仓限价单是否溢出
        /// </summary>
        public static bool CheckCloseLimitQty(string symbol, Model.EBuySell buySell, int qty)
        {
            logger.InfoFormat("CheckCloseLimitQty: {0},{1},{2}", symbol, buySell, qty);
            // With no held position for the symbol nothing can be closed and the check fails.
            Model.AccountPositionResultObject pos = HoldPosition.Instance().GetPosition(symbol);
            if (pos == null)
            {
                logger.Info("CheckCloseLimitQty: no position");
                return false;
            }

            List<Model.OrderBookObject> listOrders = OrderBooks.Instance().GetList(OrderBooks.SearchType.LimitOrder);
            // With no limit orders in the book nothing is queued, and the held quantity alone is
            // compared below.
            if (listOrders == null || listOrders.Count == 0)
            {
                logger.Info("CheckCloseLimitQty: no limit orders");
                listOrders = new List<Model.OrderBookObject>();
            }

            int holdQty = 0;
            int queueQty = 0;
            if (buySell == Model.EBuySell.Buy)
            {
                // Closing with a buy reduces a short position and closing with a sell reduces a
                // long one, so the opposite side's quantity is what is available.
                holdQty = pos.ShortPosition;
            }
            else
            {
                holdQty = pos.LongPosition;
            }

            foreach (Model.OrderBookObject order in listOrders)
            {
                // Committed quantity is summed only from close orders on the same symbol and side
                // whose DealType is one of the three stop types; other close orders in the list
                // are not counted.
                if (order.OpenClose == Model.EOpenClose.Close && order.StockSymbol == symbol && order.BuySell == buySell)
                {
                    if (order.DealType == Model.EDealType.StopGainLossOrder || order.DealType == Model.EDealType.StopGainOrder || order.DealType == Model.EDealType.StopLossOrder)
                    {
                        queueQty += order.Qty;
                    }
                }
            }

            logger.InfoFormat("CheckCloseLimitQty: holdQty:{0},queueQty:{1},qty:{2}", holdQty, queueQty, qty);
            // Passes when the free quantity covers the request: ShortPosition 10, queued 6 and qty
            // 4 give 10 - 6 = 4 >= 4, so true, while qty 5 fails.
            if (holdQty - queueQty >= qty)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        ///  计算最大可开仓手数
        /// </summary>
        public static int GetMaxOrderQty(string symbol, int sysQty, double deposit, float price)
        {
            int maxQty = 0;
            int qty = 0;
            // A non-positive deposit allows no lots, and this is checked before the quote lookup.
            if(deposit <= 0)
            {
                return 0;
            }

            Model.SubPriceResultObject sub = PriceList.Instance().GetPrice(symbol);
            if(sub == null)
            {
                return 0;
            }

            // Margin per lot is price × Multiplier × MarginRate truncated to int, for example 10.5
            // × 100 × 0.1 = 105. A deposit of 1000 then affords 1000 / 105 truncated to 9 lots,
            // capped at sysQty.
            int marginPerQty = (int)(price * sub.Multiplier * sub.MarginRate);
            // When the product truncates to 0 the deposit sets no limit, the division is skipped,
            // and sysQty is returned as is.
            if(marginPerQty != 0)
            {
                qty = (int)(deposit / marginPerQty);
                maxQty = Math.Min(sysQty, qty);
            }
            else
            {
                maxQty = sysQty;
            }
            
            return maxQty;
        }
    }
    /// <summary>
    /// Builds a list of open lots from completed fills and reduces the lots as closing fills
    /// arrive; one instance, created when the type initialises, is shared through Instance().
    /// GetGroupList returns the live list itself, so later fills change what a caller already
    /// holds.
    /// </summary>
    public class HoldDetail
    {
        private static log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private static HoldDetail single = new HoldDetail();

        private Dictionary<string, Model.OrderBookObject> dicAssigned;
        /// <summary>
        /// One entry per opening fill in arrival order, which ClosePosition relies on for
        /// first-in-first-out matching. This class only lowers HoldQty and never removes entries,
        /// so closed lots stay in the list.
        /// </summary>
        private List<Model.HoldDetailGroupObject> listHoldDetailGroup;
        /// <summary>
        /// Tagged closing fills, with "Close:" in Memo, that have not yet found a group with a
        /// matching InternalId.
        /// </summary>
        private List<Model.OrderBookObject> cacheOrder = new List<Model.OrderBookObject>();
        /// <summary>
        /// Untagged closing fills not yet fully applied; their Qty holds the unapplied remainder.
        /// </summary>
        private List<Model.OrderBookObject> cachePosition = new List<Model.OrderBookObject>();

        private HoldDetail()
        {
            dicAssigned = new Dictionary<string, Model.OrderBookObject>();
            listHoldDetailGroup = new List<Model.HoldDetailGroupObject>();
        }

        public static HoldDetail Instance()
        {
            return single;
        }

        public void AddOrderBook(Model.OrderBookObject oOrder)
        {
            // Only orders with Status Completed are taken; null orders and the symbol "CNY" are
            // dropped without logging.
            if (oOrder == null || oOrder.Status != Model.EOrderStatus.Completed || oOrder.StockSymbol == "CNY")
            {
                return;
            }
            ProcessOrderBook(oOrder);
        }

        public List<Model.HoldDetailGroupObject> GetGroupList()
        {
            return listHoldDetailGroup;
        }

        /// <summary>
        /// 处理成交信息
        /// </summary>
        private void ProcessOrderBook(Model.OrderBookObject orderDisplay)
        {
            logger.DebugFormat("Process order: {0}", orderDisplay.OrderNumber);
            // Tag1 and Qty are written on the object returned by Clone, not on orderDisplay.
            Model.OrderBookObject order = (Model.OrderBookObject)orderDisplay.Clone();
            if (order.OpenClose == Model.EOpenClose.Open)
            {
                //1.开仓单做标记入队列
                if (!string.IsNullOrEmpty(order.Memo))
                {
                    // Memo is a ';'-separated list, and the last item starting with "Open:"
                    // supplies the lot id: "Open:A7;x" sets Tag1 to "A7". Without such an item
                    // Tag1 keeps its cloned value.
                    string[] strItems = order.Memo.Split(';');
                    foreach (string s in strItems)
                    {
                        if (!string.IsNullOrEmpty(s) && s.StartsWith("Open:"))
                        {
                            order.Tag1 = s.Substring("Open:".Length);
                        }
                    }
                }

                Model.HoldDetailGroupObject group = new Model.HoldDetailGroupObject();
                group.InternalId = order.Tag1;
                group.BuySell = order.BuySell;
                group.HoldQty = order.Qty;
                group.OrderNumber = order.OrderNumber;
                group.Price = order.Price;
                group.StockSymbol = order.StockSymbol;
                group.SubmitType = order.SubmitType;
                group.TranscationNumber = order.TranscationNumber;
                group.CreateTime = order.CreationTime;
                // The lot is added before the cache replays below so that closes which arrived
                // early can find it.
                listHoldDetailGroup.Add(group);
                // Closes cached before this opening fill are applied to it now.
                cacheOrder.RemoveAll(PickOutCloseOrder);
                // Untagged remainders are replayed first-in-first-out across all lots, so they may
                // land on older lots that still hold quantity rather than on the new one.
                cachePosition.RemoveAll(ClosePosition);

                logger.DebugFormat("Open: {0},{1},{2},{3},{4},{5}", order.StockSymbol, order.OrderNumber, order.BuySell, order.Qty, order.Price, order.Tag1);
            }
            else
            {
                //2.有标记的平仓单
                if (!string.IsNullOrEmpty(order.Memo) && order.Memo.IndexOf("Close:") >= 0)
                {
                    // A tagged close may arrive before its opening fill. It stays cached and every
                    // cached close is retried on each new tagged close and opening fill.
                    cacheOrder.Add(order);
                    // RemoveAt shifts later items down one slot, so i is stepped back to test the
                    // item that moved into slot i; the loop over cachePosition does the same.
                    for (int i=0; i<cacheOrder.Count; i++)
                    {
                        if (PickOutCloseOrder(cacheOrder[i]))
                        {
                            cacheOrder.RemoveAt(i);
                            i--;
                        }
                    }

                    logger.DebugFormat("Remain CloseOrder: {0}", cacheOrder.Count);
                    foreach (Model.OrderBookObject o in cacheOrder)
                    {
                        logger.DebugFormat("Remain Order: {0},{1},{2},{3},{4},{5}", o.StockSymbol, o.OrderNumber, o.BuySell, o.Qty, o.Price, o.Tag1);
                    }
                }
                //3.无标记的平仓单
                else
                {
                    // Untagged closes are cached the same way and retried against all groups on
                    // every new untagged close and opening fill.
                    cachePosition.Add(order);
                    for(int i=0; i<cachePosition.Count; i++)
                    {
                        // ClosePosition reduces order.Qty in place. The order leaves the cache
                        // once its whole quantity is applied; a remainder waits for the next
                        // untagged close or opening fill.
                        if (ClosePosition(cachePosition[i]))
                        {
                            cachePosition.RemoveAt(i);
                            i--;
                        }
                    }
                    logger.DebugFormat("Remain ClosePosition: {0}", cachePosition.Count);
                    foreach (Model.OrderBookObject o in cachePosition)
                    {
                        logger.DebugFormat("Remain Position: {0},{1},{2},{3},{4},{5}", o.StockSymbol, o.OrderNumber, o.BuySell, o.Qty, o.Price, o.Tag1);
                    }
                }
            }
        }

        /// <summary>
        /// 根据标记，关闭仓位
        /// </summary>
        private bool PickOutCloseOrder(Model.OrderBookObject order)
        {
            bool flag = false;
            // As on the open side, the last ';'-separated item starting with "Close:" sets Tag1. A
            // Memo holding "Close:" only inside another item leaves Tag1 as it was.
            string[] strItems = order.Memo.Split(';');
            foreach (string s in strItems)
            {
                if (!string.IsNullOrEmpty(s) && s.StartsWith("Close:"))
                {
                    order.Tag1 = s.Substring("Close:".Length);
                }
            }

            // Every group with the same InternalId is reduced by the full order.Qty, without
            // comparing symbol or side and with no floor at zero. The result is true if at least
            // one group matched, and that is what takes the order out of cacheOrder.
            for (int i = 0; i < listHoldDetailGroup.Count; i++)
            {
                Model.HoldDetailGroupObject group = listHoldDetailGroup[i];
                if (group.InternalId == order.Tag1)
                {
                    logger.DebugFormat("Close Order: {0},{1},{2},{3},{4},{5}", group.StockSymbol, group.OrderNumber, group.BuySell, group.HoldQty, order.Qty, group.InternalId);
                    group.HoldQty = group.HoldQty - order.Qty;
                    flag = true;
                }
            }

            return flag;
        }

        /// <summary>
        ///  FIFO 先进先出
        /// </summary>
        private bool ClosePosition(Model.OrderBookObject order)
        {
            bool flag = false;
            // Lots are visited in insertion order, so older lots close first. With opposite-side
            // lots of 3 and 5 and a close of 4, the first drops to 0 leaving 1, the second drops
            // to 4, and the order reaches 0.
            for (int i = 0; i < listHoldDetailGroup.Count; i++)
            {
                Model.HoldDetailGroupObject group = listHoldDetailGroup[i];
                //平仓逻辑
                if ((group.HoldQty > 0) && (order.Qty > 0) && (group.StockSymbol == order.StockSymbol) && (order.BuySell != group.BuySell))
                {
                    if (order.Qty >= group.HoldQty)
                    {
                        logger.DebugFormat("Close Position1: {0},{1},{2},{3}", group.StockSymbol, group.BuySell, group.HoldQty, order.Qty);
                        order.Qty = order.Qty - group.HoldQty;
                        group.HoldQty = 0;
                    }
                    else
                    {
                        logger.DebugFormat("Close Position2: {0},{1},{2},{3}", group.StockSymbol, group.BuySell, group.HoldQty, order.Qty);
                        group.HoldQty = group.HoldQty - order.Qty;
                        order.Qty = 0;
                    }
                    flag = true;
                }
            }

            // True only when some lot matched and the whole quantity was applied. A partial match
            // leaves the remainder in order.Qty and returns false. An order arriving with Qty 0
            // matches nothing and also returns false, so it stays in cachePosition.
            return flag && order.Qty == 0;
        }
    }
}
