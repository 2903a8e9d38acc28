/*
 * Marks whether a drag start event comes at its start or its finish.
 */
namespace DRARITEC.Manipulation.Generators
{
	public enum DragStartType
	{
		Start,
		Finished
	}
}
