// Stand-in for DOTween (DG.Tweening): the ease types the game names, with their functions.
using System;

namespace DG.Tweening
{
    /// <summary>
    /// The shape of a tween's progress. Unset means the default ease (OutQuad).
    /// </summary>
    public enum Ease
    {
        Unset,
        InOutSine,
        OutQuad,
        OutQuint,
        InOutElastic,
        OutBack
    }

    /// <summary>
    /// The ease functions: each maps the elapsed fraction 0..1 to the eased fraction, 0 at the
    /// start and 1 at the end (Back and Elastic overshoot in between).
    /// </summary>
    internal static class EaseFunctions
    {
        private const float BackOvershoot = 1.70158f;
        private const float ElasticPeriod = 0.45f;

        internal static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f)
            {
                return 0f;
            }
            if (t >= 1f)
            {
                return 1f;
            }
            switch (ease)
            {
                case Ease.InOutSine:
                    return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
                case Ease.OutQuint:
                    return 1f - Pow(1f - t, 5);
                case Ease.OutBack:
                    t -= 1f;
                    return t * t * ((BackOvershoot + 1f) * t + BackOvershoot) + 1f;
                case Ease.InOutElastic:
                    return InOutElastic(t);
                default:
                    return t * (2f - t);
            }
        }

        private static float InOutElastic(float t)
        {
            const float s = ElasticPeriod / 4f;
            t = t * 2f - 1f;
            float wave = (float)Math.Sin((t - s) * 2f * Math.PI / ElasticPeriod);
            if (t < 0f)
            {
                return -0.5f * (float)Math.Pow(2, 10f * t) * wave;
            }
            return 0.5f * (float)Math.Pow(2, -10f * t) * wave + 1f;
        }

        private static float Pow(float value, int power)
        {
            float result = 1f;
            for (int i = 0; i < power; i++)
            {
                result *= value;
            }
            return result;
        }
    }
}
