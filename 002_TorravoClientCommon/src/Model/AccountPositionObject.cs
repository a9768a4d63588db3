/*
 * Builds an ADDS list command for one account's position with mode both, and ToString returns it
 * composed by MessageComposer.
 */
using System.Collections.Generic;

namespace Torravo.Client.Common.Model
{
    public class AccountPositionObject
    {
        public string AccountId { get; set; }

        public override string ToString()
        {
            MessageTO message = new MessageTO();
            message.Command = "ADDS";
            message.Arguments = new List<string>();
            message.Arguments.Add("list");
            message.Arguments.Add("acctpostion");
            // A null AccountId concatenates as empty, leaving just "ACCTPOS_".
            message.Arguments.Add("ACCTPOS_" + AccountId);
            message.Arguments.Add("mode");
            message.Arguments.Add("both");

            return MessageComposer.Compose(message);
        }
    }
}
