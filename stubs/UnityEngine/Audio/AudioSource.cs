// Stand-in for the Unity engine: AudioSource (plays for the clip's length; no sound is made).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Plays an AudioClip: isPlaying stays true for the clip's length at its pitch (for ever when
    /// looping); one-shots play alongside. EngineLoop.AudioStep advances the playing sources.
    /// </summary>
    public class AudioSource : Behaviour
    {
        private static readonly HashSet<AudioSource> _playingSources = new HashSet<AudioSource>();

        [SerializeField] private AudioClip _clip;
        [SerializeField] private float _volume = 1f;
        [SerializeField] private float _pitch = 1f;
        [SerializeField] private bool _loop;
        [SerializeField] private bool _mute;
        [SerializeField] private bool _playOnAwake = true;
        [SerializeField] private float _spatialBlend;

        private bool _playing;
        private bool _paused;
        private float _time;
        private readonly List<float> _oneShotsLeft = new List<float>();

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

        public float pitch
        {
            get { return _pitch; }
            set { _pitch = value; }
        }

        public bool loop
        {
            get { return _loop; }
            set { _loop = value; }
        }

        public bool mute
        {
            get { return _mute; }
            set { _mute = value; }
        }

        public bool playOnAwake
        {
            get { return _playOnAwake; }
            set { _playOnAwake = value; }
        }

        public float spatialBlend
        {
            get { return _spatialBlend; }
            set { _spatialBlend = Mathf.Clamp01(value); }
        }

        /// <summary>Playback position in seconds in the clip.</summary>
        public float time
        {
            get { return _time; }
            set { _time = Mathf.Max(0f, value); }
        }

        /// <summary>True while the clip or a one-shot plays (not while paused).</summary>
        public bool isPlaying
        {
            get { return (_playing && !_paused) || _oneShotsLeft.Count > 0; }
        }

        /// <summary>Plays the clip from the start (a paused clip resumes only through UnPause).</summary>
        public void Play()
        {
            if (_clip == null || !isActiveAndEnabled)
            {
                return;
            }
            _playing = true;
            _paused = false;
            _time = 0f;
            _playingSources.Add(this);
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        /// <summary>Plays the clip once alongside whatever plays; Stop ends it too.</summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || !isActiveAndEnabled)
            {
                return;
            }
            _oneShotsLeft.Add(clip.length);
            _playingSources.Add(this);
        }

        public void Stop()
        {
            _playing = false;
            _paused = false;
            _time = 0f;
            _oneShotsLeft.Clear();
            _playingSources.Remove(this);
        }

        public void Pause()
        {
            if (_playing)
            {
                _paused = true;
            }
        }

        public void UnPause()
        {
            _paused = false;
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
            float step = deltaTime * Mathf.Abs(_pitch);
            for (int i = _oneShotsLeft.Count - 1; i >= 0; i--)
            {
                _oneShotsLeft[i] -= step;
                if (_oneShotsLeft[i] <= 0f)
                {
                    _oneShotsLeft.RemoveAt(i);
                }
            }
            if (_playing && !_paused)
            {
                _time += step;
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
                if (!source._playing && source._oneShotsLeft.Count == 0)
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
