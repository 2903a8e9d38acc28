namespace FluffyUnderware.DevTools
{
	/// <summary>
	/// DTInspector output
	/// </summary>

	public interface IDTGroupParsingAttribute
	{
		/// <summary>
		/// The inspector group path the attribute belongs to.
		/// </summary>
		string Path { get; }
	}

}
