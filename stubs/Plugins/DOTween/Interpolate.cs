// Stand-in for DOTween (DG.Tweening): interpolation of the tweened value types.
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Unclamped interpolation (eases may overshoot), optionally snapping to whole numbers.
    /// </summary>
    internal static class Interpolate
    {
        internal static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        internal static float Snapped(float a, float b, float t)
        {
            return Mathf.Round(Lerp(a, b, t));
        }

        internal static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            return new Vector2(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t));
        }

        internal static Vector2 Snapped(Vector2 a, Vector2 b, float t)
        {
            return new Vector2(Snapped(a.x, b.x, t), Snapped(a.y, b.y, t));
        }

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t), Lerp(a.z, b.z, t));
        }

        internal static Vector3 Snapped(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(Snapped(a.x, b.x, t), Snapped(a.y, b.y, t), Snapped(a.z, b.z, t));
        }

        internal static Color Lerp(Color a, Color b, float t)
        {
            return new Color(Lerp(a.r, b.r, t), Lerp(a.g, b.g, t), Lerp(a.b, b.b, t), Lerp(a.a, b.a, t));
        }
    }
}
