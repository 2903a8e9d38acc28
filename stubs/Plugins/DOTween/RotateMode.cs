// Stand-in for DOTween (DG.Tweening): how a rotation tween reads its end value.
namespace DG.Tweening
{
    /// <summary>
    /// Fast: rotate to the given euler angles by the shortest way. LocalAxisAdd: add the given
    /// euler angles to the rotation the tween starts from, about its local axes.
    /// </summary>
    public enum RotateMode
    {
        Fast,
        LocalAxisAdd
    }
}
