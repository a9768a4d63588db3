/*
 * Holds the account, bank and session values for a bank re-sign request and turns them into a wire
 * message. ToString builds a MessageTO with command "BANK" and the single argument "RESIGN", files
 * each property under its own integer attribute key, and hands the result to
 * MessageComposer.Compose.
 */
using System.Collections.Generic;

namespace Torravo.Client.Common.Model
{
    public class BOCResignObject
    {
        /// <summary>
        /// 账户代码
        /// </summary>
        public string AccountId { get; set; }

        /// <summary>
        /// 三方银行代码
        /// </summary>
        public string BankId { get; set; }

        /// <summary>
        /// 三方银行账号
        /// </summary>
        public string BankAccount { get; set; }

        /// <summary>
        /// 银行代码
        /// </summary>
        public string BankCode { get; set; }

        /// <summary>
        /// 出金商户号
        /// </summary>
        public string MerchantId { get; set; }

        /// <summary>
        /// 资金密码
        /// </summary>
        public string CashPassword { get; set; }

        /// <summary>
        /// 客户端认证ID
        /// </summary>
        public string SessionID { get; set; }

        /// <summary>
        /// 参考编号
        /// </summary>
        public string Ref { get; set; }

        /// <summary>
        /// Returns the composed request text rather than a display form, and builds a new MessageTO
        /// on every call.
        /// </summary>
        public override string ToString()
        {
            MessageTO request = new MessageTO();
            request.Command = "BANK";
            request.Arguments = new List<string>();
            request.Arguments.Add("RESIGN");
            // Dictionary.Add throws on a repeated key, so each attribute key below must stay
            // distinct.
            request.Attributes = new Dictionary<int, string>();
            request.Attributes.Add(10, AccountId);
            request.Attributes.Add(1450, MerchantId);
            request.Attributes.Add(454, BankId);
            request.Attributes.Add(452, BankAccount);
            request.Attributes.Add(1510, CashPassword);
            request.Attributes.Add(191, SessionID);
            request.Attributes.Add(20, BankCode);
            request.Attributes.Add(487, Ref);
            return MessageComposer.Compose(request);
        }
    }
}
