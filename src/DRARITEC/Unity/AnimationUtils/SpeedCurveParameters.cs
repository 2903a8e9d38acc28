/*
 * A serializable pair of state name and speed curve. AnimatorStateHandler stores it under
 * Animator.StringToHash(AnimationName) and matches that against fullPathHash, so the name must be
 * the state's full path.
 */
using System;
using UnityEngine;

namespace DRARITEC.Unity.AnimationUtils
{
    [Serializable]
    public class SpeedCurveParameters
    {
        public SpeedCurveParameters()
        {
        }

        public SpeedCurveParameters(string animationName, AnimationCurve curve)
        {
            AnimationName = animationName;
            Curve = curve;
        }

        [SerializeField]
        // ReSharper disable once InconsistentNaming
        public string AnimationName;

        [SerializeField]
        // ReSharper disable once InconsistentNaming
        public AnimationCurve Curve;
    }
}
