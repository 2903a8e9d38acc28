/*
 * Describes how a drag ended: the drop type and the surface info, which may be null. ToString
 * prints both and writes "null" for a missing surface.
 */
using DRARITEC.Manipulation.Surface;

namespace DRARITEC.Manipulation
{
    public struct DropInfo
    {
        public DropType Type;
        public SurfaceInfo SurfaceInfo;

        public override string ToString()
        {
            return "{DropType = " + Type + ", " + (nameof(SurfaceInfo)) + " = " + (SurfaceInfo == null ? "null" : SurfaceInfo.ToString()) + "}";
        }
    }
}
