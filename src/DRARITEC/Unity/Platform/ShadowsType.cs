namespace DRARITEC.Unity.Platform
{
	/// <summary>
	/// Picks between blob shadows and rendered shadows.
	/// </summary>
	public enum ShadowsType
	{
		/// <summary>
		/// Shadows rendered by blobshadow mechanics.
		/// </summary>
		MultiBlob,
		/// <summary>
		/// Actual shadows rendering.
		/// </summary>
		Rendered
	}
}
