/*
 * Builds a DDS open command from a handle and a device state key, followed by a mode both pair,
 * and ToString returns it composed by MessageComposer.
 */
using System.Collections.Generic;

namespace Torravo.Client.Common.Model
{
    public class LogoutForceObject
    {
        public string Handle { get; set; }
        public string DeviceStateKey { get; set; }

        public override string ToString()
        {
            MessageTO message = new MessageTO();
            message.Command = "DDS";
            message.Arguments = new List<string>();
            message.Arguments.Add("open");
            message.Arguments.Add(Handle);

            // The key is passed as is, with no prefix added.
            message.Arguments.Add(DeviceStateKey);

            message.Arguments.Add("mode");
            message.Arguments.Add("both");

            return MessageComposer.Compose(message);
        }
    }
}
