/*
 * Builds a heartbeat request string from the session, account and timeout values. ToString fills a
 * MessageTO with a fixed command, two fixed arguments and numbered attributes, then hands it to
 * MessageComposer to produce the text.
 */
using System.Collections.Generic;

namespace Torravo.Client.Common.Model {
	public class HeartbeatObject {

		public string Session {
			get;
			set;
		}

		public string AccountId {
			get;
			set;
		}

		public int TimeOutDuration {
			get;
			set;
		}


		public override string ToString()
		{
			MessageTO message = new MessageTO();

			message.Command = "ADDS";
			
			message.Arguments = new List<string>();
			message.Arguments.Add("image");
			message.Arguments.Add("heartbeat_ssm");

			message.Attributes = new Dictionary<int, string>();
            message.Attributes.Add(0, "heartbeat_ssm");
            // Session and AccountId go in as they are, so a null property becomes a null attribute
            // value rather than a missing key.
            message.Attributes.Add(1, this.Session);
            message.Attributes.Add(13, this.AccountId);
			message.Attributes.Add(99, "cSPL");
			message.Attributes.Add(4, this.TimeOutDuration.ToString());
			message.Attributes.Add(5, "0");
			message.Attributes.Add(74, "1");

			return MessageComposer.Compose(message);
		}


	}
}
