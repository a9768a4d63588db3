namespace Torravo.Client.Common.Model
{
	/// <summary>
	/// İşlem yönü enumeratoru
	/// </summary>
	public enum EOpenClose
	{
		/// <summary>
		/// İşlem açmak için
		/// </summary>
		Open = 1,
		/// <summary>
		/// İşlem kapamak için
		/// </summary>
		Close = 2
	}
}
