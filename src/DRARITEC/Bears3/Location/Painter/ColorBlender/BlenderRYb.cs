/*
 * Converts colours between RGB and RYB and blends two RYB colours. RgbToRyb removes the white part
 * and turns the red-green overlap into yellow. It then splits any leftover green between yellow
 * and blue, rescales, and adds the white back. Ryb2Rgb maps back by smoothstep interpolation
 * across a table of eight RGB triples. RybBlendColor averages two RYB colours and normalises the
 * result so its largest channel is 1.
 */
using UnityEngine;

namespace DRARITEC.Bears3.Location.Painter.ColorBlender {
    /// <summary>
    /// Вспомогательный класс для обработки цветов
    /// перевод из RGB цветовой модели в RYB и обратно
    /// </summary>
    class BlenderRYb {
        /// <summary>
        /// Example: (1,0,0) and (0,0,1) average to (0.5,0,0.5), and dividing by the max 0.5 gives
        /// (1,0,1).
        /// </summary>
        public static RYB RybBlendColor(RYB color1, RYB color2) {
            float factor = 0.5f;

            RYB ryb = new RYB() {
                R = (color1.R + color2.R) * factor,
                Y = (color1.Y + color2.Y) * factor,
                B = (color1.B + color2.B) * factor,
            };

            float max = Mathf.Max(ryb.R, ryb.Y, ryb.B);
            ryb.R /= max;
            ryb.Y /= max;
            ryb.B /= max;

            return ryb;
        }

        /// <summary>
        /// Example: RGB (1,1,0) has white 0 and yellow 1, so it becomes RYB (0,1,0). RGB (0,1,1)
        /// halves green and blue to 0.5 each, then yellow 0.5 and blue 1 give (0,0.5,1).
        /// </summary>
        public static RYB RgbToRyb(Color color) {
            float iR = color.r;
            float iG = color.g;
            float iB = color.b;

            // The smallest channel is the white part. It is removed here and added back to all
            // three channels at the end.
            float iWhite = Mathf.Min(iR, iG, iB);
            iR -= iWhite;
            iG -= iWhite;
            iB -= iWhite;

            // Holds the largest channel once white is removed; the rescale below restores this
            // brightness.
            float iMaxGreen = Mathf.Max(iR, iG, iB);
            // The red and green overlap becomes the second RYB channel, Y.
            float iYellow = Mathf.Min(iR, iG);
            iR -= iYellow;
            iG -= iYellow;

            // When both blue and green remain, green is split: half goes to yellow and half stays
            // on blue.
            if (iB > 0f && iG > 0f) {
                iB /= 2f;
                iG /= 2f;
            }
            iYellow += iG;
            iB += iG;

            float iMaxYellow = Mathf.Max(iR, iYellow, iB);
            // Scales so the largest RYB channel equals the largest white-free RGB channel. It is
            // skipped for grey input, where every channel is now 0.
            if (iMaxYellow > 0f) {
                float iN = iMaxGreen / iMaxYellow;
                iR *= iN;
                iYellow *= iN;
                iB *= iN;
            }

            iR += iWhite;
            iYellow += iWhite;
            iB += iWhite;

            return new RYB(iR, iYellow, iB);
        }

        public static Color Ryb2Rgb(RYB color) {
            // Row index is 4·B + 2·R + Y for channel values 0 or 1. Columns are the output r, g,
            // b.
            float[,] iMagic = new float[,] { { 1f, 1f, 1f }, { 1f, 1f, 0 }, { 1f, 0, 0 }, { 1f, 0.5f, 0 },
            { 0.163f, 0.373f, 0.6f }, { 0, 0.66f, 0.2f }, { 0.5f, 0, 0.5f }, { 0.2f, 0.094f, 0f } };

            float iR = GetR(color.R, color.Y, color.B, iMagic);
            float iG = GetG(color.R, color.Y, color.B, iMagic);
            float iB = GetB(color.R, color.Y, color.B, iMagic);

            return new Color(iR, iG, iB);
        }

        /// <summary>
        /// Smoothstep weight 3t² − 2t³. For example, t=0 gives A, t=1 gives B and t=0.5 gives the
        /// midpoint.
        /// </summary>
        private static float CubicInt(float t, float A, float B) {
            float iWeight = t * t * (3 - 2 * t);
            return A + iWeight * (B - A);
        }

        /// <summary>
        /// Interpolates along B, then Y, then R, over column 0 of the table. GetG and GetB repeat
        /// this for columns 1 and 2.
        /// </summary>
        private static float GetR(float iR, float iY, float iB, float[,] magic) {
            float iR0 = CubicInt(iB, magic[0, 0], magic[4, 0]);
            float iR1 = CubicInt(iB, magic[1, 0], magic[5, 0]);
            float iR2 = CubicInt(iB, magic[2, 0], magic[6, 0]);
            float iR3 = CubicInt(iB, magic[3, 0], magic[7, 0]);

            float iY0 = CubicInt(iY, iR0, iR1);
            float iY1 = CubicInt(iY, iR2, iR3);

            return CubicInt(iR, iY0, iY1);
        }

        private static float GetG(float iR, float iY, float iB, float[,] magic) {
            float iR0 = CubicInt(iB, magic[0, 1], magic[4, 1]);
            float iR1 = CubicInt(iB, magic[1, 1], magic[5, 1]);
            float iR2 = CubicInt(iB, magic[2, 1], magic[6, 1]);
            float iR3 = CubicInt(iB, magic[3, 1], magic[7, 1]);

            float iY0 = CubicInt(iY, iR0, iR1);
            float iY1 = CubicInt(iY, iR2, iR3);

            return CubicInt(iR, iY0, iY1);
        }

        private static float GetB(float iR, float iY, float iB, float[,] magic) {
            float iR0 = CubicInt(iB, magic[0, 2], magic[4, 2]);
            float iR1 = CubicInt(iB, magic[1, 2], magic[5, 2]);
            float iR2 = CubicInt(iB, magic[2, 2], magic[6, 2]);
            float iR3 = CubicInt(iB, magic[3, 2], magic[7, 2]);

            float iY0 = CubicInt(iY, iR0, iR1);
            float iY1 = CubicInt(iY, iR2, iR3);

            return CubicInt(iR, iY0, iY1);
        }
    }
}
