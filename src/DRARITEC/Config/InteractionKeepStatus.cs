namespace DRARITEC.Config
{
	/// <summary>
	/// Tells which of the two interacting objects survives an interaction.
	/// </summary>
	public enum InteractionKeepStatus
	{
		/// <summary>
		/// Both objects will be destroyed.
		/// </summary>
		DestroyBoth,
		/// <summary>
		/// Destroys  subject, creates new object.
		/// </summary>
		Object,
		/// <summary>
		/// Destroys subject, creates new object.
		/// </summary>
		Subject,
		/// <summary>
		/// Nothing will be destroyed, both will be transformed.
		/// </summary>
		Both,
	}
}
