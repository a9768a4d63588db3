using System;
using System.Collections.Generic;

namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// Asks for a seed for new group ids; the reply function is GetSeedID, its seed under tag 486.
    /// </summary>
    public class SeedIdObject
    {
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
                    { 457, "GetSeedID" },
                }
            };
            return MessageComposer.Compose(message);
        }
    }
}
