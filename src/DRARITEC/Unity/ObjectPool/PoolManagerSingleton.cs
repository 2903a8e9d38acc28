using System.Collections.Generic;
using UnityEngine;

namespace DRARITEC.Unity.ObjectPool
{
	/// <summary>
	/// The one pool of the game: Pop hands out an unused instance of a prefab, making one when
	/// none is left, and Push takes it back. Instances destroyed meanwhile (for example with the
	/// scene) are dropped from the pool.
	/// </summary>
	public static class PoolManagerSingleton
	{
		private static readonly Dictionary<GameObject, Stack<PoolObject>> _stacks = new Dictionary<GameObject, Stack<PoolObject>>();
		private static Transform _heap;

		public static PoolObject Pop(GameObject original, Vector3 localPosition, Transform parent = null, bool activate = true)
		{
			PoolObject poolObject = null;
			Stack<PoolObject> stack;
			if (_stacks.TryGetValue(original, out stack))
			{
				while (stack.Count > 0 && poolObject == null)
				{
					poolObject = stack.Pop();
					if (poolObject.Instance == null)
					{
						poolObject = null;
					}
				}
			}

			if (poolObject == null)
			{
				poolObject = new PoolObject(original, Object.Instantiate(original));
			}

			var instance = poolObject.Instance;
			instance.transform.SetParent(parent, false);
			instance.transform.localPosition = localPosition;
			instance.SetActive(activate);
			return poolObject;
		}

		/// <summary>
		/// The instance is switched off; moveToHeap also takes it out of where it was, under a
		/// holder object of the pool.
		/// </summary>
		public static void Push(PoolObject poolObject, bool moveToHeap = true)
		{
			if (poolObject.Instance == null)
			{
				return;
			}

			poolObject.Instance.SetActive(false);
			if (moveToHeap)
			{
				if (_heap == null)
				{
					_heap = new GameObject("PoolHeap").transform;
				}
				poolObject.Instance.transform.SetParent(_heap, false);
			}

			Stack<PoolObject> stack;
			if (!_stacks.TryGetValue(poolObject.Original, out stack))
			{
				stack = new Stack<PoolObject>();
				_stacks.Add(poolObject.Original, stack);
			}
			stack.Push(poolObject);
		}
	}
}
