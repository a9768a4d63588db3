/*
 * Turns one trade result message into a typed object: Parse hands the raw text to MessageParser,
 * then copies each numbered attribute that is present into its matching property, converting the
 * numeric ones. An absent attribute leaves its property at the default, null for strings and zero
 * for numbers, so callers cannot tell a missing numeric field from a real zero.
 */
using System;
using System.Globalization;
using Torravo.Client.Common.Util;

namespace Torravo.Client.Common.Model
{
    public class QueryTradeResultObject
    {
        public String StockSymbol { get; set; }
        public float PriceCompleted { get; set; }
        public int TradeQty { get; set; }
        public int TradeStatus { get; set; }
        public String ExNumber { get; set; }
        public String TransId { get; set; }
        public String AccountId { get; set; }
        public int OrderType { get; set; }
        public String UserId { get; set; }
        public String CompletedTime { get; set; }

        /// <summary>
        /// Returns null for a null or empty message. Numeric attributes are parsed with the invariant
        /// culture and throw on malformed text, so one bad field fails the whole row.
        /// </summary>
        public static QueryTradeResultObject Parse(String message)
        {
            if (String.IsNullOrEmpty(message)) { return null; }

            QueryTradeResultObject result = new QueryTradeResultObject();

            // Attributes come back in a dictionary keyed by field number; each lookup below is
            // guarded by ContainsKey, so a missing key is skipped rather than throwing
            // KeyNotFoundException.
            var _message = MessageParser.Parse(message, 0);

            if (_message.Attributes.ContainsKey(0))
            {
                result.StockSymbol = _message.Attributes[0];
            }

            if (_message.Attributes.ContainsKey(3))
            {
                // The invariant culture makes a dot the decimal separator on any machine, so
                // "12.5" gives 12.5f even where the local culture expects a comma.
                result.PriceCompleted = float.Parse(_message.Attributes[3], CultureInfo.InvariantCulture);
            }

            if (_message.Attributes.ContainsKey(4))
            {
                result.TradeQty = int.Parse(_message.Attributes[4]);
            }

            if (_message.Attributes.ContainsKey(5))
            {
                result.TradeStatus = int.Parse(_message.Attributes[5]);
            }

            if (_message.Attributes.ContainsKey(7))
            {
                result.ExNumber = _message.Attributes[7];
            }

            if (_message.Attributes.ContainsKey(8))
            {
                result.TransId = _message.Attributes[8];
            }

            if (_message.Attributes.ContainsKey(10))
            {
                result.AccountId = _message.Attributes[10];
            }

            if (_message.Attributes.ContainsKey(11))
            {
                result.OrderType = int.Parse(_message.Attributes[11]);
            }

            if (_message.Attributes.ContainsKey(13))
            {
                result.UserId = _message.Attributes[13];
            }

            if (_message.Attributes.ContainsKey(33))
            {
                result.CompletedTime = _message.Attributes[33];
            }

            // The object is returned even when none of the known attributes were found, in which
            // case every property is unset.
            return result;
        }
    }
}
