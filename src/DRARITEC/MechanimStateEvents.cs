using System;
using UnityEngine;

namespace DRARITEC
{
    /// <summary>
    /// Sits on an animator state: raises StateEntered when the state is entered and FrameReached
    /// when its play reaches the set frame. AnimationName tells scripts which of an animator's
    /// behaviours to listen to (e.g. "Jump", "standUp").
    /// </summary>
    public class MechanimStateEvents : StateMachineBehaviour
    {
        public string AnimationName;

        /// <summary>
        /// The frame, as normalized time of the state (0 its start, 1 its end).
        /// </summary>
        [SerializeField]
        private float _frameTime;

        private int _reachedCount;

        public event Action StateEntered;
        public event Action FrameReached;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            _reachedCount = 0;

            if (StateEntered != null)
                StateEntered();
        }

        /// <summary>
        /// FrameReached is raised once per loop of a looping state, and once for a state that
        /// does not loop.
        /// </summary>
        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            float time = stateInfo.normalizedTime;
            int count = time < _frameTime ? 0 : (int)(time - _frameTime) + 1;
            if (!stateInfo.loop)
                count = Math.Min(count, 1);

            if (count <= _reachedCount)
                return;

            _reachedCount = count;
            if (FrameReached != null)
                FrameReached();
        }
    }
}
