namespace UnityDI.Attributes
{
	/// <summary>
	/// The same mark as <see cref="UnityDI.Dependency"/>, for files that import this namespace
	/// instead of UnityDI.
	/// </summary>
	public class DependencyAttribute : Dependency
	{
	}
}
