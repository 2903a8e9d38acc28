/*
 * An object carrying a settable UniqueId and ObjectState for saving.
 */
namespace DRARITEC.State
{
	public interface IStateSerializable
	{
		UniqueId UniqueId { get; set; }
		ObjectState State { get; set; }
	}
}
