/*
 * Bobs its transform up and down in an endless loop while it is enabled, using the spawner's float
 * curve. As a drop detector it refuses every drop.
 */
using DG.Tweening;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Drop;
using DRARITEC.Spawn;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Manipulation
{
    public class FloatingSlotAnimator : SceneObject, IDropDetector
    {
        [Dependency]
        public MovableObjectSpawner Spawner { protected get; set; }

        private Vector3 _localPos;

        private void OnEnable()
        {
            // The resting position is recorded before the tween starts so OnDisable can restore
            // it.
            _localPos = transform.localPosition;
            AnimationCurve floatCurve = Spawner.FloatAnimation;
            // The tween moves to local y 1 (an absolute target, not an offset) over the time of
            // the curve's last key, eased by the curve. SetLoops(-1) repeats it forever; for
            // example, if the last key is at time 2, each pass takes 2 seconds.
            transform.DOLocalMoveY(1f, floatCurve[floatCurve.length - 1].time, false)
                .SetEase(floatCurve)
                .SetLoops(-1);
        }

        private void OnDisable()
        {
            // The loop stops and the resting position is restored on disable, so re-enabling
            // starts one new loop from the original spot.
            transform.DOKill();
            transform.localPosition = _localPos;
        }

        public void Reject() { }

        public SlotAcceptResult Accept(MovableObject otherObject, out Vector3 result, AcceptInfo info)
        {
            // Always refuses and reports a zero position.
            result = Vector3.zero;
            return SlotAcceptResult.DontAccept;
        }
    }
}
