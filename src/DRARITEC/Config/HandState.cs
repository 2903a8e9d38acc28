/*
 * Which hand is meant: 0 for either hand, 1 left, 2 right.
 */
namespace DRARITEC.Config
{
	public enum HandState
	{
		AnyHand = 0,
		LeftHand = 1,
		RightHand = 2,
	}
}
