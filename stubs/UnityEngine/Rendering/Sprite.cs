// Stand-in for the Unity engine: Sprite.
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    /// <summary>A rectangle of a texture, drawn by the UI; here its texture, rect and pivot.</summary>
    public class Sprite : Object
    {
        private Texture2D _texture;
        private Rect _rect;
        private Vector2 _pivot;
        private float _pixelsPerUnit;

        private Sprite()
        {
        }

        public Texture2D texture
        {
            get { return _texture; }
        }

        public Rect rect
        {
            get { return _rect; }
        }

        /// <summary>Pivot in pixels from the rect's corner.</summary>
        public Vector2 pivot
        {
            get { return _pivot; }
        }

        public float pixelsPerUnit
        {
            get { return _pixelsPerUnit; }
        }

        /// <summary>Makes a sprite of a texture's rect; pivot is given relative to the rect (0..1).</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            var sprite = new Sprite();
            sprite._texture = texture;
            sprite._rect = rect;
            sprite._pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            sprite._pixelsPerUnit = pixelsPerUnit;
            return sprite;
        }

        /// <summary>
        /// Builds a sprite over a blank texture from its placeholder resource: JSON {"width": 64,
        /// "height": 64} (64 each when left out); the name is the file's.
        /// </summary>
        internal static Object FromPlaceholder(string path, string fileText)
        {
            var texture = (Texture2D)Texture2D.FromPlaceholder(path, fileText);
            Sprite sprite = Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            sprite.name = texture.name;
            return sprite;
        }
    }
}
