using UnityEngine;

namespace DRARITEC.Manipulation
{
	/// <summary>
	/// Holds two objects of which one is shown when the container is active and the other when
	/// it is not.
	/// </summary>
	public interface ITwoStateObjectContainer
	{
		GameObject ActiveObject { get; }
		GameObject InavtiveObject { get; }
		bool IsActive();
		void Activate(bool active);
	}
}
