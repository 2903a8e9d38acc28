using UnityEngine;

namespace DRARITEC.Manipulation.Controllers
{
	/// <summary>
	/// Интерфейс, необходимый для того, чтобы контроллер мог "выбросить" объект.
	/// </summary>
	public interface IReleasableMO
	{
		/// <summary>
		/// The controller checks CanBeReleased before calling Release.
		/// </summary>
		bool CanBeReleased();
		void Release();
	}
}
