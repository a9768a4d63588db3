/*
 * Turns raw position records into display rows for the position grid. For each record it picks one
 * side and looks up the symbol's current quote in PriceList. PriceHelper then works out the
 * floating profit or loss from the held quantity, the average price and the quote. The prices and
 * the result are formatted for display, and each row is stamped with today's date.
 */
using System;
using System.Collections.Generic;
using Torravo.Client.Common.Model;
using Torravo.Client.Common.Util;

namespace Torravo.Client.Trader.Model
{
    /// <summary>
    /// A row of the position grid: one a symbol, on the side held (long when there is any long
    /// holding, else short).
    /// </summary>
    public class AccountPositionResultObjectVO
    {
        #region Properties
        public string AccountId { get; set; }
        public string Product { get; set; }
        public string Direction { get; set; }
        public int TotalHoldings { get; set; }
        public object AvgPrice { get; set; }
        public int DayHoldings { get; set; }
        public int HistoryHoldings { get; set; }
        public int NotDelivery { get; set; }
        public int HaveDelivery { get; set; }
        public object LastPrice { get; set; }
        public object FloatLoss { get; set; }
        public object FloatingProfit { get; set; }
        public string FormatDate { get; set; }
        #endregion

        #region AttributeProcess
        /// <summary>
        /// 持仓数据处理, in the pattern of HoldDetailGroupObjectVO.DataProcess: a long holding is
        /// priced at the sell quote and a short one at the buy quote.
        /// </summary>
        public List<AccountPositionResultObjectVO> DataProcess(List<AccountPositionResultObject> lstModel)
        {
            List<AccountPositionResultObjectVO> result = new List<AccountPositionResultObjectVO>();
            // A null list gives an empty list, not null.
            if (lstModel == null)
            {
                return result;
            }

            foreach (AccountPositionResultObject position in lstModel)
            {
                // The side is long whenever LongPosition > 0, even if there is also a short
                // holding. LongPosition 3 with ShortPosition 5 gives a long row of 3 and leaves
                // the 5 out. LongPosition 0 with ShortPosition 5 gives a short row of 5.
                bool isLong = position.LongPosition > 0;
                EBuySell buySell = isLong ? EBuySell.Buy : EBuySell.Sell;
                SubPriceResultObject price = PriceList.Instance().GetPrice(position.Symbol);
                float avgPrice = isLong ? position.LongAvgPrice : position.ShortAvgPrice;
                int holdQty = isLong ? position.LongPosition : position.ShortPosition;
                // With no quote, 0 is passed as both the buy and the sell price, so the floating
                // figure is whatever CalcFloatPL gives at a price of 0.
                float floatPL = PriceHelper.CalcFloatPL(position.Symbol, buySell, holdQty, avgPrice,
                    price == null ? 0 : price.Buy, price == null ? 0 : price.Sell);

                AccountPositionResultObjectVO model = new AccountPositionResultObjectVO();
                model.AccountId = position.AccountId;
                model.Product = position.Symbol;
                model.Direction = isLong ? "买入" : "卖出";
                model.TotalHoldings = holdQty;
                model.DayHoldings = isLong ? position.TodayOpenLongQty : position.TodayOpenShortQty;
                model.HistoryHoldings = isLong ? position.BODLongPosition : position.BODShortPosition;
                // The whole held quantity counts as undelivered, and HaveDelivery is set to 0.
                model.NotDelivery = holdQty;
                model.HaveDelivery = 0;
                // The average price always gets 2 decimals, while the last price uses the quote's
                // own DecimalNum.
                model.AvgPrice = Util.Common.FormatToPrice(avgPrice, 2);
                model.LastPrice = price == null ? "0" : Util.Common.FormatToPrice(isLong ? price.Sell : price.Buy, price.DecimalNum);
                model.FloatLoss = Util.Common.FormatToData(floatPL);
                // Both profit columns hold the same formatted value.
                model.FloatingProfit = model.FloatLoss;
                // The date is the local date when the row is built, not a date taken from the
                // record.
                model.FormatDate = DateTime.Now.ToString("yyyy-MM-dd");
                result.Add(model);
            }
            return result;
        }
        #endregion
    }
}
