using UnityEngine;

namespace DRARITEC.Unity.ObjectPool
{
	/// <summary>
	/// An instance taken from the pool, with the prefab it was made from.
	/// </summary>
	public class PoolObject
	{
		public PoolObject(GameObject original, GameObject instance)
		{
			Original = original;
			Instance = instance;
		}

		public GameObject Original { get; private set; }

		/// <summary>
		/// Null once the instance has been destroyed.
		/// </summary>
		public GameObject Instance { get; private set; }
	}
}
