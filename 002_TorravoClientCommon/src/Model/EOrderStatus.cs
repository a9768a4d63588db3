namespace Torravo.Client.Common.Model
{
	/// <summary>
	/// Emir durumu enumerator u
	/// </summary>
	public enum EOrderStatus
	{
		/// <summary>
		/// Kuyrukta
		/// </summary>
		Queue = 0,
		/// <summary>
		/// Tamamlandı
		/// </summary>
		Completed = 1,
		/// <summary>
		/// İptal
		/// </summary>
		Canceled = 2,
		/// <summary>
		/// Hatalı
		/// </summary>
		Error = 3,
		/// <summary>
		/// Bilinmiyor
		/// </summary>
		Unknown = 4
	}

    /// <summary>
    /// Values start at 0 here, unlike EOpenClose, which starts at 1.
    /// </summary>
    public enum EUpDown
    {
        Up = 0,
        Down = 1
    }
}
