/*
 * Holds one row of a closed-position report as plain auto-properties, with no logic, validation or
 * defaults beyond the language's own.
 */
namespace Torravo.Client.Trader.Model
{
    public class ReportClosePositionVO
    {

        /// <summary>
        /// Typed as object, so it accepts any value, including null, and readers must check or cast
        /// it themselves.
        /// </summary>
        public object Seq
        {
            get;
            set;
        }
        /// <summary>
        /// Kept as a string, and nothing here parses or checks its format.
        /// </summary>
        public string Date
        {
            get;
            set;
        }
        public string OffsetOrderNo
        {
            get;
            set;
        }
        public string ProductCode
        {
            get;
            set;
        }
        public string ProductName
        {
            get;
            set;
        }
        /// <summary>
        /// The only numeric-typed property, so it reads as zero when never set.
        /// </summary>
        public int Qty
        {
            get;
            set;
        }

        public string OffsetBS
        {
            get;
            set;
        }
        /// <summary>
        /// Like PL, Charge and the other object-typed prices, no numeric type is enforced, so
        /// arithmetic needs a cast first.
        /// </summary>
        public object OffsetPrice
        {
            get;
            set;
        }
        public object PL
        {
            get;
            set;
        }
        public object Charge
        {
            get;
            set;
        }
        public string OpenOrderNo
        {
            get;
            set;
        }
        public string OpenBS
        {
            get;
            set;
        }
        public object OpenPrice
        {
            get;
            set;
        }
        public object HoldPrice
        {
            get;
            set;
        }

        public string OpenTime
        {
            get;
            set;
        }
    }
}
