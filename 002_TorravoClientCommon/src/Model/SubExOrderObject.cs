using System;
using System.Collections.Generic;

namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// Request to open a sub-order stream on one exchange through the "DDS" command.
    /// </summary>
    public class SubExOrderObject
    {
        /// <summary>
        /// Gets or sets the handle.
        /// </summary>
        /// <value>The handle.</value>
        public string Handle { get; set; }
        /// <summary>
        /// Gets or sets the name of the exchange.
        /// </summary>
        /// <value>The name of the exchange.</value>
        public string ExchangeName { get; set; }

        /// <summary>
        /// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </returns>
        public override string ToString()
        {
            MessageTO messageTO = new MessageTO();
            messageTO.Command = "DDS";

            // Argument order is fixed: "open", the handle, the stream name, then the "mode"/"both"
            // pair.
            messageTO.Arguments = new List<string>();
            messageTO.Arguments.Add("open");
            messageTO.Arguments.Add(Handle);
            // The stream name is "SUBORDER_" plus the exchange name, so "HK" gives "SUBORDER_HK".
            // A null exchange name leaves just "SUBORDER_".
            messageTO.Arguments.Add("SUBORDER_" + ExchangeName);
            messageTO.Arguments.Add("mode");
            messageTO.Arguments.Add("both");
            return MessageComposer.Compose(messageTO);
        }
    }
}
