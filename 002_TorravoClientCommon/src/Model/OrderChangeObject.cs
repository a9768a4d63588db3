/*
 * Builds the text of an order-change request. The properties hold the account, password, session
 * key and order number, plus an optional new price, quantity and memo. ToString packs them into a
 * MessageTO with command "ORD", argument "change" and numeric attribute tags, and
 * MessageComposer.Compose turns that into the returned string. Clone gives a copy whose properties
 * can be changed without touching the original.
 */
using System.Globalization;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Torravo.Client.Common.Model
{
    public class OrderChangeObject
    {
        private string _accountId;

        private string _password;

        private string _sessionKey;

        private float? _limitedPrice;

        private int? _qty;

        private string _orderNumber;

        private string _memo;

        public string AccountId
        {
            get
            {
                return this._accountId;
            }
            set
            {
                this._accountId = value;
            }
        }

        public string AccountPassword
        {
            get
            {
                return this._password;
            }
            set
            {
                this._password = value;
            }
        }

        public string SessionKey
        {
            get
            {
                return this._sessionKey;
            }
            set
            {
                this._sessionKey = value;
            }
        }

        public float? LimitedPrice
        {
            get
            {
                return this._limitedPrice;
            }
            set
            {
                this._limitedPrice = value;
            }
        }

        public int? Qty
        {
            get
            {
                return this._qty;
            }
            set
            {
                this._qty = value;
            }
        }

        public string OrderNumber
        {
            get
            {
                return this._orderNumber;
            }
            set
            {
                this._orderNumber = value;
            }
        }

        public string Memo
        {
            get
            {
                return this._memo;
            }
            set
            {
                this._memo = value;
            }
        }

        /// <summary>
        /// Each tag is added once, so the dictionary never sees a duplicate key; order number,
        /// account, session key and password are added even when null, while price, quantity and
        /// memo are added only when present.
        /// </summary>
        public override string ToString()
        {
            MessageTO messageTO = new MessageTO();
            messageTO.Command = "ORD";
            messageTO.Arguments = new List<string>();
            messageTO.Arguments.Add("change");
            messageTO.Attributes = new Dictionary<int, string>();
            if (this.LimitedPrice.HasValue)
            {
                // Written with the invariant culture, so 12.5 stays 12.5 whatever the locale.
                messageTO.Attributes.Add(3, this.LimitedPrice.Value.ToString(CultureInfo.InvariantCulture));
            }
            if (this.Qty.HasValue)
            {
                messageTO.Attributes.Add(4, this.Qty.ToString());
            }
            messageTO.Attributes.Add(6, this.OrderNumber);
            messageTO.Attributes.Add(13, this.AccountId);
            // An empty memo counts as absent, so Memo = "" leaves tag 74 out just as null does.
            if (!string.IsNullOrEmpty(this.Memo))
            {
                messageTO.Attributes.Add(74, this.Memo);
            }
            messageTO.Attributes.Add(191, this.SessionKey);
            messageTO.Attributes.Add(510, this.AccountPassword);
            // Tag 400 is sent on every change request with the fixed value "X".
            messageTO.Attributes.Add(400, "X");
            return MessageComposer.Compose(messageTO);
        }

        /// <summary>
        /// MemberwiseClone copies the fields; they are strings and nullable numbers, so setting a
        /// property on the copy, such as masking the password, leaves this object unchanged.
        /// </summary>
        public OrderChangeObject Clone()
        {
            return (OrderChangeObject)this.MemberwiseClone();
        }
    }
}
