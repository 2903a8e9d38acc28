/*
 * Plays the effect through an animator trigger, one run at a time. Switch only queues a request.
 * Update fires the ShowEffect trigger when the queue is non-empty and no run is active. The
 * animation's own events then play the delayed sounds and particles and clear the lock. Open,
 * Close and their fast forms do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using DRARITEC.Generic.Monads;
using UnityEngine;

namespace DRARITEC.Manipulation.Switch
{
    /// <summary>
    /// И для платья, и для шляпки
    /// Отвечает за анимацию при примерке
    /// </summary>
    class AnimationEffectMachine : AnimationOpenCloseSwitch
    {
        [SerializeField] private float _firstFireTime = 0.5f;
        [SerializeField] private float _secondFireTime = 0.7f;

        [SerializeField] private ParticleSystem[] _particleSystems;

        [SerializeField] private AudioSource[] _firstAudioEffects;
        [SerializeField] private AudioSource[] _secondAudioEffects;

        private readonly List<bool> _queve = new List<bool>();
        private bool isLock;

        public override void Switch()
        {
            // Calls made during a run are kept, so three quick calls give three runs in a row.
            _queve.Add(true);
        }
        public override void Close()
        {
        }

        public override void Open()
        {
        }

        public override void FastOpen()
        {
        }

        public override void FastClose()
        {
        }

        // Вызов в анимации вкл
        private void OnAnimationEvent()
        {
            // Both groups are timed from this event: with the defaults, the first sounds start 0.5
            // s later and the second 0.7 s later.
            StartCoroutine(PlayTwoSound(_firstFireTime, _firstAudioEffects));
            StartCoroutine(PlayTwoSound(_secondFireTime, _secondAudioEffects));

            _particleSystems.ForEach(particle => particle.gameObject.SetActive(true));
            _particleSystems.ForEach(particle => particle.Play());
        }

        private IEnumerator PlayTwoSound(float time, AudioSource[] audioEffects)
        {
            yield return new WaitForSeconds(time);
            audioEffects.ForEach(sourse => sourse.Play());
        }
        

        // Вызов в анимации выкл
        private void OnAnimationEnd()
        {
            _particleSystems.ForEach(particle => particle.gameObject.SetActive(false));
            // Unlocking here lets the next queued request start on the following Update.
            isLock = false;

        }

        private void Update()
        {
            if (_queve.Count > 0 && !isLock)
            {
                _queve.RemoveAt(0);
                _animator.SetTrigger("ShowEffect");
                isLock = true;
            }
        }
    }
}
