/*
 * Target operating system, with Unknown as the last value.
 */
namespace DRARITEC.Unity.Platform
{
	public enum OperatingSystem
	{
		iOS,
		Android,
		Unknown
	}
}
