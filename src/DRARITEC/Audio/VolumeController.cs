using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DRARITEC.Audio
{
    /// <summary>
    /// Fades the volume of a sound by its name. It lives on its own object, made at the first use and
    /// kept across scenes.
    /// </summary>
    public class VolumeController : MonoBehaviour
    {
        private static VolumeController _instance;

        /// <summary>
        /// The volume of each sound that is fading now; a sound not listed plays at full volume.
        /// </summary>
        private readonly Dictionary<string, float> _levels = new Dictionary<string, float>();

        public static VolumeController Instance
        {
            get
            {
                if (_instance == null)
                {
                    var controllerObject = new GameObject("VolumeController");
                    DontDestroyOnLoad(controllerObject);
                    _instance = controllerObject.AddComponent<VolumeController>();
                }
                return _instance;
            }
        }

        /// <summary>
        /// A sound that is not playing is about to start, so it fades in from silence; a playing sound
        /// fades out to silence. onComplete runs when the fade ends.
        /// </summary>
        public void ChangeSoundVolume(string soundName, float duration, Action onComplete)
        {
            var fadeIn = !SoundExtensions.IsPlaying(soundName);
            StartCoroutine(Fade(soundName, fadeIn ? 0f : 1f, fadeIn ? 1f : 0f, duration, onComplete));
        }

        internal static float LevelOf(string soundName)
        {
            float level;
            if (_instance != null && _instance._levels.TryGetValue(soundName, out level))
            {
                return level;
            }
            return 1f;
        }

        private IEnumerator Fade(string soundName, float from, float to, float duration, Action onComplete)
        {
            for (var time = 0f; time < duration; time += Time.deltaTime)
            {
                _levels[soundName] = Mathf.Lerp(from, to, time / duration);
                SoundExtensions.SetVolume(soundName, _levels[soundName]);
                yield return null;
            }

            _levels.Remove(soundName);
            SoundExtensions.SetVolume(soundName, to);
            if (onComplete != null)
            {
                onComplete();
            }
        }
    }
}
