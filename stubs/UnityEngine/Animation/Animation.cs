// Stand-in for the Unity engine: the legacy Animation component and AnimationState.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Legacy animation player: plays its clips by name for their length (no curves); a clip that
    /// does not loop stops at its end.
    /// </summary>
    public class Animation : Behaviour
    {
        [SerializeField] private AnimationClip _clip;
        [SerializeField] private AnimationClip[] _animations = new AnimationClip[0];
        [SerializeField] private WrapMode _wrapMode;

        private readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();

        /// <summary>The state of the clip of that name, or null.</summary>
        public AnimationState this[string name]
        {
            get
            {
                States();
                _states.TryGetValue(name, out AnimationState state);
                return state;
            }
        }

        public bool Play()
        {
            return _clip != null && Play(_clip.name);
        }

        /// <summary>Plays the named clip from its start (unless it is playing) and stops the others.</summary>
        public bool Play(string animation)
        {
            AnimationState target = this[animation];
            if (target == null)
            {
                return false;
            }
            foreach (AnimationState state in States())
            {
                if (state != target)
                {
                    state.Halt();
                }
            }
            if (!target.enabled)
            {
                target.time = 0f;
                target.enabled = true;
            }
            return true;
        }

        public void Stop()
        {
            foreach (AnimationState state in States())
            {
                state.Halt();
            }
        }

        internal void Step(float deltaTime)
        {
            foreach (AnimationState state in States())
            {
                if (state.enabled)
                {
                    state.Advance(deltaTime, _wrapMode);
                }
            }
        }

        private IEnumerable<AnimationState> States()
        {
            AddState(_clip);
            foreach (AnimationClip animationClip in _animations)
            {
                AddState(animationClip);
            }
            return new List<AnimationState>(_states.Values);
        }

        private void AddState(AnimationClip animationClip)
        {
            if (animationClip != null && !_states.ContainsKey(animationClip.name))
            {
                _states[animationClip.name] = new AnimationState(animationClip);
            }
        }
    }

    /// <summary>Playback of one clip in an Animation: time, speed, whether it plays.</summary>
    public class AnimationState
    {
        private readonly AnimationClip _clip;

        internal AnimationState(AnimationClip clip)
        {
            _clip = clip;
        }

        public float length
        {
            get { return _clip.length; }
        }

        public float time { get; set; }

        public float speed { get; set; } = 1f;

        public bool enabled { get; set; }

        /// <summary>The wrap mode of this state; Default takes the Animation's, then the clip's.</summary>
        public WrapMode wrapMode { get; set; }

        internal void Halt()
        {
            enabled = false;
            time = 0f;
        }

        internal void Advance(float deltaTime, WrapMode animationWrapMode)
        {
            time += deltaTime * speed;
            WrapMode mode = wrapMode != WrapMode.Default ? wrapMode
                : animationWrapMode != WrapMode.Default ? animationWrapMode : _clip.wrapMode;
            bool endless = mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever;
            if (!endless && time >= length)
            {
                Halt();
            }
        }
    }
}
