/*
 * Enabling or disabling this interactive object switches its whole GameObject active or inactive.
 */
using QuabeVia.Manipulation;

namespace DRARITEC.Manipulation.Drag
{
    public class MovableObjectDragDetector : InteractiveObject
    {
        public override void SetEnabled(bool enabled)
        {
            gameObject.SetActive(enabled);
        }
    }
}
