namespace Torravo.Client.Common.Model
{
	/// <summary>
	/// Alma satma enumerator'u
	/// </summary>
	public enum EBuySell
	{
		/// <summary>
		/// Alış
		/// </summary>
		Buy = 0,
		/// <summary>
		/// Satış
		/// </summary>
		Sell = 1
	}
}
