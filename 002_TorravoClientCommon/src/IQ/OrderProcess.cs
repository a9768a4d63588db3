/*
 * Builds OrderObject requests for single orders, an opening order with stop-gain and stop-loss
 * closes, paired one-cancels-other closes, close-then-open pairs and trace orders, filling
 * account, session and symbol fields on each. Linked orders share a group id made of "C", the
 * account id, a seed and a number drawn from a static counter. The seed arrives from ITSService
 * through a callback that stores seedId and signals an event the builders wait on for up to five
 * seconds. The seed is requested only while seedId is still 0, so after one reply every later
 * group built by the same instance reuses it.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using Torravo.Client.Common.Model;
using Torravo.Client.Common.Service;
using Torravo.Client.Common.Util;
using System.Threading;

namespace IQ
{
    /// <summary>
    /// Holds per-instance seed state. The only state shared between instances is the static group
    /// counter.
    /// </summary>
    class OrderProcess 
    {
        /// <summary>
        /// Static so every instance draws from one counter. It is taken with Interlocked, so two
        /// threads building orders at once get different group numbers.
        /// </summary>
        private static int OrderGrpId = 1;
        /// <summary>
        /// Starts unsignaled. It is reset before each seed request and set by OnSeedIdResult, which
        /// lets a builder block until the reply arrives.
        /// </summary>
        private ManualResetEvent seedIdResult;
        /// <summary>
        /// 0 means no seed has been received yet. getGroupOID treats 0 as a request to build a seed
        /// from the current date instead.
        /// </summary>
        private int seedId = 0;

        public OrderProcess()
        {
            seedIdResult = new ManualResetEvent(false);
            // The handler is assigned with "=", not "+=", so it takes the place of whatever
            // handler the shared service held before rather than adding to it.
            ITSService.Instance().OnSeedIdResult = new ITSService.SeedIdResult(OnSeedIdResult);
        }

        /// <summary>
        /// seedId is written before the event is set, so a builder woken by WaitOne reads the new
        /// seed and not 0.
        /// </summary>
        private void OnSeedIdResult(SeedIdResultObject result)
        {
            seedId = result.SeedId;
            seedIdResult.Set();
        }

        /// <summary>
        /// Builds a local timestamp to the second followed by Random.Next(100), which is 0 to 99
        /// and not zero-padded. The result is 15 or 16 digits: a draw of 7 adds one digit and a
        /// draw of 42 adds two.
        /// </summary>
        private string getPopupId()
        {
            string datestr = DateTime.Now.ToString("yyyyMMddHHmmss");
            string randomNum = new Random().Next(100).ToString();
            string popupId = datestr + randomNum;

            return popupId;
        }

        /// <summary>
        /// The seedId parameter shadows the field, so the fallback below changes only the local
        /// copy and the next call still sees field seedId 0. Account id and seed are joined with no
        /// separator: accId "A1" with seed 57 gives "CA157".
        /// </summary>
        private string getGroupOID(string accId, int seedId)
        {
            if (seedId == 0)
            {
                DateTime datim = DateTime.Now;
                // Packs year offset, month and day into one number with 12 months of 31 days per
                // year. The packed number is then multiplied by 100 and gets Random.Next(999),
                // which is 0 to 998.
                seedId = (datim.Year - 2000) * 12 * 31 + datim.Month * 31 + datim.Day;
                seedId = seedId * 100 + new Random().Next(999);
            }
            return ("C" + accId + seedId);
        }

        /// <summary>
        /// Builds one order that defaults to a market order. When delta is above 0, price goes
        /// through PriceHelper to get a limit price and the FillOrKill instruction is added to
        /// SubmitType. Otherwise price is not used.
        /// </summary>
        public OrderObject makeOrder(string accId, string accPwd, string sessionKey, string company, 
            string symbol,float price, int qty, EBuySell BuySell, EOpenClose openClose, string memo, float delta = 0f )
        {
            OrderObject order = new OrderObject();
            order.AccountId = accId;
            order.AccountPassword = accPwd;
            order.SessionKey = sessionKey;
            order.CounterParty = company;
            order.Qty = qty;
            order.StockSymbol = symbol;
            order.BuySell = BuySell;
            order.OpenClose = openClose;
            // Each getPopupId call draws a new random suffix, so PopupId, Memo and InternalTxId
            // can carry different ids.
            order.PopupId = String.Format("Original=PMEEntry,PopupID={0}", getPopupId());
            if (openClose == EOpenClose.Open)
            {
                order.Memo = String.Format("Open:{0};", getPopupId());
                order.InternalTxId = getPopupId();
            }
            else
            {
                // An empty or null memo leaves Memo at OrderObject's default for closing orders.
                if (!String.IsNullOrEmpty(memo))
                {
                    order.Memo = String.Format("Close:{0};", memo);
                }
            }
            order.SubmitType = (int)OrderObject.OrderInstruction.MarketOrder;
            if (delta > 0)
            {
                order.LimitedPrice = PriceHelper.GetMarketPriceWithDelta(symbol, BuySell, price, delta);
                order.SubmitType += (int)OrderObject.OrderInstruction.FillOrKill;
            }
            return order;
        }

        /// <summary>
        /// Returns the opening limit order first, then a stop-gain close and a stop-loss close if
        /// their prices are above 0. The closes take the opposite side at the same quantity. The
        /// opening order is SEQ=1 and the closes are SEQ=2 of one OAO group. When both closes exist
        /// they also share an OCO group. With no stops the result is a single limit order. With
        /// stops, the opening order's SubmitType is not assigned here and keeps OrderObject's
        /// default.
        /// </summary>
        public List<OrderObject> MakeDependedOrders(string accId, string accPwd, string sessionKey, string company,
            string symbol, int qty, float price, EBuySell BuySell,
            float stopGain = 0, float stopLoss = 0)
        {
            List<OrderObject> orders = new List<OrderObject>();
            OrderObject openOrder = null;
            OrderObject CloseStopGain = null;
            OrderObject CloseStopLoss = null;
            // One id ties the opening memo, InternalTxId and both closing memos together, so a
            // close can be matched to its opening order.
            string popupId = getPopupId();
            string groupID = null;
            string tmpGroupID = null;
            string tmp2GroupID = null;

            openOrder = new OrderObject();
            openOrder.AccountId = accId;
            openOrder.AccountPassword = accPwd;
            openOrder.SessionKey = sessionKey;
            openOrder.CounterParty = company;
            openOrder.StockSymbol = symbol;
            openOrder.Qty = qty;
            openOrder.BuySell = BuySell;
            openOrder.LimitedPrice = price;
            openOrder.OpenClose = EOpenClose.Open;
            openOrder.Memo = String.Format("Open:{0};", popupId);
            openOrder.InternalTxId = popupId;        
            openOrder.PopupId = String.Format("Original=PMEEntry,PopupID={0}", getPopupId()); 
            if( stopGain == 0 && stopLoss == 0)
            {
                openOrder.SubmitType = (int)OrderObject.OrderInstruction.LimitOrder;
            }
            
            if (stopGain > 0 || stopLoss > 0)
            {
                // A seed is requested only until one arrives. If no reply comes within 5000 ms,
                // seedId stays 0, getGroupOID uses its date fallback, and the next grouped order
                // asks the service again.
                if (seedId == 0)
                {
                    seedIdResult.Reset();
                    ITSService.Instance().GetSeedId();
                    seedIdResult.WaitOne(5000);
                }
                tmpGroupID = getGroupOID(accId, seedId);
                // Interlocked.Increment returns the new value, so subtracting 1 yields the value
                // before this call. With the counter at 1, this group gets suffix 1 and the
                // counter moves to 2.
                groupID = tmpGroupID + (Interlocked.Increment(ref OrderGrpId) - 1);

                openOrder.CombinedOrder = true;
                openOrder.CombinedTypeBit = (int)OrderObject.CombinedType.Combined;
                openOrder.GroupId = "OAO:OAOGroup=" + groupID+",SEQ=1";
            }

            if (stopGain > 0)
            {
                 CloseStopGain = new OrderObject();
                CloseStopGain.AccountId = accId;
                CloseStopGain.AccountPassword = accPwd;
                CloseStopGain.SessionKey = sessionKey;
                CloseStopGain.CounterParty = company;
                CloseStopGain.Qty = qty;
                CloseStopGain.StockSymbol = symbol;
                CloseStopGain.LimitedPrice = stopGain;
                // Price keeps the opening price, while LimitedPrice holds the stop-gain trigger.
                CloseStopGain.Price = price;
                CloseStopGain.OpenClose = EOpenClose.Close;
                CloseStopGain.SubmitType = (int)OrderObject.OrderInstruction.StopGainLoss;
                CloseStopGain.Memo = String.Format("Close:{0};", popupId);
                CloseStopGain.PopupId = String.Format("Original=PMEEntry,PopupID={0}", getPopupId());
                CloseStopGain.CombinedOrder = true;
                CloseStopGain.CombinedTypeBit = (int)OrderObject.CombinedType.Combined
                                    + (int)OrderObject.CombinedType.StopGain;
                // A close takes the side opposite the opening order, so a Buy opening gets Sell
                // closes.
                if (BuySell == EBuySell.Buy)
                {
                    CloseStopGain.BuySell = EBuySell.Sell;
                }
                else
                {
                    CloseStopGain.BuySell = EBuySell.Buy;
                }
                CloseStopGain.GroupId = "OAO:OAOGroup=" + groupID + ",SEQ=2";
            }

            if (stopLoss > 0)
            {
                CloseStopLoss = new OrderObject();
                CloseStopLoss.AccountId = accId;
                CloseStopLoss.AccountPassword = accPwd;
                CloseStopLoss.SessionKey = sessionKey;
                CloseStopLoss.CounterParty = company;
                CloseStopLoss.Qty = qty;
                CloseStopLoss.StockSymbol = symbol;
                CloseStopLoss.LimitedPrice = stopLoss;
                CloseStopLoss.Price = price;
                CloseStopLoss.OpenClose = EOpenClose.Close;
                CloseStopLoss.SubmitType = (int)OrderObject.OrderInstruction.StopGainLoss;
                CloseStopLoss.Memo = String.Format("Close:{0};", popupId);
                CloseStopLoss.PopupId = String.Format("Original=PMEEntry,PopupID={0}", getPopupId()); 
                CloseStopLoss.CombinedOrder = true;
                CloseStopLoss.CombinedTypeBit = (int)OrderObject.CombinedType.Combined
                                    + (int)OrderObject.CombinedType.StopLoss;
                if (BuySell == EBuySell.Buy)
                {
                    CloseStopLoss.BuySell = EBuySell.Sell;
                }
                else
                {
                    CloseStopLoss.BuySell = EBuySell.Buy;
                }
                // Both closes carry SEQ=2 of the same OAO group, so they rank equally after the
                // opening order.
                CloseStopLoss.GroupId = "OAO:OAOGroup=" + groupID + ",SEQ=2";
            }

            if (stopGain > 0 && stopLoss > 0)
            {
                // A second counter draw gives the OCO id. With the counter at 5 on entry, the OAO
                // group ends in 5 and the OCO group ends in 6, and each close's GroupId becomes
                // "OAO:OAOGroup=…5,SEQ=2;OCO:OCOGroup=…6".
                tmp2GroupID = tmpGroupID + (Interlocked.Increment(ref OrderGrpId) - 1);
                CloseStopGain.GroupId = CloseStopGain.GroupId + ";OCO:OCOGroup=" + tmp2GroupID;
                CloseStopLoss.GroupId = CloseStopLoss.GroupId + ";OCO:OCOGroup=" + tmp2GroupID;
                // Only the stop-loss order gets the SkipCheck bit here, and its earlier
                // CombinedTypeBit value is replaced.
                CloseStopLoss.CombinedTypeBit = (int)OrderObject.CombinedType.Combined
                                        + (int)OrderObject.CombinedType.StopLoss
                                        + (int)OrderObject.CombinedType.SkipCheck;
            }

            // openOrder is always created above, so the list always starts with it.
            if (openOrder != null)
            {
                orders.Add(openOrder);
            }
            if (CloseStopGain != null)
            {
                orders.Add(CloseStopGain);
            }
            if (CloseStopLoss != null)
            {
                orders.Add(CloseStopLoss);
            }

            return orders;
        }

        /// <summary>
        /// Builds closing orders for an existing position, using BuySell as given, so the caller
        /// passes the closing side. The result is empty if neither price is above 0. A single close
        /// gets no GroupId and no CombinedOrder flag. Only when both closes exist are they linked
        /// by one OCO group, both marked SkipCheck.
        /// </summary>
        public List<OrderObject> JoinedOrder(string accId, string accPwd, string sessionKey, string company, 
            string symbol, int qty, float stopGain, float stopLoss,
            EBuySell BuySell, string openClosememo)
        {            
            List<OrderObject> orders = new List<OrderObject>();
            OrderObject CloseStopGain = null;
            OrderObject CloseStopLoss = null;

            string tmpGroupID = null;
            string tmpOCOGroupID = null;

            if (stopGain > 0)
            {
                CloseStopGain = new OrderObject();
                CloseStopGain.AccountId = accId;
                CloseStopGain.AccountPassword = accPwd;
                CloseStopGain.SessionKey = sessionKey;
                CloseStopGain.CounterParty = company;
                CloseStopGain.Qty = qty;
                CloseStopGain.StockSymbol = symbol;
                CloseStopGain.LimitedPrice = stopGain;
                CloseStopGain.OpenClose = EOpenClose.Close;
                CloseStopGain.Memo = String.Format("Close:{0};", openClosememo);
                CloseStopGain.PopupId = String.Format("Original=PMEEntry,PopupID={0}", getPopupId());
                CloseStopGain.CombinedTypeBit = (int)OrderObject.CombinedType.StopGain;
                CloseStopGain.BuySell = BuySell;
            }

            if (stopLoss > 0)
            {
                CloseStopLoss = new OrderObject();
                CloseStopLoss.AccountId = accId;
                CloseStopLoss.AccountPassword = accPwd;
                CloseStopLoss.SessionKey = sessionKey;
                CloseStopLoss.CounterParty = company;
                CloseStopLoss.Qty = qty;
                CloseStopLoss.StockSymbol = symbol;
                CloseStopLoss.LimitedPrice = stopLoss;
                CloseStopLoss.OpenClose = EOpenClose.Close;
                CloseStopLoss.Memo = String.Format("Close:{0};", openClosememo);
                CloseStopLoss.PopupId = String.Format("Original=PMEEntry,PopupID={0}", getPopupId());
                CloseStopLoss.CombinedTypeBit = (int)OrderObject.CombinedType.StopLoss;
                CloseStopLoss.BuySell = BuySell;
            }

            // The seed is fetched only here, because a lone close needs no group id.
            if (stopGain > 0 && stopLoss > 0)
            {
                if (seedId == 0)
                {
                    seedIdResult.Reset();
                    ITSService.Instance().GetSeedId();
                    seedIdResult.WaitOne(5000);
                }
                tmpGroupID = getGroupOID(accId, seedId);
                tmpOCOGroupID = tmpGroupID + (Interlocked.Increment(ref OrderGrpId) - 1);
                CloseStopGain.CombinedOrder = true;
                CloseStopGain.CombinedTypeBit = (int)OrderObject.CombinedType.Combined
                                    +(int)OrderObject.CombinedType.StopGain
                                    +(int)OrderObject.CombinedType.SkipCheck;
                CloseStopGain.GroupId= "OCO:OCOGroup=" +tmpOCOGroupID;

                // Only the stop-loss order gets a SubmitType assignment in this method, and only
                // when both closes exist.
                CloseStopLoss.SubmitType = (int)OrderObject.OrderInstruction.StopGainLoss;
                CloseStopLoss.CombinedOrder = true;
                CloseStopLoss.CombinedTypeBit = (int)OrderObject.CombinedType.Combined 
                                    + (int)OrderObject.CombinedType.StopLoss
                                    + (int)OrderObject.CombinedType.SkipCheck;
                CloseStopLoss.GroupId = "OCO:OCOGroup=" + tmpOCOGroupID;
            }

            if (CloseStopGain != null)
            {
                orders.Add(CloseStopGain);
            }
            if (CloseStopLoss != null)
            {
                orders.Add(CloseStopLoss);
            }

            return orders;
        }

        /// <summary>
        /// Always returns two orders in one OAO group. First comes a market close (SEQ=1), then an
        /// open on the same side (SEQ=2) whose SubmitType adds the StopGainLoss instruction to the
        /// market instruction. Both take BuySell unchanged.
        /// </summary>
        public List<OrderObject> OAOOrder(string accId, string accPwd, string sessionKey, string company, string symbol, int qty, 
            EBuySell BuySell, string openClosememo, float price = 0f, float delta = 0f)
        {
            List<OrderObject> orders = new List<OrderObject>();
            OrderObject order1 = null;
            OrderObject order2 = null;
            string groupId=null;
            string tmpGroupID = null;

            // Like the other builders this waits up to 5 seconds; on timeout getGroupOID falls
            // back to a date-based seed.
            if (seedId == 0)
            {
                seedIdResult.Reset();
                ITSService.Instance().GetSeedId();
                seedIdResult.WaitOne(5000);
            }
            tmpGroupID = getGroupOID(accId, seedId);                
            groupId = tmpGroupID + (Interlocked.Increment(ref OrderGrpId) - 1);

            order1 = new OrderObject();
            order1.AccountId = accId;
            order1.AccountPassword = accPwd;
            order1.SessionKey = sessionKey;
            order1.CounterParty = company;
            order1.StockSymbol = symbol;
            order1.Qty = qty;
            order1.OpenClose = EOpenClose.Close;
            order1.SubmitType = (int)OrderObject.OrderInstruction.MarketOrder;
            order1.Memo = String.Format("Close:{0};", openClosememo);
            order1.PopupId = String.Format("Original=PMEEntry,PopupID={0}",getPopupId());
            order1.CombinedOrder = true;
            order1.GroupId = "OAO:OAOGroup=" + groupId+",SEQ=1";
            
            order1.BuySell = BuySell;

            order2 = new OrderObject();
            order2.AccountId = accId;
            order2.AccountPassword = accPwd;
            order2.SessionKey = sessionKey;
            order2.CounterParty = company;
            order2.StockSymbol = symbol;
            order2.Qty = qty;
            order2.OpenClose = EOpenClose.Open;
            order2.SubmitType=((int) OrderObject.OrderInstruction.MarketOrder) + ((int)OrderObject.OrderInstruction.StopGainLoss);
            order2.Memo = String.Format("Open:{0};", getPopupId());
            order2.PopupId = String.Format("Original=PMEEntry,PopupID={0}", getPopupId());
            order2.CombinedOrder = true;
            order2.GroupId = "OAO:OAOGroup=" + groupId + ",SEQ=2";            
            order2.BuySell = BuySell;
            // Both delta and price must be above 0 to switch the open to a PriceHelper limit price
            // with FillOrKill. Otherwise the open stays a market order.
            if (delta > 0 && price > 0)
            {
                order2.LimitedPrice = PriceHelper.GetMarketPriceWithDelta(symbol, BuySell, price, delta);
                order2.SubmitType += (int)OrderObject.OrderInstruction.FillOrKill;
            }

            if (order1 != null)
            {
                orders.Add(order1);
            }
            if (order2 != null)
            {
                orders.Add(order2);
            }
            return orders;    
        }

        /// <summary>
        /// Builds one opening order whose trigger rules travel in GroupId as comma-separated
        /// key=value pairs. With Up, traceAmount 1.5 and tolerate 0.2, the string is
        /// "TRACE:ACTMODE=UP,EXEPRICE=ASK,TRIGGER=1.5,TOLER=0.2".
        /// </summary>
        public OrderObject MakeTraceOrder(string accId, string accPwd, string sessionKey, string company, 
            string symbol, EUpDown ExecutePriceAboveBelow, int qty, float traceAmount, float tolerate=0)
        {
            OrderObject order = new OrderObject();
            order.AccountId = accId;
            order.AccountPassword = accPwd;
            order.SessionKey = sessionKey;
            order.CounterParty = company;
            order.Qty = qty;
            order.StockSymbol = symbol;
            order.OpenClose = EOpenClose.Open;
            order.PopupId = String.Format("Original=PMEEntry,PopupID={0}",getPopupId());
            order.GroupId = "TRACE:";

            // Up buys at the ask. Any other EUpDown value sells at the bid.
            if (ExecutePriceAboveBelow == EUpDown.Up)
            {
                order.BuySell = EBuySell.Buy;

                order.GroupId += "ACTMODE=UP";
                 order.GroupId += ",EXEPRICE=ASK";   
            }
            else
            {
                order.BuySell = EBuySell.Sell;
                order.GroupId += "ACTMODE=DOWN";
                order.GroupId += ",EXEPRICE=BID";
            }
            // Floats are written with the invariant culture, so a comma decimal cannot merge with
            // the "," field separator.
            order.GroupId +=",TRIGGER="+ traceAmount.ToString(CultureInfo.InvariantCulture) ;
            // A tolerate of 0 or below leaves out the TOLER pair entirely.
            if (tolerate > 0)
            {
                order.GroupId += ",TOLER="+tolerate.ToString(CultureInfo.InvariantCulture);
            }
            

            order.CombinedOrder = true;
            order.CombinedTypeBit = (int)OrderObject.CombinedType.Order2Trace;
            order.SubmitType=(int)OrderObject.OrderInstruction.MarketOrder 
                + (int)OrderObject.OrderInstruction.StopGainLoss ;

            return order;
        }
    }
}
