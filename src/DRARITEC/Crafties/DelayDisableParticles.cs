/*
 * Keeps a particle effect hidden until EnableParticles is called, then shows it for _delay
 * seconds, hides it again and invokes the optional Callback.
 */
using System;
using System.Collections;
using UnityEngine;

namespace DRARITEC.Crafties
{
    public class DelayDisableParticles : MonoBehaviour
    {
        [SerializeField]
        private float _delay;

        private ParticleSystem _fx;

        public Action Callback;

        public void Awake()
        {
            // Inactive objects are included, so the effect can be disabled in the prefab; with no
            // particle system the empty array makes the index throw.
            _fx = gameObject.GetComponentsInChildren<ParticleSystem>(true)[0];            
            _fx.gameObject.SetActive(false);
        }
        
        public float GetDelay()
        {
            return _delay;
        }
        
        public void EnableParticles()
        {
            _fx.gameObject.SetActive(true);
            // Each call starts its own wait, so overlapping calls each hide the effect and invoke
            // Callback after their own delay.
            StartCoroutine(Waiting());
        }

        private IEnumerator Waiting()
        {
            yield return new WaitForSeconds(_delay);
            _fx.gameObject.SetActive(false);
            Callback?.Invoke();
        }
    }
}
