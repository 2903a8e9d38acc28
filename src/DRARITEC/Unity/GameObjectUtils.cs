using UnityEngine;

namespace DRARITEC.Unity
{
	/// <summary>
	/// Instantiation of prefabs.
	/// </summary>
	public static class GameObjectUtils
	{
		/// <summary>
		/// Makes a copy of the prefab, under parent at the prefab's local pose when a parent is
		/// given, and names it as the prefab (without the engine's "(Clone)").
		/// </summary>
		public static T InstantiatePrefab<T>(this T prefab, Transform parent = null) where T : Object
		{
			var instance = parent != null ? Object.Instantiate(prefab, parent) : Object.Instantiate(prefab);
			instance.name = prefab.name;
			return instance;
		}
	}
}
