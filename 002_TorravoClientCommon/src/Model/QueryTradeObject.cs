/*
 * Builds the request string that asks the server for one account's trade history in the shared
 * message format.
 */
using System.Collections.Generic;

namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// 客户端历史成交单查询请求对象
    /// </summary>
    public class QueryTradeObject
    {
        private string _accountId;

        /// <summary>
        /// 帐号
        /// </summary>
        public string AccountId
        {
            get { return _accountId; }
            set { _accountId = value; }
        }

        public override string ToString()
        {
            // Command "ITS", argument "querytrade" and attribute 10 holding AccountId are composed
            // into the string the caller sends.
            MessageTO mto = new MessageTO();
            mto.Command = "ITS";
            mto.Arguments = new List<string>();
            mto.Arguments.Add("querytrade");
            mto.Attributes = new Dictionary<int, string>();
            mto.Attributes.Add(10, this.AccountId);
            return MessageComposer.Compose(mto);
        }

    }

}
