/*
 * Says whether the object is destroyed or kept after a state change.
 */
namespace DRARITEC.Config
{
	public enum StateChangeKeepStatus
	{
		DestroyObject,
		KeepObject,
	}
}
