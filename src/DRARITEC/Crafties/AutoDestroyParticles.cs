/*
 * Destroys its game object once the first particle system found on it or its children has run its
 * duration, plus an extra inspector delay.
 */
using UnityEngine;

namespace DRARITEC.Crafties
{
	public class AutoDestroyParticles : MonoBehaviour
	{
		[SerializeField]
		private float _additionalDelay;

		private void Start()
		{
			Destroy(gameObject, GetComponentInChildren<ParticleSystem>().duration + _additionalDelay);
		}
	}
}
