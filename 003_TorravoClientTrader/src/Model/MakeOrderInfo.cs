namespace Torravo.Client.Trader.Model
{
    /// <summary>
    /// What HomeUI.Actions is asked to prepare an order for.
    /// </summary>
    public class MakeOrderInfo
    {
        public string StockSymbol { get; set; }
    }

    /// <summary>
    /// A row of a broadcast list; the broadcast updates show only their message.
    /// </summary>
    public class BroadCastResultObjectVO
    {
    }

    /// <summary>
    /// The kind of order whose prices HomeUI.SetOrderPrice fills in.
    /// </summary>
    public enum Enum_OrderType
    {
        RESTRICTED,
        MARKET,
        TRACE
    }
}
