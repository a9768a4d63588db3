using System;
using System.Collections.Generic;

namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// Request to open a price-list group, composed as an "open" command.
    /// </summary>
    public class SubPriceListObject
    {
        /// <summary>
        /// Gets or sets the name of the group.
        /// </summary>
        /// <value>The name of the group.</value>
        public string GroupName { get; set; }

        /// <summary>
        /// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </returns>
        public override string ToString()
        {
            // Arguments are positional: group name, "PME", then the pair "mode" and "image".
            // Reordering them changes the request.
            MessageTO messageTO = new MessageTO();
            messageTO.Command = "open";

            messageTO.Arguments = new List<string>();
            messageTO.Arguments.Add(GroupName);
            messageTO.Arguments.Add("PME");
            messageTO.Arguments.Add("mode");
            messageTO.Arguments.Add("image");
            return MessageComposer.Compose(messageTO);
        }
    }
}
