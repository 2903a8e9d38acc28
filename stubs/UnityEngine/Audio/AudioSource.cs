// Stand-in for the Unity engine: AudioSource (plays for the clip's length; no sound is made).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Plays an AudioClip: isPlaying stays true for the clip's length at its pitch (for ever when
    /// looping). EngineLoop.AudioStep advances the playing sources.
    /// </summary>
    public class AudioSource : Behaviour
    {
        private static readonly HashSet<AudioSource> _playingSources = new HashSet<AudioSource>();

        [SerializeField] private AudioClip _clip;
        [SerializeField] private float _volume = 1f;
        [SerializeField] private float _pitch = 1f;
        [SerializeField] private bool _loop;
        [SerializeField] private bool _playOnAwake = true;

        private bool _playing;
        private float _time;

        public AudioClip clip
        {
            get { return _clip; }
            set { _clip = value; }
        }

        public float volume
        {
            get { return _volume; }
            set { _volume = Mathf.Clamp01(value); }
        }

        public bool playOnAwake
        {
            get { return _playOnAwake; }
            set { _playOnAwake = value; }
        }

        /// <summary>True while the clip plays.</summary>
        public bool isPlaying
        {
            get { return _playing; }
        }

        /// <summary>Plays the clip from the start.</summary>
        public void Play()
        {
            if (_clip == null || !isActiveAndEnabled)
            {
                return;
            }
            _playing = true;
            _time = 0f;
            _playingSources.Add(this);
        }

        public void Stop()
        {
            _playing = false;
            _time = 0f;
            _playingSources.Remove(this);
        }

        private void OnEnable()
        {
            if (_playOnAwake && _clip != null)
            {
                Play();
            }
        }

        private void OnDisable()
        {
            Stop();
        }

        /// <summary>Moves playback on by the frame's real time; a clip that does not loop ends at its length.</summary>
        internal void Advance(float deltaTime)
        {
            if (_playing)
            {
                _time += deltaTime * Mathf.Abs(_pitch);
                float length = _clip != null ? _clip.length : 0f;
                if (_time >= length)
                {
                    if (_loop && length > 0f)
                    {
                        _time %= length;
                    }
                    else
                    {
                        _playing = false;
                        _time = 0f;
                    }
                }
            }
        }

        /// <summary>Advances every playing source; those destroyed or switched off stop.</summary>
        internal static void StepAll(float deltaTime)
        {
            foreach (AudioSource source in new List<AudioSource>(_playingSources))
            {
                if (source == null || !source.isActiveAndEnabled)
                {
                    source.Stop();
                    continue;
                }
                source.Advance(deltaTime);
                if (!source._playing)
                {
                    _playingSources.Remove(source);
                }
            }
        }

        internal static void ResetAll()
        {
            _playingSources.Clear();
        }
    }
}
