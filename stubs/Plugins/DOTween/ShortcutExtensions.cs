// Stand-in for DOTween (DG.Tweening): the shortcuts on engine objects (Transform, Material, Component).
using System;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Tweens started straight from their target, with the target set for DOKill/DOComplete.
    /// </summary>
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return new TweenerCore<Vector3>(target, duration, () => target.position, v => target.position = v,
                endValue, Vector3Interpolation(snapping));
        }

        /// <summary>
        /// Moves the world x only; y and z stay as they are.
        /// </summary>
        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new TweenerCore<float>(target, duration, () => target.position.x, x =>
            {
                var p = target.position;
                p.x = x;
                target.position = p;
            }, endValue, FloatInterpolation(snapping));
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new TweenerCore<float>(target, duration, () => target.localPosition.x, x =>
            {
                var p = target.localPosition;
                p.x = x;
                target.localPosition = p;
            }, endValue, FloatInterpolation(snapping));
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new TweenerCore<float>(target, duration, () => target.localPosition.y, y =>
            {
                var p = target.localPosition;
                p.y = y;
                target.localPosition = p;
            }, endValue, FloatInterpolation(snapping));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new TweenerCore<Vector3>(target, duration, () => target.localScale, v => target.localScale = v,
                endValue, Interpolate.Lerp);
        }

        /// <summary>
        /// Scales uniformly to the given value on every axis.
        /// </summary>
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>
        /// Fast: turns the local rotation to the given euler angles. LocalAxisAdd: turns it further
        /// by the given euler angles about its local axes.
        /// </summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Func<Quaternion, Quaternion, float, Quaternion> interpolate;
            if (mode == RotateMode.LocalAxisAdd)
            {
                interpolate = (start, end, t) => start * Quaternion.Euler(endValue * t);
            }
            else
            {
                interpolate = Quaternion.SlerpUnclamped;
            }
            return new TweenerCore<Quaternion>(target, duration, () => target.localRotation, q => target.localRotation = q,
                Quaternion.Euler(endValue), interpolate);
        }

        /// <summary>
        /// Tweens a colour property of the material.
        /// </summary>
        public static Tweener DOColor(this Material target, Color endValue, string property, float duration)
        {
            return new TweenerCore<Color>(target, duration, () => target.GetColor(property), c => target.SetColor(property, c),
                endValue, Interpolate.Lerp);
        }

        /// <summary>
        /// Kills the live tweens of this target, completing them first if asked; returns how many.
        /// </summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        /// <summary>
        /// Sends the live tweens of this target to their end and completes them; returns how many.
        /// </summary>
        public static int DOComplete(this Component target, bool withCallbacks = false)
        {
            return DOTween.Complete(target);
        }

        internal static Func<float, float, float, float> FloatInterpolation(bool snapping)
        {
            return snapping ? (Func<float, float, float, float>)Interpolate.Snapped : Interpolate.Lerp;
        }

        internal static Func<Vector3, Vector3, float, Vector3> Vector3Interpolation(bool snapping)
        {
            return snapping ? (Func<Vector3, Vector3, float, Vector3>)Interpolate.Snapped : Interpolate.Lerp;
        }
    }
}
