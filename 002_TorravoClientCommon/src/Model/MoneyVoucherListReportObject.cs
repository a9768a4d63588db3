using System.Collections.Generic;

namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// Holds the list of voucher records. The list is not created here, so it is null until it is
    /// assigned.
    /// </summary>
    public class MoneyVoucherListReportObject
    {
        /// <summary>
        /// Gets or sets the money voucher in out query.
        /// </summary>
        /// <value>The money voucher in out query.</value>
        public List<MoneyVoucherReportObject> MoneyVoucherInOutQuery { get; set; }
    }
}
