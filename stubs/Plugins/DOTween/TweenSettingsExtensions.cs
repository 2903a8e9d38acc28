// Stand-in for DOTween (DG.Tweening): the chained settings of tweens and sequences.
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Settings chained on a new tween, each returning the tween itself.
    /// </summary>
    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// Called once when the tween completes (never for a tween that loops forever or is
        /// killed).
        /// </summary>
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.OnCompleteCallback = action;
            return t;
        }

        /// <summary>
        /// Seconds to wait before the tween starts (its start value is read then).
        /// </summary>
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.Delay = delay;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.EaseType = ease == Ease.Unset ? Ease.OutQuad : ease;
            t.EaseCurve = null;
            return t;
        }

        /// <summary>
        /// Eases by a curve: the curve is evaluated over its own length (up to its last key's time)
        /// as the tween runs.
        /// </summary>
        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            t.EaseCurve = animCurve;
            return t;
        }

        /// <summary>
        /// Number of loops (restarting from the start value); -1 loops forever.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.Loops = loops;
            return t;
        }

        /// <summary>
        /// Adds an interval at the end of the sequence.
        /// </summary>
        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.AddInterval(interval);
            return s;
        }

        /// <summary>
        /// Adds a callback at the end of the sequence.
        /// </summary>
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.AddCallback(callback);
            return s;
        }
    }
}
