using UnityEngine;

namespace UnityDI.Finders
{
	/// <summary>
	/// Finds an active GameObject of the loaded scenes by name or path.
	/// </summary>
	internal class GameObjectFinder : IGameObjectFinder
	{
		public GameObject Find(string path)
		{
			return GameObject.Find(path);
		}
	}
}
