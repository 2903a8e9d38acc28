// Stand-in for the Unity engine: AnimationClip (a length and a wrap mode, no curves).
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    /// <summary>An animation clip reduced to its name, length in seconds and wrap mode.</summary>
    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;

        public WrapMode wrapMode { get; set; }

        /// <summary>
        /// Builds a clip from its placeholder resource: JSON {"length": seconds, "wrapMode": "Loop"}
        /// (both optional: 1 second, Default); the name is the file's.
        /// </summary>
        internal static Object FromPlaceholder(string path, string fileText)
        {
            var clip = new AnimationClip();
            JObject data = string.IsNullOrWhiteSpace(fileText) ? new JObject() : JObject.Parse(fileText);
            clip.length = (float?)data["length"] ?? 1f;
            if (data["wrapMode"] != null)
            {
                clip.wrapMode = data["wrapMode"].ToObject<WrapMode>();
            }
            clip.name = System.IO.Path.GetFileName(path);
            return clip;
        }
    }
}
