/*
 * Builds a logout request string: ToString puts the session as attribute 0 of a MessageTO, leaves
 * Arguments unset and passes it to MessageComposer.
 */
using System.Collections.Generic;


namespace Torravo.Client.Common.Model {
	public class LogoutObject {

		public string Session {
			get;
			set;
		}


		public override string ToString()
		{
			MessageTO message = new MessageTO();
			message.Command = "logout";
			message.Attributes = new Dictionary<int, string>();
            message.Attributes.Add(0, this.Session);

			return MessageComposer.Compose(message);
		}

	}
}
