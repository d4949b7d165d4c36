namespace melleria.Messaging
{
    /// <summary>
    /// Priority of a message
	/// </summary>
    public enum eMessagePriority
	{
	
		/// <summary>
		/// Low priority.
		/// </summary>
		cPRIORITY_LOW,
		/// <summary>
		/// User data.
		/// </summary>
		cPRIORITY_NORMAL,
		/// <summary>
		/// Administrative data, i.e. close device.
		/// </summary>
		cPRIORITY_HIGH,
	};
}
