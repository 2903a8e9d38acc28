// Stand-in for DOTween (DG.Tweening): a tween of one value of its target.
using System;

namespace DG.Tweening
{
    /// <summary>
    /// A tween that moves one value of its target from where it is when the tween starts to the
    /// end value.
    /// </summary>
    public abstract class Tweener : Tween
    {
        internal Tweener(object target, float duration) : base(target, duration)
        {
        }
    }

    /// <summary>
    /// The tweener of a value of type T, read and written through a getter and setter.
    /// </summary>
    internal sealed class TweenerCore<T> : Tweener
    {
        private readonly Func<T> _getter;
        private readonly Action<T> _setter;
        private readonly T _endValue;
        private readonly Func<T, T, float, T> _interpolate;
        private T _startValue;

        internal TweenerCore(object target, float duration, Func<T> getter, Action<T> setter, T endValue, Func<T, T, float, T> interpolate)
            : base(target, duration)
        {
            _getter = getter;
            _setter = setter;
            _endValue = endValue;
            _interpolate = interpolate;
        }

        protected override void Startup()
        {
            _startValue = _getter();
        }

        protected override void ApplyPosition(float position, int loop)
        {
            _setter(_interpolate(_startValue, _endValue, EasedValue(position)));
        }
    }
}
