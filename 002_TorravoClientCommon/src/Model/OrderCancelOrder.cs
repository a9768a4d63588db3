/*
 * Holds the parameters of an order cancellation and turns them into an ORD cancel message for the
 * server. ITSService.CancelOrder sends that text, then logs the text of a clone whose password is
 * masked.
 */
using System;
using System.Collections.Generic;

namespace Torravo.Client.Common.Model
{
    public class OrderCancelOrder
    {
        private String _strOrderNumber;
        private String _strMemo;
        private String _strAccountId;
        private String _strAccountPassword;

        public String OrderNumber
        {
            set { _strOrderNumber = value; }
            get { return _strOrderNumber; }
        }

        public String Memo
        {
            set { _strMemo = value; }
            get { return _strMemo; }
        }

        public String AccountId
        {
            set { _strAccountId = value; }
            get { return _strAccountId; }
        }

        public String AccountPassword
        {
            set { _strAccountPassword = value; }
            get { return _strAccountPassword; }
        }

        /// <summary>
        /// 取出送往行銷系統的訊息資訊
        /// </summary>
        public override String ToString()
        {
            // ToString returns the composed wire message, not a debug view. Each property goes
            // under a fixed numeric attribute key, and a new MessageTO is built on every call.
            var msg = new MessageTO();
            msg.Command = "ORD";
            msg.Arguments = new List<String>();
            msg.Arguments.Add("cancel");
            msg.Attributes = new Dictionary<int, String>();
            // Dictionary.Add accepts null values, so unset properties are still added as null
            // entries under their keys.
            msg.Attributes.Add(10, AccountId);
            msg.Attributes.Add(510, AccountPassword);
            msg.Attributes.Add(6, OrderNumber);
            msg.Attributes.Add(74, Memo);
            msg.Attributes.Add(400, "X");            
            String strMsg = MessageComposer.Compose(msg);
            return strMsg;
        }

        public OrderCancelOrder Clone()
        {
            // This is a shallow copy, but every field is an immutable string, so setting a
            // property on the copy leaves this object unchanged.
            return (OrderCancelOrder)this.MemberwiseClone();
        }
    }
}
