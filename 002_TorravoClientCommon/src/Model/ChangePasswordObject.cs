using System;
using System.Collections.Generic;

namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// Password-change request sent as the "password" command.
    /// </summary>
    public class ChangePasswordObject
    {
        /// <summary>
        /// Gets or sets the username.
        /// </summary>
        /// <value>The username.</value>
        public string Username { get; set; } 
        /// <summary>
        /// Gets or sets the old password.
        /// </summary>
        /// <value>The old password.</value>
        public string OldPassword { get; set; }
        /// <summary>
        /// Gets or sets the new password.
        /// </summary>
        /// <value>The new password.</value>
        public string NewPassword { get; set; }

        /// <summary>
        /// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </returns>
        public override string ToString()
        {
            MessageTO messageTO = new MessageTO();
            messageTO.Command = "password";

            // Each value goes under a fixed attribute number: 13 username, 21 old password, 25 new
            // password, 157 channel. Dictionary.Add throws if a key is repeated.
            messageTO.Attributes = new Dictionary<int, string>();
            messageTO.Attributes.Add(13, Username);
            messageTO.Attributes.Add(21, OldPassword);
            messageTO.Attributes.Add(25, NewPassword);
            // The channel attribute is always the literal "Internet".
            messageTO.Attributes.Add(157, "Internet");
            return MessageComposer.Compose(messageTO);
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns></returns>
        public ChangePasswordObject Clone()
        {
            // The clone is shallow, but the members are strings, which cannot be changed in place,
            // so the copy is fully separate.
            return MemberwiseClone() as ChangePasswordObject;
        }

    }
}
