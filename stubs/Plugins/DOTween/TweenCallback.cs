// Stand-in for DOTween (DG.Tweening): the callback type of a tween.
namespace DG.Tweening
{
    /// <summary>
    /// A callback called by a tween (on completion, or at its place in a sequence).
    /// </summary>
    public delegate void TweenCallback();
}
