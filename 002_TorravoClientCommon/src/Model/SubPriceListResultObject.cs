namespace Torravo.Client.Common.Model
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// Cevap olarak geleceek sembol bilgilerinin tutulduğu parametre
	/// </summary>
	public class SubPriceListResultObject
	{
		/// <summary>
		/// Gelen sembol kodlarının tutulduğu liste
		/// </summary>
		public List<String> Symbols { get; set; }

		/// <summary>
		/// Devam edecek kodların group kodu
		/// </summary>
		public string NextGroup { get; set; }

		/// <summary>
		/// Servisten gelen mesajı SubPriceListResultObject olarak parse eder.
		/// </summary>
		/// <param name="message">Parse edilecek mesaj</param>
		/// <returns>SubPriceListResultObject objesi</returns>
		public static SubPriceListResultObject Parse(string message)
		{
			// Empty input yields null, not an empty object.
			if (String.IsNullOrEmpty(message))
				return null;

			var ret = new SubPriceListResultObject();
			// The first field after the command is taken as an argument, so attribute pairs start
			// at the third field.
			var parse = MessageParser.Parse(message, 1);

			ret.Symbols = new List<String>();

			foreach (var keyval in parse.Attributes)
			{
				// An attribute whose value contains "_GROUP_" names the next page to request
				// rather than a symbol; if several appear, the last one wins.
				if (keyval.Value.Contains("_GROUP_"))
				{
					ret.NextGroup = keyval.Value;
				}
				else
				{
					ret.Symbols.Add(keyval.Value);
				}
			}
			return ret;
		}
	}
}
