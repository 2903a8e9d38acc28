using System.Linq;
using DRARITEC.Unity.ObjectPool;
using UnityEngine;

namespace DRARITEC.Unity
{
	/// <summary>
	/// An effect prefab: plays and stops the particle systems under it.
	/// </summary>
	public class PrefabFX : MonoBehaviour, IControlableFX
	{
		public bool IsPlaying
		{
			get { return GetComponentsInChildren<ParticleSystem>().Any(particles => particles.isPlaying); }
		}

		public void Play()
		{
			foreach (var particles in GetComponentsInChildren<ParticleSystem>())
			{
				particles.Play();
			}
		}

		/// <summary>
		/// pool is the pool the effect came from; the effects are given back by whoever took them
		/// (see PlayingFX), so the effect itself only plays.
		/// </summary>
		public void Play(IPoolManager pool)
		{
			Play();
		}

		public void Stop(bool clear = false)
		{
			foreach (var particles in GetComponentsInChildren<ParticleSystem>())
			{
				particles.Stop();
				if (clear)
				{
					particles.Clear();
				}
			}
		}
	}
}
