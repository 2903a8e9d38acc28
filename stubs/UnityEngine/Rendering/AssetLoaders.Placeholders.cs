// Stand-in for the Unity engine: building assets from their placeholder files for Resources.Load.
using System;
using System.IO;

namespace UnityEngine
{
    internal static partial class AssetLoaders
    {
        /// <summary>
        /// Placeholder files (JSON text) by the end of their name: .png.json or .jpg.json a picture
        /// (Texture2D, or Sprite when one is asked for), .wav.json, .mp3.json or .ogg.json a sound
        /// (AudioClip), .controller.json a RuntimeAnimatorController, .anim.json an AnimationClip,
        /// .mat.json a Material, .shader.json a Shader.
        /// </summary>
        static partial void LoadPlaceholderAsset(string path, string[] files, Type type, ref Object asset)
        {
            foreach (string file in files)
            {
                string lower = file.ToLowerInvariant();
                Func<string, string, Object> factory = null;
                if (lower.EndsWith(".png.json") || lower.EndsWith(".jpg.json"))
                {
                    if (type == typeof(Sprite))
                    {
                        factory = Sprite.FromPlaceholder;
                    }
                    else if (type.IsAssignableFrom(typeof(Texture2D)))
                    {
                        factory = Texture2D.FromPlaceholder;
                    }
                }
                else if (lower.EndsWith(".wav.json") || lower.EndsWith(".mp3.json") || lower.EndsWith(".ogg.json"))
                {
                    factory = type.IsAssignableFrom(typeof(AudioClip)) ? AudioClip.FromPlaceholder : null;
                }
                else if (lower.EndsWith(".controller.json"))
                {
                    factory = type.IsAssignableFrom(typeof(RuntimeAnimatorController)) ? RuntimeAnimatorController.FromPlaceholder : null;
                }
                else if (lower.EndsWith(".anim.json"))
                {
                    factory = type.IsAssignableFrom(typeof(AnimationClip)) ? AnimationClip.FromPlaceholder : null;
                }
                else if (lower.EndsWith(".mat.json"))
                {
                    factory = type.IsAssignableFrom(typeof(Material)) ? Material.FromPlaceholder : null;
                }
                else if (lower.EndsWith(".shader.json"))
                {
                    factory = type.IsAssignableFrom(typeof(Shader)) ? Shader.FromPlaceholder : null;
                }
                if (factory != null)
                {
                    asset = factory(path, File.ReadAllText(file));
                    return;
                }
            }
        }
    }
}
