namespace DRARITEC.Generic.Routines
{
	/// <summary>
	/// Represents boolean function.
	/// </summary>
	/// <returns>true of false</returns>
	public delegate bool Predicate();
}
