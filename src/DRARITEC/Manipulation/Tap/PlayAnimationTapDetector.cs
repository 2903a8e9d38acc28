/*
 * Click handler that plays a named Animator state and a sound, and optionally spawns a particle
 * prefab at a pivot.
 */
using DRARITEC.Audio;
using DRARITEC.Manipulation.Controllers;
using UnityEngine;
using UnityEngine.EventSystems;

namespace DRARITEC.Manipulation.Tap {
    class PlayAnimationTapDetector : StaticObject {
        [SerializeField] private Animator _animator = null;
        [SerializeField] private GameObject _particlesPrefab = null;
        [SerializeField] private Transform _particlesPivot = null;
        [SerializeField] private string _animationName = "Play";
        [SerializeField] private Sound _sound = Sound.None;

        public override void OnPointerClick(PointerEventData eventData) {
            // Clicks while layer 0 is already in that state are ignored, base handling included,
            // so the animation is not restarted.
            if (_animator.GetCurrentAnimatorStateInfo(0).IsName(_animationName)) {
                return;
            }

            base.OnPointerClick(eventData);
            _sound.Play();

            _animator.Play(_animationName);
            if (_particlesPrefab == null) {
                return;
            }
            // The copy keeps the prefab's rotation and is moved to the pivot's position.
            var obj = Instantiate(_particlesPrefab);
            obj.transform.position = _particlesPivot.transform.position;
        }
    }
}
