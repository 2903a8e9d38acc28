using UnityEngine;

namespace DRARITEC.Unity.Extensions
{
	public static class GameObjectExtensions
	{
		/// <summary>
		/// The child of that name (or path) directly under the object, or null.
		/// </summary>
		public static GameObject FindChild(this GameObject gameObject, string name)
		{
			var child = gameObject.transform.Find(name);
			return child != null ? child.gameObject : null;
		}

		/// <summary>
		/// The first object of that name anywhere below, or null.
		/// </summary>
		public static GameObject FindChildRecoursively(this GameObject gameObject, string name)
		{
			var child = gameObject.transform.FindChildByName(name);
			return child != null ? child.gameObject : null;
		}

		public static bool HasComponent<T>(this GameObject gameObject) where T : Component
		{
			return gameObject.GetComponent<T>() != null;
		}

		/// <summary>
		/// Puts the object and everything below it on the layer.
		/// </summary>
		public static void SetLayerRecursively(this GameObject gameObject, int layer)
		{
			gameObject.layer = layer;
			foreach (Transform child in gameObject.transform)
			{
				child.gameObject.SetLayerRecursively(layer);
			}
		}
	}
}
