// Stand-in for the Unity engine: ParticleSystem (plays for its duration; no particles are simulated).
namespace UnityEngine
{
    /// <summary>
    /// A particle effect reduced to its timing: it plays for its duration (for ever when looping)
    /// and starts by itself when first active if playOnAwake is set.
    /// </summary>
    public class ParticleSystem : Component
    {
        [SerializeField] private float _duration = 5f;
        [SerializeField] private bool _looping = true;
        [SerializeField] private bool _playOnAwake = true;
        [SerializeField] private float _startSize = 1f;
        [SerializeField] private bool _enableEmission = true;

        private bool _playing;
        private float _time;

        public bool isPlaying
        {
            get { return _playing; }
        }

        /// <summary>Length of one cycle in seconds.</summary>
        public float duration
        {
            get { return _duration; }
        }

        public bool enableEmission
        {
            get { return _enableEmission; }
            set { _enableEmission = value; }
        }

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                if (!system._playing)
                {
                    system._playing = true;
                    system._time = 0f;
                }
            }
        }

        public void Stop(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system._playing = false;
            }
        }

        /// <summary>Removes the particles alive; there are none to remove here.</summary>
        public void Clear(bool withChildren = true)
        {
        }

        private ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }

        private void Awake()
        {
            if (_playOnAwake)
            {
                Play(false);
            }
        }

        internal void Step(float deltaTime)
        {
            if (!_playing)
            {
                return;
            }
            _time += deltaTime;
            if (_time >= _duration)
            {
                if (_looping)
                {
                    _time = _duration > 0f ? _time % _duration : 0f;
                }
                else
                {
                    _playing = false;
                }
            }
        }

        /// <summary>The main settings of a particle system; changes go straight to the system.</summary>
        public struct MainModule
        {
            private readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system)
            {
                _system = system;
            }

            public MinMaxCurve startSize
            {
                get { return new MinMaxCurve(_system._startSize); }
                set { _system._startSize = value.constant; }
            }
        }

        /// <summary>A value that may vary over a particle's life; only the constant form is kept.</summary>
        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }

            public float constant { get; set; }
        }
    }
}
