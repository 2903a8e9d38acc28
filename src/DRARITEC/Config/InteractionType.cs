/*
 * Kinds of interaction, explicitly backed by int, with None as value 0.
 */
namespace DRARITEC.Config
{
	public enum InteractionType : int
	{
		None,
		MovableObject,
		ChangeState
	}
}
