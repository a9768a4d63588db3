/*
 * Builds a DDS open command on the handle for the TRADE_-prefixed exchange name with mode both,
 * and ToString returns it composed by MessageComposer.
 */
using System.Collections.Generic;

namespace Torravo.Client.Common.Model
{
    public class SubExTradeObject
    {
        public string Handle { get; set; }
        public string ExchangeName { get; set; }

        public override string ToString()
        {
            MessageTO message = new MessageTO();
            message.Command = "DDS";
            message.Arguments = new List<string>();
            message.Arguments.Add("open");
            message.Arguments.Add(Handle);
            // For example, ExchangeName "X" gives "TRADE_X", and null gives "TRADE_".
            message.Arguments.Add("TRADE_" + ExchangeName);
            message.Arguments.Add("mode");
            message.Arguments.Add("both");

            return MessageComposer.Compose(message);
        }
    }
}
