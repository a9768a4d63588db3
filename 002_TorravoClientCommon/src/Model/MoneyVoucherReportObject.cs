using System;

namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// One money-voucher record for reports. Unlike the ITS messages it has no parsing or composing
    /// of its own. The amounts are float, so they carry binary rounding.
    /// </summary>
    public class MoneyVoucherReportObject
    {
        /// <summary>
        /// Gets or sets the membercode.
        /// </summary>
        /// <value>The membercode.</value>
        public string Membercode { get; set; }
        /// <summary>
        /// Gets or sets the name of the member.
        /// </summary>
        /// <value>The name of the member.</value>
        public string MemberName { get; set; }
        /// <summary>
        /// Gets or sets the type of the operation.
        /// </summary>
        /// <value>The type of the operation.</value>
        public string OperationType { get; set; }
        /// <summary>
        /// Gets or sets the apply amount.
        /// </summary>
        /// <value>The apply amount.</value>
        public float ApplyAmount { get; set; }
        /// <summary>
        /// Gets or sets the charge.
        /// </summary>
        /// <value>The charge.</value>
        public float Charge { get; set; }
        /// <summary>
        /// Gets or sets the applier.
        /// </summary>
        /// <value>The applier.</value>
        public string Applier { get; set; }
        /// <summary>
        /// Gets or sets the deal status.
        /// </summary>
        /// <value>The deal status.</value>
        public int DealStatus { get; set; }
        /// <summary>
        /// Gets or sets the approval date.
        /// </summary>
        /// <value>The approval date.</value>
        public DateTime ApprovalDate { get; set; }
    }
}
