// Stand-in for DOTween (DG.Tweening): a sequence of intervals and callbacks.
using System.Collections.Generic;

namespace DG.Tweening
{
    /// <summary>
    /// A timeline built by appending intervals and callbacks; each callback is called when the
    /// sequence's time reaches the place it was appended at.
    /// </summary>
    public sealed class Sequence : Tween
    {
        private readonly List<KeyValuePair<float, TweenCallback>> _callbacks = new List<KeyValuePair<float, TweenCallback>>();
        private int _nextCallback;
        private int _loop;

        internal Sequence() : base(null, 0f)
        {
        }

        internal void AddInterval(float interval)
        {
            Duration += interval;
        }

        internal void AddCallback(TweenCallback callback)
        {
            _callbacks.Add(new KeyValuePair<float, TweenCallback>(Duration, callback));
        }

        protected override void Startup()
        {
        }

        protected override void ApplyPosition(float position, int loop)
        {
            if (loop != _loop)
            {
                CallUpTo(Duration);
                _loop = loop;
                _nextCallback = 0;
            }
            CallUpTo(position);
        }

        private void CallUpTo(float position)
        {
            while (_nextCallback < _callbacks.Count && _callbacks[_nextCallback].Key <= position)
            {
                var callback = _callbacks[_nextCallback].Value;
                _nextCallback++;
                if (callback != null)
                {
                    callback();
                }
            }
        }
    }
}
