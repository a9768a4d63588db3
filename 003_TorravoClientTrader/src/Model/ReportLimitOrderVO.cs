namespace Torravo.Client.Trader.Model
{
    /// <summary>
    /// Row for a limit-order report; all members are plain settable properties with no checks.
    /// </summary>
    public class ReportLimitOrderVO
    {
        public ReportLimitOrderVO() 
        { 
        }
        /// <summary>
        /// Typed as object so the row number can hold any value the report fills in.
        /// </summary>
        public object Seq { get; set; }
        public string OrderNo { get; set; }
        /// <summary>
        /// 商品代号。
        /// </summary>
        public string ProductCode { get; set; }
        /// <summary>
        /// 商品名称
        /// </summary>
        public string ProductName { get; set; }
        /// <summary>
        /// 买卖平别
        /// </summary>
        public string PositionType { get; set; }
        /// <summary>
        /// 成交别
        /// </summary>
        public string FOOrderType { get; set; }
        /// <summary>
        /// BS
        /// </summary>
        public string BS { get; set; }
        /// <summary>
        /// 委托量
        /// </summary>
        public float Qty { get; set; }
        /// <summary>
        /// 限价
        /// </summary>
        public object LimitPrice { get; set; }
        /// <summary>
        /// 止损价
        /// </summary>
        public object StopLossPrice { get; set; }
        /// <summary>
        /// 止盈价
        /// </summary>
        public object StopProfitPrice { get; set; }
        /// <summary>
        /// 委托时间
        /// </summary>
        public string OrderTime { get; set; }
        /// <summary>
        /// 对消时间
        /// </summary>
        public string OffsetTime { get; set; }
        /// <summary>
        /// 成交状态
        /// </summary>
        public string DealStatus { get; set; }
        /// <summary>
        /// 成交价
        /// </summary>
        public object TranPrice { get; set; }
    }
}
