/*
 * Read-only flag telling whether an object is cooked.
 */
namespace DRARITEC.Manipulation.Interfaces
{
	public interface ICooked
	{
		bool IsCooked { get; }
	}
}
