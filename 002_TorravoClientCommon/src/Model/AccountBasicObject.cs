/*
 * Builds the outgoing request text that asks for more account information: ToString puts the ITS
 * command, a customquery argument, a fixed query name and AccountId into a MessageTO and composes
 * it.
 */
using System;
using System.Collections.Generic;

namespace Torravo.Client.Common.Model
{
    public class AccountBasicObject
    {
        public String AccountId { get; set; }

        public override string ToString()
        {
            var message = new MessageTO
            {
                Command = "ITS",
                Arguments = new List<String>
                {
                    "customquery",
                },
                Attributes = new Dictionary<int, string>
                {
                    { 457, "GetMoreAcctInfo" },
                    { 10, AccountId },
                }
            };

            return MessageComposer.Compose(message);
        }
    }
}
