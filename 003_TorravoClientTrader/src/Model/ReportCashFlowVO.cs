/*
 * Plain data holder with no behaviour: eight settable properties, four typed as string and four as
 * object, so those four accept any value.
 */
namespace Torravo.Client.Trader.Model
{
    public class ReportCashFlowVO
    {
        public object Seq { get; set; }
        public string TradeDate { get; set; }
        public string VoucherType { get; set; }
        public object BeforeBalance { get; set; }
        public object VoucherAmount { get; set; }
        public object AmountAfter { get; set; }
        public string Date { get; set; }
        public string Reference { get; set; }
    }
}
