/*
 * Single callback raised when an object is eaten.
 */
namespace DRARITEC.Manipulation.Interfaces
{
	public interface IEatable
	{
		void OnEat();
	}
}
