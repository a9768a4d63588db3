using Torravo.Client.Common.Model;

namespace Torravo.Client.Trader.Model
{
    /// <summary>
    /// A quote row for display.
    /// </summary>
    public class SubPriceResultObjectVO : ProductObjectVO
    {
        /// <summary>
        /// Builds the row of a quote. High and low are red above the previous close and green
        /// below it; the latest price is the middle of buy and sell, red when it is at or above
        /// the close. The quote's one level is the depth.
        /// </summary>
        public SubPriceResultObjectVO ObjectTransform(SubPriceResultObject price)
        {
            SubPriceResultObjectVO vo = new SubPriceResultObjectVO();
            vo.StockSymbol = price.StockSymbol;
            vo.NameCN = price.NameCN;
            vo.DecimalNum = price.DecimalNum;
            vo.Buy = price.Buy;
            vo.Sell = price.Sell;
            vo.High = price.High;
            vo.Low = price.Low;
            vo.Latest = (price.Buy + price.Sell) / 2;
            vo.BuyColor = price.BuyColor;
            vo.SellColor = price.SellColor;
            vo.HighColor = Against(price.High, price.ClosePrice);
            vo.LowColor = Against(price.Low, price.ClosePrice);
            vo.LatestColor = Against(vo.Latest, price.ClosePrice);
            vo.ASK.Add(price.Sell);
            vo.BID.Add(price.Buy);
            return vo;
        }

        private static SubPriceResultObject.PriceColor Against(float value, float close)
        {
            return value >= close ? SubPriceResultObject.PriceColor.Red : SubPriceResultObject.PriceColor.Green;
        }
    }
}
