using System.Collections.Generic;
using UnityEngine;

namespace DRARITEC.Audio
{
    /// <summary>
    /// Plays the game's sounds by their id. Each play gets its own object named after the sound, with
    /// an AudioSource; the object sits under the transform it was played at (so it follows that object
    /// and goes with it) and is destroyed when the clip ends. The clips are loaded from Resources
    /// "Audio/Sounds/&lt;sound&gt;".
    /// </summary>
    public static class SoundExtensions
    {
        private const string SoundsPath = "Audio/Sounds/";

        private static readonly AudioSettings _settings = new AudioSettings();

        private static readonly List<AudioSource> _sources = new List<AudioSource>();

        /// <summary>
        /// Plays the sound once, under parent when one is given. Nothing plays for Sound.None or while
        /// the sound setting is off.
        /// </summary>
        public static void Play(this Sound sound, Transform parent = null)
        {
            if (sound == Sound.None || !_settings.IsSoundOn())
            {
                return;
            }

            var clip = Resources.Load<AudioClip>(SoundsPath + sound);
            if (clip == null)
            {
                Debug.LogWarning("No clip for sound " + sound);
                return;
            }

            var soundObject = new GameObject(sound.ToString());
            if (parent != null)
            {
                soundObject.transform.SetParent(parent, false);
            }

            var source = soundObject.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = VolumeController.LevelOf(sound.ToString());
            source.Play();
            _sources.Add(source);
            Object.Destroy(soundObject, clip.length);
        }

        /// <summary>
        /// Stops the sound where it was played under parent (the plays without a parent when parent is
        /// null).
        /// </summary>
        public static void Stop(this Sound sound, Transform parent)
        {
            foreach (var source in Sources(sound.ToString()))
            {
                if (source.transform.parent == parent)
                {
                    source.Stop();
                    _sources.Remove(source);
                    Object.Destroy(source.gameObject);
                }
            }
        }

        /// <summary>
        /// True while the sound plays anywhere.
        /// </summary>
        public static bool IsPlaying(this Sound sound)
        {
            return IsPlaying(sound.ToString());
        }

        internal static bool IsPlaying(string soundName)
        {
            foreach (var source in Sources(soundName))
            {
                if (source.isPlaying)
                {
                    return true;
                }
            }
            return false;
        }

        internal static void SetVolume(string soundName, float volume)
        {
            foreach (var source in Sources(soundName))
            {
                source.volume = volume;
            }
        }

        /// <summary>
        /// The live sources of the named sound; those destroyed with their parent are dropped.
        /// </summary>
        private static List<AudioSource> Sources(string soundName)
        {
            _sources.RemoveAll(source => source == null);
            return _sources.FindAll(source => source.name == soundName);
        }
    }
}
