/*
 * Mixes two colours. When either colour has equal r, g and b, its channels are averaged in RGB.
 * Otherwise both go through RYB, are blended there and come back to RGB.
 */
using UnityEngine;

namespace DRARITEC.Bears3.Location.Painter.ColorBlender {
    /// <summary>
    /// Смешивание цветов
    /// </summary>
    public class ColorBlender {
        public static Color Blend(Color color1, Color color2) {
            // White is grey under this test, so mixing with white gives a plain RGB average.
            if (IsGrayScale(color1) || IsGrayScale(color2)) {
                return BlendRGB(color1, color2);
            }
            else {
                return BlenderRYb.Ryb2Rgb(
                    BlenderRYb.RybBlendColor(
                        BlenderRYb.RgbToRyb(color1), BlenderRYb.RgbToRyb(color2)));
            }
        }

        private static Color BlendRGB(Color color1, Color color2) {
            float r = (color1.r + color2.r) / 2f;
            float g = (color1.g + color2.g) / 2f;
            float b = (color1.b + color2.b) / 2f;

            return new Color(r, g, b);
        }

        /// <summary>
        /// Uses exact float equality, so near-grey colours take the RYB path.
        /// </summary>
        private static bool IsGrayScale(Color color) {
            return color.r == color.g && color.r == color.b;
        }
    }
}
