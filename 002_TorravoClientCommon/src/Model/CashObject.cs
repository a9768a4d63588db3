using System.Globalization;
using System.Collections.Generic;

namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// Carries the fields of a deposit or withdrawal request; ToString turns them into a protocol
    /// message rather than a readable description.
    /// </summary>
    public class CashObject
    {
        /// <summary>
        /// 交易币种
        /// </summary>
        public string Currency { get; set; }

        /// <summary>
        /// 金额
        /// </summary>
        public float Amount { get; set; }

        /// <summary>
        /// 资金账户
        /// </summary>
        public string Account { get; set; }

        /// <summary>
        /// 出入金标记
        /// </summary>
        public int Opt { get; set; }
        
        /// <summary>
        /// 第三方账户
        /// </summary>
        public string AEAccount { get; set; }

        /// <summary>
        /// 第三方银行代码
        /// </summary>
        public string BankId { get; set; }

        /// <summary>
        /// 第三方银行账户开户名
        /// </summary>
        public string BankAccount { get; set; }

        /// <summary>
        /// 交易币种
        /// </summary>
        public string CurrencyTrans { get; set; }

        /// <summary>
        /// Builds an ORD "deposit" message keyed by numeric tags. The argument is always "deposit";
        /// Opt in tag 11 is what marks the direction. Each tag is added once, so the dictionary
        /// never sees a duplicate key.
        /// </summary>
        public override string ToString()
        {
            MessageTO request = new MessageTO();
            request.Command = "ORD";
            request.Arguments = new List<string>();
            request.Arguments.Add("deposit");
            request.Attributes = new Dictionary<int, string>();
            request.Attributes.Add(0, Currency);
            // Amount is a float, so its text follows float rounding; the invariant culture keeps a dot decimal.
            request.Attributes.Add(3, Amount.ToString(CultureInfo.InvariantCulture));
            request.Attributes.Add(4, "1");
            request.Attributes.Add(10, Account);
            request.Attributes.Add(11, Opt.ToString());
            request.Attributes.Add(13, AEAccount);
            request.Attributes.Add(452, BankId);
            request.Attributes.Add(454, BankAccount);
            request.Attributes.Add(23, CurrencyTrans);
            request.Attributes.Add(400, "P");
            return MessageComposer.Compose(request);
        }
    }
}
