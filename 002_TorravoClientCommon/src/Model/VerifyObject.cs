using System;
using System.Collections.Generic;

namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// Session verification request: the "ITS" command with the argument "verify".
    /// </summary>
    public class VerifyObject
    {
        /// <summary>
        /// Gets or sets the session.
        /// </summary>
        /// <value>The session.</value>
        public string Session { get; set; }
        /// <summary>
        /// Gets or sets the user NO.
        /// </summary>
        /// <value>The user NO.</value>
        public string UserNO { get; set; }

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
            messageTO.Arguments.Add("verify");

            // The session goes under attribute 0 and the user number under 13. The ITS parsers
            // read attribute 0 as an id as well.
            messageTO.Attributes = new Dictionary<int, string>();
            messageTO.Attributes.Add(0, Session);
            messageTO.Attributes.Add(13, UserNO);
            return MessageComposer.Compose(messageTO);
        }
    }
}
