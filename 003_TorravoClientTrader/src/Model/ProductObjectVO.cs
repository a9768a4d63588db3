using System.Collections.Generic;
using Torravo.Client.Common.Model;

namespace Torravo.Client.Trader.Model
{
    /// <summary>
    /// A product of the order forms and quote panels: its symbol and name, its prices with their
    /// colours, and the depth of its quote (ASK and BID levels, best first).
    /// </summary>
    public class ProductObjectVO
    {
        public string StockSymbol { get; set; }
        public string NameCN { get; set; }
        public int DecimalNum { get; set; }
        public float Buy { get; set; }
        public float Sell { get; set; }
        public float High { get; set; }
        public float Low { get; set; }
        public float Latest { get; set; }
        public SubPriceResultObject.PriceColor BuyColor { get; set; }
        public SubPriceResultObject.PriceColor SellColor { get; set; }
        public SubPriceResultObject.PriceColor HighColor { get; set; }
        public SubPriceResultObject.PriceColor LowColor { get; set; }
        public SubPriceResultObject.PriceColor LatestColor { get; set; }
        public List<float> ASK { get; set; } = new List<float>();
        public List<float> BID { get; set; } = new List<float>();
    }
}
