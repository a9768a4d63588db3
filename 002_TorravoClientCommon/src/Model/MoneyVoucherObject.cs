/*
 * Builds an outgoing deposit order as message text. ToString fills a MessageTO with command ORD,
 * argument depositcash and a dictionary of numeric attribute tags that mixes fixed values with the
 * object's properties, then serializes it through MessageComposer.Compose. Nothing is validated,
 * so any unset string property goes into the dictionary as null.
 */
namespace Torravo.Client.Common.Model
{
    using System.Collections.Generic;
    using System.Globalization;

    public class MoneyVoucherObject
    {
        public string AccountId { get; set; }
        public string AccountPassword { get; set; }

        /// <summary>A double, so an amount in cents up to the 10 million limit keeps every digit.</summary>
        public double CashAmount { get; set; }

        public MoneyVoucherObject.MoneyInOut InOut { get; set; }

        public string CounterParty { get; set; }

        public string BankId { get; set; }

        public string BankAccount { get; set; }

        public string BankCode { get; set; }

        public string MerchantId { get; set; }

        public string CashPassword { get; set; }

        public string SessionKey { get; set; }

        public override string ToString()
        {
            MessageTO messageTO = new MessageTO();
            messageTO.Command = "ORD";
            messageTO.Arguments = new List<string>()
			{
				"depositcash"
			};
            // Dictionary.Add throws ArgumentException on a repeated key, so each tag below may
            // appear only once, and adding a tag that is already present makes every call throw.
            messageTO.Attributes = new Dictionary<int, string>();
            messageTO.Attributes.Add(0, "CNY");
            // Written with the invariant culture, so the decimal separator is always a dot.
            messageTO.Attributes.Add(3, this.CashAmount.ToString(CultureInfo.InvariantCulture));
            messageTO.Attributes.Add(4, "1");
            messageTO.Attributes.Add(10, this.AccountId);
            // For an int-backed enum, GetHashCode gives the underlying value, so CashIn writes "1"
            // and CashOut writes "0".
            messageTO.Attributes.Add(11, this.InOut.GetHashCode().ToString());
            messageTO.Attributes.Add(13, this.CounterParty);
            messageTO.Attributes.Add(20, this.BankCode);
            messageTO.Attributes.Add(40, "2105344");
            messageTO.Attributes.Add(490, "1");
            messageTO.Attributes.Add(400, "S");
            messageTO.Attributes.Add(23, "CNY");
            messageTO.Attributes.Add(454, this.BankId);
            messageTO.Attributes.Add(452, this.BankAccount);
            // Packs three properties into one tag. For example, BankId B1, BankAccount 123 and
            // MerchantId M9 give BANKID=B1,BANKACCT=123,MERCHANTID=M9, and the same values also go
            // out separately under tags 454, 452 and 1450.
            messageTO.Attributes.Add(487, string.Format("BANKID={0},BANKACCT={1},MERCHANTID={2}", this.BankId, this.BankAccount, this.MerchantId));
            messageTO.Attributes.Add(1450, this.MerchantId);
            messageTO.Attributes.Add(1510, this.CashPassword);
            messageTO.Attributes.Add(191, this.SessionKey);
            // CounterParty is sent twice, under tag 13 and again here under tag 45.
            messageTO.Attributes.Add(45, this.CounterParty);
            messageTO.Attributes.Add(510, this.AccountPassword);
            return MessageComposer.Compose(messageTO);
        }

        public enum MoneyInOut
        {
            CashIn = 1,
            CashOut = 0
        }
    }
}
