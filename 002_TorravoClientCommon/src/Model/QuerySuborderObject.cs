using System;
using System.Collections.Generic;

namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// Request for an account's sub-orders: the "ITS" command with the argument "querysuborder".
    /// </summary>
    public class QuerySuborderObject
    {
        /// <summary>
        /// Gets or sets the account id.
        /// </summary>
        /// <value>The account id.</value>
        public string AccountId { get; set; }


        /// <summary>
        /// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </returns>
        public override string ToString()
        {
            MessageTO messageTO = new MessageTO();
            messageTO.Command = "ITS";

            messageTO.Arguments = new List<string>();
            messageTO.Arguments.Add("querysuborder");

            messageTO.Attributes = new Dictionary<int, string>();
            // The account id is sent under attribute 10. A null id is passed on to the composer
            // unchanged.
            messageTO.Attributes.Add(10, AccountId);
            return MessageComposer.Compose(messageTO);
        }
    }
}
