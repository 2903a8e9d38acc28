namespace DRARITEC.Hint
{
	/// <summary>
	/// Indicates that current hint is complete.
	/// </summary>
	public interface IHintComplete
	{
		/// <summary>
		/// Polled to decide whether the current hint has been completed.
		/// </summary>
		bool IsHintComplete();
	}
}
