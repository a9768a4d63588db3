using System;
using System.Collections.Generic;

namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// The trade report (type 2); the list is null until set.
    /// </summary>
    public class TradeListReportObject
    {
        public List<TradeReportObject> TradeQuery { get; set; }
    }

    /// <summary>
    /// One fill of the trade report.
    /// </summary>
    public class TradeReportObject
    {
        public string TradeNo { get; set; }
        public string OrderNo { get; set; }
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        public string BS { get; set; }
        public string PositionType { get; set; }
        public int Qty { get; set; }
        public float Price { get; set; }
        public DateTime TradeTime { get; set; }
    }
}
