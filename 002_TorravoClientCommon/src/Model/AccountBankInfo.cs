/*
 * Builds the outgoing request text for an account's bank list: ToString fills a MessageTO with the
 * ITS command, a customquery argument and the account id, then hands it to MessageComposer.
 */
using System;
using System.Collections.Generic;

namespace Torravo.Client.Common.Model
{
    public class AccountBankInfo
    {
        public String AccountId { get; set; }

        public override String ToString()
        {
            var message = new MessageTO
            {
                Command = "ITS",
                Arguments = new List<String>
                {
                    "customquery"
                },
                Attributes = new Dictionary<Int32, String>
                {
                    { 457, "LoadAccountBankList" },
                    { 10, AccountId }
                }
            };

            return MessageComposer.Compose(message);
        }
    }
}
