namespace Torravo.Client.Common.Model {
	/// <summary>
	/// Summary description for OrderBookErrorObject
	/// </summary>
	public class OrderBookErrorObject  {

	    /// <summary>
	    /// The error code
	    /// </summary>
	    /// <value>The error code.</value>
	    public int ErrorCode { get; set;}
	    /// <summary>
	    /// The minimum error code.
	    /// </summary>
	    /// <value>The minimum error code.</value>
	    public int MinimErrorCode { get; set;}
	    /// <summary>
	    /// The error message.
	    /// </summary>
	    /// <value>The error message.</value>
	    public string ErrorMessage { get; set;}
	    /// <summary>
	    /// The update time.
	    /// </summary>
	    /// <value>The update time.</value>
	    public string UpdateTime { get; set;} 

	    /// <summary>
	    /// Returns null for a null or empty message, so callers must check before use. Any tag the
	    /// reply lacks leaves its field at the default, zero for the codes and null for the
	    /// strings.
	    /// </summary>
	    public static OrderBookErrorObject Parse(string message) {
	        if(string.IsNullOrEmpty(message))
	            return null;
	
	        OrderBookErrorObject orderBookErrorObject = new OrderBookErrorObject();
	        // MessageParser.Parse is called with 1 here, as in MoneyVoucherResultObject.Parse.
	        MessageTO messageTO = MessageParser.Parse(message,1);
	        if (messageTO.Attributes.ContainsKey(39))
	            orderBookErrorObject.ErrorCode = int.Parse(messageTO.Attributes[39]);
	        if (messageTO.Attributes.ContainsKey(464))
	            orderBookErrorObject.MinimErrorCode = int.Parse(messageTO.Attributes[464]);
	        if (messageTO.Attributes.ContainsKey(25))
	            orderBookErrorObject.ErrorMessage = messageTO.Attributes[25];
	        if (messageTO.Attributes.ContainsKey(33))
	            orderBookErrorObject.UpdateTime = messageTO.Attributes[33];
	        return orderBookErrorObject;
	    }
	}
}
