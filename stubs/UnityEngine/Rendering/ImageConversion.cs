// Stand-in for the Unity engine: ImageConversion (PNG writing and reading of Texture2D pixels, by
// the StbImageWriteSharp and StbImageSharp packages).
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    /// <summary>
    /// Encodes a texture as PNG (8-bit RGBA) and decodes what StbImageSharp reads (PNG among
    /// others) into a texture. Images keep their top row first, textures their bottom row.
    /// </summary>
    public static class ImageConversion
    {
        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            Color32[] pixels = tex.GetPixels32();
            var rgba = new byte[pixels.Length * 4];
            for (int i = 0; i < pixels.Length; i++)
            {
                Color32 c = pixels[Flipped(i, tex.width, tex.height)];
                rgba[i * 4] = c.r;
                rgba[i * 4 + 1] = c.g;
                rgba[i * 4 + 2] = c.b;
                rgba[i * 4 + 3] = c.a;
            }
            var png = new MemoryStream();
            new ImageWriter().WritePng(rgba, tex.width, tex.height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, png);
            return png.ToArray();
        }

        /// <summary>Replaces the texture's size and pixels with the image's; false if it can not be read.</summary>
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            ImageResult image;
            try
            {
                image = ImageResult.FromMemory(data ?? new byte[0], StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            }
            catch (InvalidOperationException)
            {
                return false;
            }
            var pixels = new Color32[image.Width * image.Height];
            for (int i = 0; i < pixels.Length; i++)
            {
                int offset = Flipped(i, image.Width, image.Height) * 4;
                byte[] rgba = image.Data;
                pixels[i] = tex.format == TextureFormat.Alpha8
                    ? new Color32(255, 255, 255, rgba[offset + 3] == 255 ? rgba[offset] : rgba[offset + 3])
                    : new Color32(rgba[offset], rgba[offset + 1], rgba[offset + 2], rgba[offset + 3]);
            }
            tex.Reinitialize(image.Width, image.Height);
            tex.SetPixels32(pixels);
            return true;
        }

        /// <summary>The index of pixel i counted with the rows in the other order.</summary>
        private static int Flipped(int i, int width, int height)
        {
            return (height - 1 - i / width) * width + i % width;
        }
    }
}
