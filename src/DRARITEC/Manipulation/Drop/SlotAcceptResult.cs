namespace DRARITEC.Manipulation.Drop
{
	/// <summary>
	/// None is the default value, meaning no decision has been made.
	/// </summary>
	public enum SlotAcceptResult
	{
		None,
		/// <summary>
		/// Objects accepted.
		/// Subject object will be destroyed and object object will be changed.
		/// </summary>
		Accept,
		/// <summary>
		/// Objects accepted and nothing is destroyed, but all interactions are disabled
		/// </summary>
		FakeAccept,
		/// <summary>
		/// Objects accepted for fake interactions (doesn't affect base interaction)
		/// </summary>
		InteractionAccept,
		/// <summary>
		/// The object is refused.
		/// </summary>
		DontAccept
	}
}
