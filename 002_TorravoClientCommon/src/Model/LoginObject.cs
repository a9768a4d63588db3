/*
 * Holds login details and turns them into a login command string: ToString maps each property to a
 * numbered attribute, adds three fixed literal attributes, and composes the message with
 * MessageComposer.
 */
using System;
using System.Collections.Generic;

namespace Torravo.Client.Common.Model
{
    public class LoginObject
    {
        public String Username { get; set; }
        public String Password { get; set; }
        public String TargetIP { get; set; }
        public String TargetPort { get; set; }
        public String LocalIP { get; set; }

        public override string ToString()
        {
            var message = new MessageTO
            {
                Command = "login",
                Attributes = new Dictionary<int, string>
                {
                    { 13, Username },
                    { 21, Password },
                    { 113, TargetIP },
                    { 114, TargetPort },
                    { 115, LocalIP },
                    { 157, "Internet" },
                    { 110, "1.0.32" },
                    { 99, "cSPL" }
                }
            };

            return MessageComposer.Compose(message);
        }

        /// <summary>
        /// Shallow copy through MemberwiseClone; every property is a string, so setting a property
        /// on the copy leaves the original unchanged.
        /// </summary>
        public LoginObject Clone() { return (LoginObject) this.MemberwiseClone(); }
    }
}
