// Stand-in for DOTween (DG.Tweening): the tween engine and its runner object.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Keeps the live tweens. They are advanced by the runner "[DOTween]", an object kept across
    /// scene loads that is made with the first tween; each frame its Update moves every live tween
    /// on by Time.deltaTime.
    /// </summary>
    public static class DOTween
    {
        private static readonly List<Tween> _tweens = new List<Tween>();
        private static DOTweenComponent _component;

        /// <summary>
        /// A new empty sequence, played from the next update.
        /// </summary>
        public static Sequence Sequence()
        {
            return new Sequence();
        }

        internal static void Add(Tween tween)
        {
            if (_component == null)
            {
                _tweens.Clear();
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                _component = go.AddComponent<DOTweenComponent>();
            }
            _tweens.Add(tween);
        }

        /// <summary>
        /// Kills (or first completes) the live tweens of a target; returns how many.
        /// </summary>
        internal static int Kill(object target, bool complete)
        {
            int count = 0;
            foreach (var tween in _tweens.FindAll(t => t.Active && ReferenceEquals(t.Target, target)))
            {
                if (complete)
                {
                    tween.Complete();
                }
                tween.Kill();
                count++;
            }
            return count;
        }

        /// <summary>
        /// Completes the live tweens of a target; returns how many.
        /// </summary>
        internal static int Complete(object target)
        {
            int count = 0;
            foreach (var tween in _tweens.FindAll(t => t.Active && !t.IsInfinite && ReferenceEquals(t.Target, target)))
            {
                tween.Complete();
                count++;
            }
            return count;
        }

        internal static void Update(float deltaTime)
        {
            foreach (var tween in _tweens.ToArray())
            {
                try
                {
                    tween.Update(deltaTime);
                }
                catch (Exception e)
                {
                    tween.Kill();
                    Debug.LogWarning("DOTween: a tween was killed after an error in it or its callback: " + e);
                }
            }
            _tweens.RemoveAll(t => !t.Active);
        }

        internal static void RunnerDestroyed(DOTweenComponent component)
        {
            if (_component == component)
            {
                _component = null;
                foreach (var tween in _tweens)
                {
                    tween.Kill();
                }
                _tweens.Clear();
            }
        }
    }

    /// <summary>
    /// The runner behaviour on "[DOTween]".
    /// </summary>
    internal sealed class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Update(Time.deltaTime);
        }

        private void OnDestroy()
        {
            DOTween.RunnerDestroyed(this);
        }
    }
}
