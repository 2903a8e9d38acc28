/*
 * Names the game's scenes; member order gives each an integer value from 0.
 */
namespace DRARITEC.Bears3
{
	public enum Scenes
	{
		_start,
		LOC_Spaceship,
		LOC_Pirates,
		LOC_Track,
		LOC_AR17,
		LOC_ARKIT,
		UnityARKitRemote,
		Main
	}
}
