/*
 * ToString builds a checkpwd MessageTO from the credentials and app id, keyed by numeric attribute
 * ids, and returns what MessageComposer.Compose produces.
 */
using System.Collections.Generic;

namespace Torravo.Client.Common.Model
{
    public class CheckPasswordObject
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public string AppId { get; set; }

        public override string ToString()
        {
            MessageTO to = new MessageTO();
            to.Command = "checkpwd";
            to.Attributes = new Dictionary<int, string>();
            to.Attributes.Add(13, Username);
            to.Attributes.Add(21, Password);
            // A fixed value, not taken from any property, is sent with every request.
            to.Attributes.Add(157, "Internet");
            to.Attributes.Add(99, AppId);
            return MessageComposer.Compose(to);
        }
    }
}
