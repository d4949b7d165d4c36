namespace melleria.Messaging
{
	    /// <summary>
		/// Interface defintion for message data
		/// </summary>
		public interface IMessageData
		{
			/// <summary>
			/// Name of the message.
			/// </summary>
            string Name { get; }

			/// <summary>
			/// Message data as byte array.
			/// </summary>
            byte[] Msg { get; set; }

		}
}
