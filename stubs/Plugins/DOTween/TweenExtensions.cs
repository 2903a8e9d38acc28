// Stand-in for DOTween (DG.Tweening): queries on a tween.
namespace DG.Tweening
{
    /// <summary>
    /// Queries on a tween.
    /// </summary>
    public static class TweenExtensions
    {
        /// <summary>
        /// True once the tween has completed.
        /// </summary>
        public static bool IsComplete(this Tween t)
        {
            return t.Completed;
        }

        /// <summary>
        /// True while the tween is alive and not yet complete (its delay included).
        /// </summary>
        public static bool IsPlaying(this Tween t)
        {
            return t.Playing;
        }
    }
}
