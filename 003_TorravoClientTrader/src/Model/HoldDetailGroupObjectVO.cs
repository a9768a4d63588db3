/*
 * Builds display rows for the position-summary grid from raw hold records, and refreshes existing
 * rows in place. DataProcess walks the records and, for each symbol, looks up the quote in
 * PriceList and the account position in HoldPosition. It turns these into formatted prices, an
 * average price and a floating profit on new row objects, and appends them to the list owned by
 * the instance it is called on. Update copies only the moving figures from such a fresh row onto
 * an existing one, leaving the identifying fields alone.
 */
using Torravo.Client.Common.Model;
using Torravo.Client.Common.Util;
using Torravo.Client.Trader.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torravo.Client.Trader.Model
{
    /// <summary>
    /// 持仓汇总列表数据对象
    /// </summary>
    public class HoldDetailGroupObjectVO
    {
        #region Properties

        /// <summary>
        /// 成交单号
        /// </summary>
        public string ClinchDeal { get; set; }

        /// <summary>
        /// 品种
        /// </summary>
        public string Product { get; set; }

        /// <summary>
        /// 品种名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 买卖
        /// </summary>
        public string BuySell { get; set; }

        /// <summary>
        /// 手数
        /// </summary>
        public int HoldQty { get; set; }

        /// <summary>
        /// 成交价
        /// </summary>
        public object HoldPrice { get; set; }

        /// <summary>
        /// 当前价
        /// </summary>
        public object NowPrice { get; set; }

        /// <summary>
        /// 持仓均价
        /// </summary>
        public object AvgPrice { get; set; }

        /// <summary>
        /// 浮动盈亏
        /// </summary>
        public object FloatingProfit { get; set; }

        /// <summary>
        /// 内部订单号
        /// </summary>
        public string InternalId { get; set; }

        /// <summary>
        /// 下单时间
        /// </summary>
        public string CreateTime { get; set; }
        /// <summary>
        /// The price the group was filled at; with Product and BuySell it keys the group.
        /// </summary>
        public float StrikePrice { get; set; }

        #endregion

        /// <summary>
        /// Result list of DataProcess, created in the constructor; DataProcess returns this list
        /// itself, so the caller and this instance share it.
        /// </summary>
        List<HoldDetailGroupObjectVO> mDataDetials;

        #region AttributeProcess
        /// <summary>
        /// 持仓汇总数据处理
        /// </summary>
        /// <param name="lstModel"></param>
        /// <returns></returns>
        public List<HoldDetailGroupObjectVO> DataProcess(List<HoldDetailGroupObject> lstModel)
        {
            // Null or empty input yields null rather than an empty list, so callers must check for
            // null.
            if (lstModel == null || lstModel.Count <= 0)
            {
                return null;
            }

            HoldDetailGroupObjectVO model = null;
            SubPriceResultObject subModel = null;
            float floatPL = 0;
            for (int i = 0; i < lstModel.Count; i++)
            {
                model = new HoldDetailGroupObjectVO();
                model.ClinchDeal = lstModel[i].TranscationNumber;
                model.Product = lstModel[i].StockSymbol;
                model.InternalId = lstModel[i].InternalId;
                model.CreateTime = lstModel[i].CreateTime;

                // 根据合约code转换成合约name
                subModel = PriceList.Instance().GetPrice(lstModel[i].StockSymbol);
                // Without a quote for the symbol, the display name stays null.
                model.Name = subModel == null ? null : subModel.NameCN;

                if (lstModel[i].BuySell == EBuySell.Buy)
                {
                    model.BuySell = "买入";
                    // A buy row shows the quote's Sell side as its current price and a sell row
                    // shows the Buy side; with no quote, the current price is the string "0".
                    model.NowPrice = subModel == null ? "0" : Util.Common.FormatToPrice(subModel.Sell, subModel == null ? 0 : subModel.DecimalNum);
                }
                else
                {
                    model.BuySell = "卖出";
                    model.NowPrice = subModel == null ? "0" : Util.Common.FormatToPrice(subModel.Buy, subModel == null ? 0 : subModel.DecimalNum);
                }
                model.HoldQty = lstModel[i].HoldQty;
                model.HoldPrice = Util.Common.FormatToData(lstModel[i].Price);
                // The raw fill price is kept unformatted beside the formatted HoldPrice.
                model.StrikePrice = lstModel[i].Price;

                // The position is looked up per symbol, so every row of one symbol and side gets
                // the same average price, and its profit is worked from that average rather than
                // from the row's own fill price.
                AccountPositionResultObject position = HoldPosition.Instance().GetPosition(lstModel[i].StockSymbol);
                if (position == null)
                {
                    // With no position for the symbol, both figures are the integer 0, not
                    // formatted values.
                    model.AvgPrice = 0;
                    model.FloatingProfit = 0;
                }
                else
                {
                    float holdPrice = 0;
                    if (lstModel[i].BuySell == EBuySell.Buy)
                    {
                        holdPrice = position.LongAvgPrice;
                    }
                    else
                    {
                        holdPrice = position.ShortAvgPrice;
                    }
                     
                    model.AvgPrice = Util.Common.FormatToPrice(holdPrice, 2);
                    // The average is read back through the string form of what FormatToPrice
                    // returned, so the profit uses the two-place figure shown rather than the raw
                    // position value; with no quote, both quote prices passed are 0.
                    floatPL = PriceHelper.CalcFloatPL(lstModel[i].StockSymbol, lstModel[i].BuySell, model.HoldQty, float.Parse(model.AvgPrice.ToString()), subModel == null ? 0 : subModel.Buy, subModel == null ? 0 : subModel.Sell);

                    model.FloatingProfit = Util.Common.FormatToData(floatPL);
                }


                // Rows are appended without clearing the list first, so a second call on the same
                // instance returns the earlier rows as well as the new ones.
                mDataDetials.Add(model);
            }

            return mDataDetials;
        }
        #endregion



        /// <summary>
        /// Takes the changing figures of a fresh row of the same group, in place, so the grid keeps
        /// the row.
        /// </summary>
        public void Update(HoldDetailGroupObjectVO other)
        {
            // Only figures that move with the market or the position are copied; ClinchDeal,
            // Product, BuySell, HoldPrice, StrikePrice, InternalId and CreateTime keep their
            // values.
            Name = other.Name;
            HoldQty = other.HoldQty;
            NowPrice = other.NowPrice;
            AvgPrice = other.AvgPrice;
            FloatingProfit = other.FloatingProfit;
        }

        #region Constructors

        /// <summary>
        /// 构造方法
        /// </summary>
        public HoldDetailGroupObjectVO()
        {
            // Every instance gets a list, including each row DataProcess creates; those row lists
            // stay empty unless DataProcess is called on them.
            mDataDetials = new List<HoldDetailGroupObjectVO>();
        }

        #endregion
    }
}
