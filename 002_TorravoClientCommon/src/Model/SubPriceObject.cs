/*
 * Builds an open command for a price subscription: ToString sends Handle and Symbol as positional
 * arguments followed by the fixed words mode and both, with no attributes.
 */
using System;
using System.Collections.Generic;

namespace Torravo.Client.Common.Model
{
    public class SubPriceObject
    {
        public String Handle { get; set; }
        public String Symbol { get; set; }

        public override string ToString()
        {
            var message = new MessageTO
            {
                Command = "open",
                Arguments = new List<String>
                {
                    Handle,
                    Symbol,
                    "mode",
                    "both",
                }
            };

            return MessageComposer.Compose(message);
        }
    }
}
