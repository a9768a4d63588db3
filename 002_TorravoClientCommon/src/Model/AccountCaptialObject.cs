/*
 * Builds the outgoing request text for an account's capital information: ToString packs the
 * command ADDS and a fixed argument list through MessageComposer.
 */
using System.Collections.Generic;

namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// 用户资产对象
    /// </summary>
    public class AccountCaptialObject
    {
        /// <summary>
        /// 交易账户
        /// </summary>
        public string AccountId { get; set; }

        public override string ToString()
        {
            MessageTO oMessageTO = new MessageTO();
            oMessageTO.Command = "ADDS";
            oMessageTO.Arguments = new List<string>();
            oMessageTO.Arguments.Add("open");
            oMessageTO.Arguments.Add("acctinfo");
            // A null AccountId still yields the argument ACCT_ with nothing after it.
            oMessageTO.Arguments.Add("ACCT_" + this.AccountId);
            oMessageTO.Arguments.Add("mode");
            oMessageTO.Arguments.Add("both");
            return MessageComposer.Compose(oMessageTO);
        }
    }
}
