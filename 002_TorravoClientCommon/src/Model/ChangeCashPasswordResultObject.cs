namespace Torravo.Client.Common.Model
{
	public class ChangeCashPasswordResultObject
	{
		public string Username { get; set; }
		public string OldPassword { get; set; }
		public string NewPassword { get; set; }

		/// <summary>
		/// Returns null for a null or empty message. Each field stays null when its tag (13, 21,
		/// 25) is absent from the parsed message.
		/// </summary>
		public static ChangeCashPasswordResultObject Parse(string message)
		{
			if (string.IsNullOrEmpty(message))
			{
				return null;
			}

			ChangeCashPasswordResultObject n = new ChangeCashPasswordResultObject();
			MessageTO messager = MessageParser.Parse(message, 0);
			if (messager.Attributes.ContainsKey(13))
			{
				n.Username = messager.Attributes[13];
			}
			if (messager.Attributes.ContainsKey(21))
			{
				n.OldPassword = messager.Attributes[21];
			}
			if (messager.Attributes.ContainsKey(25))
			{
				n.NewPassword = messager.Attributes[25];
			}

			return n;
		}
	}
}
