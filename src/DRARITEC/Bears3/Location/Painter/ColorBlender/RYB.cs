/*
 * A mutable value type with three float channels. Empty is the default value, and ToString prints
 * the three channels.
 */
namespace DRARITEC.Bears3.Location.Painter.ColorBlender {
    /// <summary>
    /// RYB цветовая модель
    /// </summary>
    public struct RYB {
        public float R;
        public float Y;
        public float B;

        public RYB(float r, float y, float b) {
            R = r;
            Y = y;
            B = b;
        }

        public static readonly RYB Empty = new RYB();

        public override string ToString() {
            return "RYB(r: " + R + ", y:" + Y + ", b:" + B + ")";
        }
    }
}
