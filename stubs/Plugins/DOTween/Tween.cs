// Stand-in for DOTween (DG.Tweening): the base of tweens and sequences.
using System;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// A tween or sequence run by DOTween's runner over the engine's frames: it waits its delay,
    /// plays its loops (Restart) with its ease, then completes, calls OnComplete once and is
    /// killed. A tween whose target was destroyed stops without callbacks.
    /// </summary>
    public abstract class Tween
    {
        internal readonly object Target;
        internal float Duration;
        internal float Delay;
        internal int Loops = 1;
        internal Ease EaseType = Ease.OutQuad;
        internal AnimationCurve EaseCurve;
        internal TweenCallback OnCompleteCallback;

        private bool _started;
        private float _delayElapsed;
        private float _elapsed;

        internal bool Active { get; private set; } = true;
        internal bool Completed { get; private set; }
        internal bool Playing { get { return Active; } }

        internal Tween(object target, float duration)
        {
            Target = target;
            Duration = duration;
            DOTween.Add(this);
        }

        /// <summary>
        /// Reads the start value, when the tween starts after its delay.
        /// </summary>
        protected abstract void Startup();

        /// <summary>
        /// Applies the tween at a position 0..Duration inside the given loop.
        /// </summary>
        protected abstract void ApplyPosition(float position, int loop);

        internal bool IsInfinite { get { return Loops < 0; } }

        /// <summary>
        /// The eased fraction at a position 0..Duration: the ease curve evaluated over its own
        /// length, or the ease function.
        /// </summary>
        protected float EasedValue(float position)
        {
            float t = Duration > 0f ? position / Duration : 1f;
            if (EaseCurve != null && EaseCurve.length > 0)
            {
                return EaseCurve.Evaluate(t * EaseCurve[EaseCurve.length - 1].time);
            }
            return EaseFunctions.Evaluate(EaseType, t);
        }

        internal void Update(float deltaTime)
        {
            if (!Active)
            {
                return;
            }
            if (IsTargetDestroyed())
            {
                Kill();
                return;
            }
            if (_delayElapsed < Delay)
            {
                _delayElapsed += deltaTime;
                if (_delayElapsed < Delay)
                {
                    return;
                }
                deltaTime = _delayElapsed - Delay;
            }
            if (!_started)
            {
                _started = true;
                Startup();
            }
            _elapsed += deltaTime;
            if (Duration <= 0f || (!IsInfinite && _elapsed >= Duration * Math.Max(Loops, 1)))
            {
                Finish();
                return;
            }
            int loop = (int)(_elapsed / Duration);
            ApplyPosition(_elapsed - loop * Duration, loop);
        }

        /// <summary>
        /// Jumps to the end and completes, unless the tween loops forever.
        /// </summary>
        internal void Complete()
        {
            if (!Active || IsInfinite)
            {
                return;
            }
            if (IsTargetDestroyed())
            {
                Kill();
                return;
            }
            if (!_started)
            {
                _started = true;
                Startup();
            }
            Finish();
        }

        internal void Kill()
        {
            Active = false;
        }

        private void Finish()
        {
            ApplyPosition(Duration, Math.Max(Loops, 1) - 1);
            Completed = true;
            Active = false;
            if (OnCompleteCallback != null)
            {
                OnCompleteCallback();
            }
        }

        private bool IsTargetDestroyed()
        {
            var unityObject = Target as UnityEngine.Object;
            return !ReferenceEquals(unityObject, null) && unityObject == null;
        }
    }
}
