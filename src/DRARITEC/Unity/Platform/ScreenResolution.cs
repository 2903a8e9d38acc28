/*
 * Screen resolution classes SD, HD and SHD, valued 0 to 2.
 */
namespace DRARITEC.Unity.Platform
{
	public enum ScreenResolution
	{
		SD,
		HD,
		SHD
	}
}
