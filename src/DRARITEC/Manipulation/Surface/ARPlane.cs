using DRARITEC.Bears3.Location;

namespace DRARITEC.Manipulation.Surface {
    /// <summary>
    /// The surface found in the AR location: a zone that keeps the objects placed on it and reports
    /// each one placed and taken off.
    /// </summary>
    public class ARPlane : BoundParentCollider {
    }
}
