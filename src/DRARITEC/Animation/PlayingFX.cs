/*
 * Wraps one pooled FX instance: Play starts the instance's PrefabFX, and Stop stops it,
 * deactivates the instance and pushes it back to the pool. If Play found no instance, Stop does
 * nothing.
 */
using DRARITEC.Unity;
using DRARITEC.Unity.ObjectPool;
using UnityEngine;

namespace DRARITEC.Animation
{
	internal class PlayingFX
	{
		private readonly PoolObject _poolObject;
		private PrefabFX _prefabFx;

		public PlayingFX(PoolObject poolObject)
		{
			_poolObject = poolObject;
		}

		public PlayingFX Play()
		{
			if (_poolObject.Instance != null)
			{
				_prefabFx =  _poolObject.Instance.GetComponent<PrefabFX>();
				_prefabFx.Play(null);
			}

			return this;
		}

		public void Stop()
		{
			if (_prefabFx != null)
			{
				_prefabFx.Stop(true);
				_poolObject.Instance.SetActive(false);
				PoolManagerSingleton.Push(_poolObject, true);
			}
		}
	}
}
