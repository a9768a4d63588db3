using System;
using System.Collections.Generic;

namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// The limit-order report (type 110); the list is null until set.
    /// </summary>
    public class LimitOrderListReportObject
    {
        public List<LimitOrderReportObject> LimitOrderQuery { get; set; }
    }

    /// <summary>
    /// One limit, stop-loss or stop-gain order of the report.
    /// </summary>
    public class LimitOrderReportObject
    {
        public DateTime OpenDate { get; set; }
        public string OrderNo { get; set; }
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        /// <summary>
        /// "1" opens a position, anything else closes one.
        /// </summary>
        public string PositionType { get; set; }
        /// <summary>
        /// 1 market, 2 limit, 3 stop-loss, 4 stop-gain.
        /// </summary>
        public int FOOrderType { get; set; }
        /// <summary>
        /// "0" buys, anything else sells.
        /// </summary>
        public string BS { get; set; }
        public int BQty { get; set; }
        public int SQty { get; set; }
        public float LimitPrice { get; set; }
        public float StopLossPrice { get; set; }
        public float StopProfitPrice { get; set; }
        public DateTime OrderTime { get; set; }
        public DateTime? OffsetTime { get; set; }
        /// <summary>
        /// 1 filled, -1 cancelled, 9 withdrawn.
        /// </summary>
        public int DealStatus { get; set; }
        public float? TranPrice { get; set; }
    }
}
