// Stand-in for the Unity engine: Sprite.
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    /// <summary>A rectangle of a texture, drawn by the UI; nothing is drawn here, so it keeps only its name.</summary>
    public class Sprite : Object
    {
        private Sprite()
        {
        }

        /// <summary>Makes a sprite of a texture's rect; pivot is given relative to the rect (0..1).</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite();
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
