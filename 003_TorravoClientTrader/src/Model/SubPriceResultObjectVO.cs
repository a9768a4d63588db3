namespace Torravo.Client.Trader.Model
{
    /// <summary>
    /// A quote row for display.
    /// </summary>
    public class SubPriceResultObjectVO
    {
        public string StockSymbol { get; set; }
    }
}
