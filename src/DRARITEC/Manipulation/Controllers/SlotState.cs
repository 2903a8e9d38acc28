namespace DRARITEC.Manipulation.Controllers
{
	/// <summary>
	/// Name is convenient only for eatbale interactions.
	/// </summary>
	public enum SlotState
	{
		/// <summary>
		/// Free means the slot is empty; the other two values tell whether what it holds is
		/// eatable.
		/// </summary>
		Free,
		Eatable,
		NonEatable
	}
}
