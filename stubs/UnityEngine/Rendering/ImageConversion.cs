// Stand-in for the Unity engine: ImageConversion (PNG writing and reading of Texture2D pixels).
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Encodes a texture as PNG (8-bit RGBA) and decodes 8-bit, non-interlaced PNG
    /// (grey, grey+alpha, RGB, RGBA), which covers what EncodeToPNG writes.
    /// </summary>
    public static class ImageConversion
    {
        private static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            return EncodePng(tex.width, tex.height, tex.GetPixels32());
        }

        /// <summary>Replaces the texture's size and pixels with the PNG's; false if it can not be read.</summary>
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            return LoadImage(tex, data, false);
        }

        public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable)
        {
            if (!TryDecodePng(data, out int width, out int height, out Color32[] pixels))
            {
                return false;
            }
            if (tex.format == TextureFormat.Alpha8)
            {
                for (int i = 0; i < pixels.Length; i++)
                {
                    byte alpha = pixels[i].a == 255 ? pixels[i].r : pixels[i].a;
                    pixels[i] = new Color32(255, 255, 255, alpha);
                }
            }
            tex.Reinitialize(width, height);
            tex.SetPixels32(pixels);
            return true;
        }

        /// <summary>PNG of pixels given bottom row first (as textures keep them).</summary>
        internal static byte[] EncodePng(int width, int height, Color32[] pixels)
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[y * width + x];
                    raw.WriteByte(c.r);
                    raw.WriteByte(c.g);
                    raw.WriteByte(c.b);
                    raw.WriteByte(c.a);
                }
            }
            var compressed = new MemoryStream();
            using (var zlib = new ZLibStream(compressed, CompressionLevel.Optimal, true))
            {
                raw.Position = 0;
                raw.CopyTo(zlib);
            }

            var png = new MemoryStream();
            png.Write(Signature, 0, Signature.Length);
            var header = new byte[13];
            WriteBigEndian(header, 0, (uint)width);
            WriteBigEndian(header, 4, (uint)height);
            header[8] = 8;
            header[9] = 6;
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static bool TryDecodePng(byte[] data, out int width, out int height, out Color32[] pixels)
        {
            width = 0;
            height = 0;
            pixels = null;
            if (data == null || data.Length < Signature.Length)
            {
                return false;
            }
            for (int i = 0; i < Signature.Length; i++)
            {
                if (data[i] != Signature[i])
                {
                    return false;
                }
            }
            int colorType = -1;
            var idat = new MemoryStream();
            int position = Signature.Length;
            while (position + 8 <= data.Length)
            {
                int length = (int)ReadBigEndian(data, position);
                string type = Encoding.ASCII.GetString(data, position + 4, 4);
                int start = position + 8;
                if (length < 0 || start + length > data.Length)
                {
                    return false;
                }
                if (type == "IHDR")
                {
                    width = (int)ReadBigEndian(data, start);
                    height = (int)ReadBigEndian(data, start + 4);
                    int bitDepth = data[start + 8];
                    colorType = data[start + 9];
                    int interlace = data[start + 12];
                    if (bitDepth != 8 || interlace != 0 || (colorType != 0 && colorType != 2 && colorType != 4 && colorType != 6))
                    {
                        return false;
                    }
                }
                else if (type == "IDAT")
                {
                    idat.Write(data, start, length);
                }
                else if (type == "IEND")
                {
                    break;
                }
                position = start + length + 4;
            }
            if (colorType < 0 || width <= 0 || height <= 0)
            {
                return false;
            }

            int channels = colorType == 0 ? 1 : colorType == 2 ? 3 : colorType == 4 ? 2 : 4;
            int stride = width * channels;
            var raw = new byte[(stride + 1) * height];
            idat.Position = 0;
            using (var zlib = new ZLibStream(idat, CompressionMode.Decompress))
            {
                int read = 0;
                int n;
                while (read < raw.Length && (n = zlib.Read(raw, read, raw.Length - read)) > 0)
                {
                    read += n;
                }
                if (read < raw.Length)
                {
                    return false;
                }
            }

            var previous = new byte[stride];
            var line = new byte[stride];
            pixels = new Color32[width * height];
            for (int row = 0; row < height; row++)
            {
                int filter = raw[row * (stride + 1)];
                Array.Copy(raw, row * (stride + 1) + 1, line, 0, stride);
                for (int i = 0; i < stride; i++)
                {
                    int left = i >= channels ? line[i - channels] : 0;
                    int up = previous[i];
                    int upLeft = i >= channels ? previous[i - channels] : 0;
                    int predictor;
                    switch (filter)
                    {
                        case 0: predictor = 0; break;
                        case 1: predictor = left; break;
                        case 2: predictor = up; break;
                        case 3: predictor = (left + up) / 2; break;
                        case 4: predictor = Paeth(left, up, upLeft); break;
                        default: return false;
                    }
                    line[i] = (byte)(line[i] + predictor);
                }
                int y = height - 1 - row;
                for (int x = 0; x < width; x++)
                {
                    int o = x * channels;
                    Color32 c;
                    switch (channels)
                    {
                        case 1: c = new Color32(line[o], line[o], line[o], 255); break;
                        case 2: c = new Color32(line[o], line[o], line[o], line[o + 1]); break;
                        case 3: c = new Color32(line[o], line[o + 1], line[o + 2], 255); break;
                        default: c = new Color32(line[o], line[o + 1], line[o + 2], line[o + 3]); break;
                    }
                    pixels[y * width + x] = c;
                }
                byte[] swap = previous;
                previous = line;
                line = swap;
            }
            return true;
        }

        private static int Paeth(int a, int b, int c)
        {
            int p = a + b - c;
            int pa = Math.Abs(p - a);
            int pb = Math.Abs(p - b);
            int pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }

        private static void WriteChunk(Stream png, string type, byte[] payload)
        {
            var lengthBytes = new byte[4];
            WriteBigEndian(lengthBytes, 0, (uint)payload.Length);
            png.Write(lengthBytes, 0, 4);
            byte[] typeBytes = Encoding.ASCII.GetBytes(type);
            png.Write(typeBytes, 0, 4);
            png.Write(payload, 0, payload.Length);
            uint crc = Crc(Crc(0xFFFFFFFFu, typeBytes), payload) ^ 0xFFFFFFFFu;
            var crcBytes = new byte[4];
            WriteBigEndian(crcBytes, 0, crc);
            png.Write(crcBytes, 0, 4);
        }

        private static uint Crc(uint crc, byte[] bytes)
        {
            foreach (byte b in bytes)
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
                }
            }
            return crc;
        }

        private static void WriteBigEndian(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        private static uint ReadBigEndian(byte[] buffer, int offset)
        {
            return (uint)(buffer[offset] << 24 | buffer[offset + 1] << 16 | buffer[offset + 2] << 8 | buffer[offset + 3]);
        }
    }
}
