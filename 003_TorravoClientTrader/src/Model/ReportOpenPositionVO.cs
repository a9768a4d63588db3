/*
 * A plain data holder for one row of an open-position report, with no logic of its own. Most
 * price, profit and margin-amount members are typed as object, so a caller can assign values of
 * any type to them.
 */
namespace Torravo.Client.Trader.Model
{
    public class ReportOpenPositionVO
    {
        public object Seq { get; set; }
        public string Date { get; set; }
        public string OrderNo { get; set; }
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        public string BS { get; set; }
        public int Qty { get; set; }
        /// <summary>
        /// Being object-typed, these values need a cast or conversion before any arithmetic is done
        /// with them.
        /// </summary>
        public object OpenPositionPrice { get; set; }
        public object HoldPositionPrice { get; set; }
        public object CurrentPrice { get; set; }
        public object FloatPL { get; set; }
        public object Interest { get; set; }
        public string MarginRatio { get; set; }
        public object MarginUsed { get; set; }
        public string CreateDate { get; set; }
    }
}
