// Stand-in for the Unity engine: AudioClip (a named sound of a given length, no samples).
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    /// <summary>A sound reduced to its name and length in seconds.</summary>
    public class AudioClip : Object
    {
        private float _length;

        /// <summary>Length in seconds.</summary>
        public float length
        {
            get { return _length; }
        }

        /// <summary>
        /// Builds a clip from its placeholder resource: JSON {"length": seconds}; the name is the file's.
        /// </summary>
        internal static Object FromPlaceholder(string path, string fileText)
        {
            JObject data = string.IsNullOrWhiteSpace(fileText) ? new JObject() : JObject.Parse(fileText);
            var clip = new AudioClip();
            clip._length = (float?)data["length"] ?? 0f;
            clip.name = System.IO.Path.GetFileName(path);
            return clip;
        }
    }
}
