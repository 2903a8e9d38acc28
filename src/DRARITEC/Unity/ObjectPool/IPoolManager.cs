using System.Collections.Generic;
using System.Collections;

using FluffyUnderware.DevTools;

using UnityEngine;

namespace DRARITEC.Unity.ObjectPool
{
	/// <summary>
	/// Pop takes an object from the pool kept for a prefab, and Push returns it. Push with a
	/// GameObject is allowed only before Init.
	/// </summary>
	public interface IPoolManager
	{
		/// <summary>
		/// Popups object from the pool by prefab.
		/// </summary>
		/// <param name="original">Prefab.</param>
		/// <param name="localPosition">Position.</param>
		/// <param name="parent">Parent.</param>
		/// <param name="activate"></param>
		PoolObject Pop(GameObject original, Vector3 localPosition, Transform parent = null, bool activate = true);

		/// <summary>
		/// Popups with Id object from the pool by prefab.
		/// </summary>
		/// <param name="original">Prefab.</param>
		PoolObject Pop(GameObject original);

		/// <summary>
		/// Popups with Id object from the pool by prefab.
		/// </summary>
		/// <param name="original">Prefab.</param>
		/// <param name="activate"></param>
		PoolObject Pop(GameObject original, bool activate);

		/// <summary>
		/// Pushs the gameObject with specific Id in parameter.
		/// For creation gameObject used base prefab + Id in parameter.
		/// Use it only before Init();
		/// </summary>
		void Push(GameObject gameObject, bool moveToHeap = true, bool moveToScrapyardLocation = false);

		/// <summary>
		/// Pushs the gameObject.
		/// </summary>
		/// <param name="poolObject">Pool object.</param>
		void Push(PoolObject poolObject, bool moveToHeap = true, bool moveToScrapyardLocation = false);

		/// <summary>
		/// Clear this instance.
		/// </summary>
		void Clear(bool destroyObjectsInHeap = false);

		/// <summary>
		/// Tells whether a pool already exists for this prefab.
		/// </summary>
		bool IsObjectRegistered(GameObject original);

		/// <summary>
		/// The synchronous and async preloads take the same options; addDontDestroyOnLoad keeps
		/// objects alive across scene loads.
		/// </summary>
		void PreloadStacks(IEnumerable<PoolPreloadData> preloadData, bool moveToHeap = true,
			bool addDontDestroyOnLoad = false, bool moveToScrapyardLocation = false);

		IEnumerator PreloadStacksAsync(IEnumerable<PoolPreloadData> preloadData, bool moveToHeap = true,
			bool addDontDestroyOnLoad = false, bool moveToScrapyardLocation = false);
	}
}
