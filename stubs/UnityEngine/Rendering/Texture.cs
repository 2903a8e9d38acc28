// Stand-in for the Unity engine: Texture, Texture2D, RenderTexture and TextureFormat (pixels kept in memory).
using System;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    /// <summary>Pixel formats a texture is made with.</summary>
    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    /// <summary>Base of textures: a size.</summary>
    public class Texture : Object
    {
        public virtual int width { get; set; }

        public virtual int height { get; set; }
    }

    /// <summary>A picture whose pixels are kept in memory, bottom row first; new pixels are blank (clear).</summary>
    public class Texture2D : Texture
    {
        private int _width;
        private int _height;
        private Color32[] _pixels;
        private TextureFormat _format;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            _format = textureFormat;
            Reinitialize(width, height);
        }

        public override int width
        {
            get { return _width; }
            set { throw new InvalidOperationException("Texture2D.width can not be set."); }
        }

        public override int height
        {
            get { return _height; }
            set { throw new InvalidOperationException("Texture2D.height can not be set."); }
        }

        public TextureFormat format
        {
            get { return _format; }
        }

        public Color32[] GetPixels32()
        {
            return (Color32[])_pixels.Clone();
        }

        public void SetPixels32(Color32[] colors)
        {
            if (colors == null || colors.Length != _pixels.Length)
            {
                throw new ArgumentException("Array size must be at least width*height");
            }
            Array.Copy(colors, _pixels, _pixels.Length);
        }

        /// <summary>Would upload the pixels to the graphics card; there is none.</summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
        {
        }

        /// <summary>
        /// Copies a block of the active render texture or the screen into the texture at (destX, destY);
        /// nothing is rendered here, so the block is opaque black.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            int blockWidth = (int)source.width;
            int blockHeight = (int)source.height;
            for (int y = destY; y < destY + blockHeight && y < _height; y++)
            {
                for (int x = destX; x < destX + blockWidth && x < _width; x++)
                {
                    if (x >= 0 && y >= 0)
                    {
                        _pixels[y * _width + x] = new Color32(0, 0, 0, 255);
                    }
                }
            }
        }

        /// <summary>Gives the texture a new size with blank pixels.</summary>
        internal void Reinitialize(int width, int height)
        {
            _width = width;
            _height = height;
            _pixels = new Color32[width * height];
        }

        /// <summary>
        /// Builds a blank texture from its placeholder resource: JSON {"width": 64, "height": 64}
        /// (64 each when left out); the name is the file's.
        /// </summary>
        internal static Object FromPlaceholder(string path, string fileText)
        {
            JObject data = string.IsNullOrWhiteSpace(fileText) ? new JObject() : JObject.Parse(fileText);
            var texture = new Texture2D((int?)data["width"] ?? 64, (int?)data["height"] ?? 64);
            texture.name = System.IO.Path.GetFileName(path);
            return texture;
        }
    }

    /// <summary>A texture cameras can render into; nothing is rendered here, so it holds no pixels.</summary>
    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }

        public int depth { get; set; }

        /// <summary>The render texture ReadPixels reads from; null for the screen.</summary>
        public static RenderTexture active { get; set; }
    }
}
