/*
 * Holds one cash-flow row: the member, trade date, voucher type, and the balance before and after
 * a voucher amount. Date and ProductQty are nullable, so a row may lack them.
 */
namespace Torravo.Client.Common.Model
{
    using System;

    public class CashFlowReportObject
    {
        public string Membercode { get; set; }

        public string MemberName { get; set; }

        public DateTime TradeDate { get; set; }

        public string VoucherType { get; set; }

        public double BeforeBalance { get; set; }

        public double VoucherAmount { get; set; }

        public double AmountAfter { get; set; }

        public DateTime? Date { get; set; }

        public string Description { get; set; }

        public string Reference { get; set; }

        public string ProductName { get; set; }

        public int? ProductQty { get; set; }

        public string ProductCode { get; set; }
    }
}
