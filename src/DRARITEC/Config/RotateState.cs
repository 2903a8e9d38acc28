/*
 * Rotation side: 0 for none, 1 for left, 2 for right.
 */
namespace DRARITEC.Config
{
	public enum RotateState
	{
		None = 0,
		OnLeft = 1,
		OnRight = 2,
	}
}
