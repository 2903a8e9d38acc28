/*
 * Callbacks for an object's heat going up and going down.
 */
namespace DRARITEC.Manipulation.Interfaces
{
	public interface IHeatable
	{
		void OnHeatUp();
		void OnHeatDown();
	}
}
