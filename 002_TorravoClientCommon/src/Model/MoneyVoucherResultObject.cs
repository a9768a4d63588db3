/*
 * Builds a money voucher result from a raw message by parsing it with MessageParser and copying
 * four numbered attributes into string properties, unconverted.
 */
namespace Torravo.Client.Common.Model {
	/// <summary>
	/// Summary description for MoneyVoucherResultObject
	/// </summary>
	public class MoneyVoucherResultObject {
	    public string AccountId { get; set; }
	    public string Amount { get; set; }
	    public string InOut { get; set; }
	    public string Status { get; set; }

	    public static MoneyVoucherResultObject Parse(string message)
	    {
	        // A null or empty message yields null rather than an object with empty fields.
	        if (string.IsNullOrEmpty(message))
	            return null;

	        MoneyVoucherResultObject moneyVoucherResultObject = new MoneyVoucherResultObject();
	        MessageTO messageTO = MessageParser.Parse(message, 1);
	        string value;
	        // Each attribute is copied only if present, so a missing key leaves its property null.
	        if (messageTO.Attributes.TryGetValue(10, out value)) moneyVoucherResultObject.AccountId = value;
	        if (messageTO.Attributes.TryGetValue(3, out value)) moneyVoucherResultObject.Amount = value;
	        if (messageTO.Attributes.TryGetValue(11, out value)) moneyVoucherResultObject.InOut = value;
	        if (messageTO.Attributes.TryGetValue(5, out value)) moneyVoucherResultObject.Status = value;
	        return moneyVoucherResultObject;
	    }
	}
}
