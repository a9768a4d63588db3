namespace Torravo.Client.Common.Model
{
	/// <summary>
	/// Emir tipi Enumarator'u
	/// </summary>
	public enum EDealType
	{
		/// <summary>
		/// Piyasa emri
		/// </summary>
		MarketOrder = 0,
		/// <summary>
		/// Limit emri
		/// </summary>
		LimitOrder = 1,
		/// <summary>
		/// Stop gain emri
		/// </summary>
		StopGainOrder = 2,
		/// <summary>
		/// Stop loss emri
		/// </summary>
		StopLossOrder = 3,
		/// <summary>
		/// Stop gain loss emri
		/// </summary>
		StopGainLossOrder = 4,
		/// <summary>
		/// Trace emri
		/// </summary>
		TraceOrder = 5
	}
}
