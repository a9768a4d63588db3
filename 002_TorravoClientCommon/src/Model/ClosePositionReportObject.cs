/*
 * Carries one close-position report row, pairing the offsetting order's fields with those of the
 * opening order it closed, plus a wrapper holding a list of such rows; neither type has behavior.
 */
using System;

namespace Torravo.Client.Common.Model
{
    public class ClosePositionReportObject
    {
        //平仓报告
        public string Membercode { get; set; }
        public string MemberName { get; set; }
        public DateTime Date { get; set; }
        public string Branch { get; set; }
        public string OffsetOrderNo { get; set; }
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        public int BQty { get; set; }
        public int SQty { get; set; }
        public int OffsetBS { get; set; }
        public float OffsetPrice { get; set; }
        public int OffsetOperationType { get; set; }
        public int OffsetFOOrderType { get; set; }
        public float PL { get; set; }
        public float Charge { get; set; }
        public float Interest { get; set; }
        /// <summary>
        /// NetPL is stored as given; nothing here derives it from PL, Charge and Interest.
        /// </summary>
        public float NetPL { get; set; }

        /// <summary>
        /// From here on the fields describe the opening order; OpenBS is a string while OffsetBS is
        /// an int.
        /// </summary>
        public string OpenOrderNo { get; set; }
        public string OpenBS { get; set; }
        public float OpenPrice { get; set; }
        public float HoldPrice { get; set; }
        public DateTime OpenTime { get; set; }
        public int OpenOperationType { get; set; }
        public int OpenFOOrderType { get; set; }
        public string Description { get; set; }
        public int OffsetType { get; set; }
    }
    public class ClosePositionListReportObject
    {
        /// <summary>
        /// Not initialized, so it stays null until assigned.
        /// </summary>
        public System.Collections.Generic.List<ClosePositionReportObject> ClosePositionQuery { get; set; }
    }
}
