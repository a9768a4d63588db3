/*
 * Holds one protocol message as a command, positional arguments and numbered attribute values.
 */
using System.Collections.Generic;

namespace Torravo.Client.Common
{
    public class MessageTO
    {
        public string Command { get; set; }

        public List<string> Arguments { get; set; }

        public Dictionary<int, string> Attributes { get; set; }
    }
}
