/*
 * Physics on spawn: enabled, disabled, or disabled once finished.
 */
namespace DRARITEC.Spawn
{
	public enum PhysicsSpawnState
	{
		Enabled,
		Disabled,
		DisableOnFinish
	}
}
