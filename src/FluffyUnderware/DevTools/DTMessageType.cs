namespace FluffyUnderware.DevTools
{
	/// <summary>
	/// Message Component
	/// </summary>
	public enum DTMessageType
	{
		/// <summary>
		/// No message type
		/// </summary>
		None=0,
		/// <summary>
		/// Levels rise with severity, from None = 0 to Error = 3.
		/// </summary>
		Info = 1,
		Warning = 2,
		Error = 3
	}



}
