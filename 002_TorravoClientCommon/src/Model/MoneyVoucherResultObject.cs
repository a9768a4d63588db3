namespace Torravo.Client.Common.Model {
	/// <summary>
	/// Summary description for MoneyVoucherResultObject
	/// </summary>
	public class MoneyVoucherResultObject {
	    public static MoneyVoucherResultObject Parse(string message)
	    {
	        if (string.IsNullOrEmpty(message))
	            return null;

	        MoneyVoucherResultObject moneyVoucherResultObject = new MoneyVoucherResultObject();
	        // The parse result is discarded, so the returned object carries no data from the
	        // message.
	        MessageParser.Parse(message, 1);
	        return moneyVoucherResultObject;
	    }
	}
}
