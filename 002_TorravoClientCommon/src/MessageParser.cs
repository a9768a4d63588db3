namespace Torravo.Client.Common
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Provider'dan gelen cevapların parse işlemini yapar
	/// </summary>
	public class MessageParser
	{
		/// <summary>
		/// Cevabı oluşturan komut Parse edilir
		/// </summary>
		/// <returns>Cevabı oluşturan Command</returns>
		public static string ParseCommand(string txtMsg)
		{
			if (string.IsNullOrEmpty(txtMsg))
				throw new MessageException("Message text is null");

			int Index = txtMsg.IndexOf('|');
			// Returns null when the message has no pipe or starts with one.
			if (Index > 0)
				return txtMsg.Substring(0, Index);
			else
				return null;
		}

		/// <summary>
		/// Cevap içindeki ikinci değer Parse edilir
		/// </summary>
		/// <returns>İkinci Argument</returns>
		public static string ParseFirstArgument(string txtMsg)
		{
			if (string.IsNullOrEmpty(txtMsg))
				throw new MessageException("Message text is null");

			// With no pipe, IndexOf gives -1 so nothing is removed and the whole text is searched.
			string s = txtMsg.Remove(0, txtMsg.IndexOf('|') + 1);
			int Index = s.IndexOf('|');
			if (Index > 0)
				return s.Substring(0, Index);
		    return null;
		}

		/// <summary>
		/// Mesajı MessageTO objesi haline getirir.
		/// </summary>
		/// <param name="txtMsg">Parse yapılacak mesaj</param>
		/// <returns>Mesajın içerdiği Command, parametreleri ve attributeleri ile dolu nesne</returns>
		public static MessageTO Parse(string txtMsg, int argNum = 0)
		{
			if (string.IsNullOrEmpty(txtMsg))
				throw new MessageException("Message text is null");

			MessageTO ret = new MessageTO();

			// Drops the last character, taken to be a trailing separator; a message without one
			// loses its final value.
			txtMsg = txtMsg.Remove(txtMsg.Length - 1, 1);
			string[] parsed = txtMsg.Split(new char[] { '|' });
			if (parsed == null)
				throw new MessageException("Cannot parse message");

			int i = 0;
			// The field before the first pipe is always the command.
			ret.Command = parsed[i++];

			if (argNum > 0)
			{
				ret.Arguments = new List<string>();
				// Throws IndexOutOfRange if the message has fewer fields than argNum.
				for (int start = 0; start < argNum; start++)
				{
					ret.Arguments.Add(parsed[i]);
					i++;
				}
			}

			ret.Attributes = new Dictionary<Int32, string>();
			// A non-numeric tag or a tag without a value stops parsing silently; pairs read before
			// it are kept.
			try
			{
				for (; i < parsed.Length; )
				{
					int tag = int.Parse(parsed[i]);
					i++;
					string val = parsed[i];
					i++;
					// A repeated tag keeps its last value.
					ret.Attributes[tag] = val;
				}
			}
			catch
			{ 
			}

			return ret;
		}
	}
}
