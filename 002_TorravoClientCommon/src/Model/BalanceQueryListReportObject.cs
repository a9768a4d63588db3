namespace Torravo.Client.Common.Model {
	using System.Collections.Generic;

	/// <summary>
	/// Summary description for BalanceQueryListReportObject
	/// </summary>
	public class BalanceQueryListReportObject {
	    /// <summary>
	    /// Gets or sets the query_ client balance.
	    /// </summary>
	    /// <value>The query_ client balance.</value>
	    public List<BalanceQueryReportObject> Query_ClientBalance{get; set;}
	}
}
