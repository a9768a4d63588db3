namespace Torravo.Client.Common
{
	/// <summary>
	///Connector eventları
	/// </summary>
	public enum ConnectorEvent
	{
		/// <summary>
		/// Order here fixes the underlying values, 0 for Connecting through 5 for Error.
		/// </summary>
		Connecting,
		Connected,
		Failed,
		Data,
		Disconnected,
		Error
	}
}
