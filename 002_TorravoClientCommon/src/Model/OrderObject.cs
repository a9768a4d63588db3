/*
 * Holds the fields of one order and turns them into a wire message. ToString fills a MessageTO
 * with the command "ORD", the argument "add" and attributes keyed by number, then returns the text
 * from MessageComposer.Compose. Optional fields are sent only when set, and several attributes are
 * always sent with fixed values. ToString can also fill in CounterParty on the object itself.
 * Clone gives a shallow copy.
 */
using System.Globalization;

namespace Torravo.Client.Common.Model
{
    public class OrderObject
    {
        public string StockSymbol { get; set; }
        public float LimitedPrice { get; set; }
        public int Qty { get; set; }
        public string AccountId { get; set; }

        public string AccountPassword { get; set; }
        public EBuySell BuySell { get; set; }
        public int SubmitType { get; set; }
        public float Price { get; set; }

        public float AvgPrice { get; set; }

        public string Memo { get; set; }

        public string ShortSellingFlag { get; set; }

        public EOpenClose OpenClose { get; set; }
        public string GroupId { get; set; }

        public bool CombinedOrder { get; set; }

        public string SessionKey { get; set; }
        public string PopupId { get; set; }

        public string CounterParty { get; set; }

        public int CombinedTypeBit { get; set; }

        public string InternalTxId { get; set; }

        public override string ToString()
        {
            MessageTO message = new MessageTO();
            message.Command = "ORD";
            message.Arguments = new System.Collections.Generic.List<string>();
            message.Arguments.Add("add");
            // Each key is added once per call. Dictionary.Add throws if a key is repeated, so a
            // new attribute needs an unused number.
            message.Attributes = new System.Collections.Generic.Dictionary<int, string>();
            message.Attributes.Add(0, StockSymbol);
            // Prices are written with the invariant culture, so the decimal separator is always a dot.
            message.Attributes.Add(3, LimitedPrice.ToString(CultureInfo.InvariantCulture));
            message.Attributes.Add(4, Qty.ToString());
            message.Attributes.Add(10, AccountId);
            message.Attributes.Add(11, BuySell.GetHashCode().ToString());
            // For an int, GetHashCode returns the value itself, so SubmitType 5 is written as "5".
            message.Attributes.Add(40, SubmitType.GetHashCode().ToString());
            // Zero and negative prices are left out. With Price 0, for example, key 41 is absent
            // instead of being sent as "0".
            if (Price > 0)
            {
                message.Attributes.Add(41, Price.ToString(CultureInfo.InvariantCulture));
            }
            if (AvgPrice > 0)
            {
                message.Attributes.Add(42, AvgPrice.ToString(CultureInfo.InvariantCulture));
            }
            if (!string.IsNullOrEmpty(Memo))
            {
                message.Attributes.Add(74, Memo);
            }
            if (!string.IsNullOrEmpty(ShortSellingFlag))
            {
                message.Attributes.Add(101, ShortSellingFlag);
            }
            message.Attributes.Add(12, OpenClose.GetHashCode().ToString());
            message.Attributes.Add(510, AccountPassword);
            if (!string.IsNullOrEmpty(GroupId))
            {
                message.Attributes.Add(440, GroupId);
            }
            if (!string.IsNullOrEmpty(SessionKey))
            {
                message.Attributes.Add(191, SessionKey);
            }
            if (!string.IsNullOrEmpty(PopupId))
            {
                message.Attributes.Add(487, PopupId);
            }

            // This writes to the property itself, so later calls and clones reuse the derived
            // value. Substring throws if AccountId is null or shorter than four characters. For
            // example, "ABCD1234" gives "ABCD".
            if (string.IsNullOrEmpty(CounterParty))
            {
                CounterParty = AccountId.Substring(0, 4);
            }
            message.Attributes.Add(45, CounterParty);
            message.Attributes.Add(400, "X");
            message.Attributes.Add(20, "PME");
            message.Attributes.Add(44, "0");
            message.Attributes.Add(34, "0");
            message.Attributes.Add(35, "0");
            message.Attributes.Add(43, "0");
            message.Attributes.Add(502, "TRADE");

            if (CombinedOrder)
            {
                message.Attributes.Add(489, "134217728");
            }
            // Always sent, and sent as "0" when no bits are set.
            message.Attributes.Add(490, CombinedTypeBit.ToString());

            return MessageComposer.Compose(message);
        }

        public enum OrderInstruction
        {
            LimitOrder = 0,
            MarketOrder = 1,
            StopGainLoss = 32,
            FillOrKill = 256
        }

        /// <summary>
        /// Each member is a single distinct bit, so members can be combined with bitwise OR.
        /// </summary>
        public enum CombinedType
        {
            Combined = 0x00800000,
            StopGain = 0x00080000,
            StopLoss = 0x00100000,
            SkipCheck = 0x00020000,
            Order2Trace = 0x01000000
        }

        public OrderObject Clone()
        {
            // The copy is shallow: fields are copied as they are, so the copy and the original can
            // be changed separately.
            return (OrderObject)this.MemberwiseClone();
        }
    }
}
