// Stand-in for the Unity engine: Mask.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Clips its children to its rect: a raycast outside the rect misses them.
    /// </summary>
    public class Mask : UIBehaviour
    {
        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }
}
