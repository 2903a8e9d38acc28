/*
 * Counts colliders staying in its trigger. OnTriggerStay increments a running count, and each
 * FixedUpdate publishes that count as Count and resets it. Count is therefore the tally from the
 * previous physics step, not a live value.
 */
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Manipulation.FreeSpace
{
    public class SpaceCounter : SceneObject
    {
        private int _lastCount;
        private int _count;

        public int Count => _lastCount;

        public override void Awake()
        {
            base.Awake();
        }

        public void OnTriggerStay(Collider col)
        {
            _count++;
        }

        public void FixedUpdate()
        {
            _lastCount = _count;
            _count = 0;
        }
    }
}
