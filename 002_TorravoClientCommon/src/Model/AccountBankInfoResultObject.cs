/*
 * Turns a received message into bank-account details. Parse hands the text to MessageParser, then
 * copies each known numeric attribute tag into its matching property: tags 20, 452, 21, 1450 and
 * 75 fill BankId, BankAccount, BankName, MerchantId and BankCode.
 */
namespace Torravo.Client.Common.Model
{
    public class AccountBankInfoResultObject
    {
        public string BankId { get; set; }

        public string BankCode { get; set; }

        public string BankAccount { get; set; }

        public string BankName { get; set; }

        public string MerchantId { get; set; }

        public static AccountBankInfoResultObject Parse(string message)
        {
            // A null or empty message yields null rather than an empty object, so callers must
            // check for null.
            if (string.IsNullOrEmpty(message))
            {
                return null;
            }
            AccountBankInfoResultObject accountBankInfoResultObject = new AccountBankInfoResultObject();
            MessageTO messageTO = MessageParser.Parse(message, 1);
            // Each tag is checked before it is read, so a missing tag leaves its property null
            // instead of throwing KeyNotFoundException.
            if (messageTO.Attributes.ContainsKey(20))
            {
                accountBankInfoResultObject.BankId = messageTO.Attributes[20];
            }
            if (messageTO.Attributes.ContainsKey(452))
            {
                accountBankInfoResultObject.BankAccount = messageTO.Attributes[452];
            }
            if (messageTO.Attributes.ContainsKey(21))
            {
                accountBankInfoResultObject.BankName = messageTO.Attributes[21];
            }
            if (messageTO.Attributes.ContainsKey(1450))
            {
                accountBankInfoResultObject.MerchantId = messageTO.Attributes[1450];
            }
            if (messageTO.Attributes.ContainsKey(75))
            {
                accountBankInfoResultObject.BankCode = messageTO.Attributes[75];
            }
            return accountBankInfoResultObject;
        }
    }
}
