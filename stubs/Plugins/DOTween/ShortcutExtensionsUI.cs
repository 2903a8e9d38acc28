// Stand-in for DOTween (DG.Tweening): the UI shortcuts (CanvasGroup, Image, RectTransform).
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Tweens started straight from UI objects.
    /// </summary>
    public static class ShortcutExtensionsUI
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return new TweenerCore<float>(target, duration, () => target.alpha, a => target.alpha = a,
                endValue, Interpolate.Lerp);
        }

        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            return new TweenerCore<Color>(target, duration, () => target.color, c => target.color = c,
                endValue, Interpolate.Lerp);
        }

        /// <summary>
        /// Tweens the alpha of the image's colour only.
        /// </summary>
        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return new TweenerCore<float>(target, duration, () => target.color.a, a =>
            {
                var c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, Interpolate.Lerp);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return new TweenerCore<Vector2>(target, duration, () => target.anchoredPosition, v => target.anchoredPosition = v,
                endValue, snapping ? (Func<Vector2, Vector2, float, Vector2>)Interpolate.Snapped : Interpolate.Lerp);
        }

        /// <summary>
        /// Tweens the anchored x only; y stays as it is.
        /// </summary>
        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return new TweenerCore<float>(target, duration, () => target.anchoredPosition.x, x =>
            {
                var p = target.anchoredPosition;
                p.x = x;
                target.anchoredPosition = p;
            }, endValue, ShortcutExtensions.FloatInterpolation(snapping));
        }
    }
}
