namespace Torravo.Client.Common.Model
{
	using System.Collections.Generic;

	/// <summary>
	/// Cash şifre değiştirme için istek objesi
	/// </summary>
    public class ChangeCashPasswordObject
    {
		/// <summary>
		/// Kullanıcı adı
		/// </summary>
		public string Username { get; set; }

		/// <summary>
		/// Eski şifre
		/// </summary>
		public string OldPassword { get; set; }

		/// <summary>
		/// Yeni şifre
		/// </summary>
		public string NewPassword { get; set; }

		/// <summary>
		/// Provider'a gönderilecek mesajı compose eder.
		/// </summary>
		/// <returns>Compose edilmiş cash password değiştirme isteği</returns>
		public override string ToString()
		{
			// The request is rebuilt from the current property values on every call.
			var messageTO = new MessageTO();
			messageTO.Command = "cashpassword";
			messageTO.Attributes = new Dictionary<int, string>();
			// Tags 13, 21 and 25 carry user name, old password and new password; each Add throws
			// if a tag is repeated.
			messageTO.Attributes.Add(13, this.Username);
			messageTO.Attributes.Add(21, this.OldPassword);
			messageTO.Attributes.Add(25, this.NewPassword);
			return MessageComposer.Compose(messageTO);
		}

		/// <summary>
		/// Nesne kopyalama
		/// </summary>
		/// <returns>ChangeCashPasswordObject objesi</returns>
		public ChangeCashPasswordObject Clone()
		{
			// Shallow copy; the string properties are shared with the original.
			return (ChangeCashPasswordObject)this.MemberwiseClone();
		}
	}
}
