// Stand-in for the Unity engine: MaskableGraphic.
namespace UnityEngine.UI
{
    /// <summary>
    /// A graphic that a parent Mask clips (for raycasts: outside the mask's rect it is not hit).
    /// </summary>
    public abstract class MaskableGraphic : Graphic
    {
    }
}
