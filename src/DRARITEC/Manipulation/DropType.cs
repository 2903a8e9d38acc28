/*
 * Where a drop ends up, with NotFound as the default value 0.
 */
namespace DRARITEC.Manipulation
{
	public enum DropType
	{
		NotFound,
		Panel,
		Drop,
		Surface,
		DontDrop,
		DestroyAfterTouchFinished
	}
}
