/*
 * Holds the list of rows returned by a cash-flow query.
 */
namespace Torravo.Client.Common.Model
{
    using System.Collections.Generic;

    public class CashFlowListReportObject
    {
        public List<CashFlowReportObject> CashFlowQuery { get; set; }
    }
}
