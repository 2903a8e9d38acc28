/*
 * Maps a Unity Animator's per-layer state changes onto AnimatorState callbacks. Each Update walks
 * every layer and takes the current state and, during a transition, the next state if it is
 * registered. It then runs leave handlers, tagged ones first, for states active last time but not
 * now, then enter handlers for newly active ones. It raises OnTransitionBegin if any state
 * entered, and finally updates each active state so its timed handlers fire. States live in one
 * dictionary keyed by full-path hash and are created when a handler is registered or an unknown
 * state becomes current.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRARITEC.Generic.Monads;
using UnityEngine;

namespace DRARITEC.Unity.AnimationUtils
{
    public class AnimatorStateHandler
    {
        private readonly Animator _animator;
        private readonly bool _updateSpeedFromCurves;

        private readonly Dictionary<int, AnimatorState> _states = new Dictionary<int, AnimatorState>();
        private readonly Dictionary<string, bool> _flags = new Dictionary<string, bool>();
        private readonly List<TaggedHandler> _taggedEnterHandlers = new List<TaggedHandler>();
        private readonly List<TaggedHandler> _taggedLeaveHandlers = new List<TaggedHandler>();
        /// <summary>
        /// Per layer index, these are the states that were active after the previous Update; they
        /// are compared with the new list to find leaves and enters.
        /// </summary>
        private Dictionary<int, List<AnimatorState>> _lastStates = new Dictionary<int, List<AnimatorState>>();

        /// <summary>
        /// Initializes a new instance of the <see cref="AnimatorStateHandler"/> class.
        /// </summary>
        /// <param name="animator">Animator. Ex.: <code>GetComponent&lt;Animator&gt;()</code></param>
        /// <param name="curves">Speed curve parameters list. Each element uses <seealso cref="AnimationCurve"/> that
        /// expects to have 1.0 range for X-axis, and any float range for Y-axis.
        /// Must be <see langword="null" /> if you want to disable curves and handle animation speed manually.</param>
        public AnimatorStateHandler(Animator animator, List<SpeedCurveParameters> curves = null)
        {
            _animator = animator;
            // Each named state is registered up front with its curve, and a repeated name makes
            // Dictionary.Add throw. Any non-null list, even an empty one, turns on speed control
            // for every state, including states without a curve.
            if (curves != null)
            {
                curves.ForEach(c =>
                {
                    _states.Add(Animator.StringToHash(c.AnimationName), new AnimatorState(c.AnimationName, c.Curve));
                });
                _updateSpeedFromCurves = true;
            }
        }

        public Animator Animator
        {
            get { return _animator; }
        }

        public event Action<Animator, int> OnTransitionBegin;

        /// <summary>
        /// The getter reads only values stored through this indexer and returns false for names
        /// never set; it never asks the animator.
        /// </summary>
        public bool this[string flagName]
        {
            get
            {
                bool result;
                return _flags.TryGetValue(flagName, out result) && result;
            }

            set
            {
                _flags[flagName] = value;
                _animator.SetBool(flagName, value);
            }
        }

        public void AddTaggedEnterHandler(string tag, Action handler)
        {
            _taggedEnterHandlers.Add(new TaggedHandler(tag, handler));
        }

        public void AddTaggedLeaveHandler(string tag, Action handler)
        {
            _taggedLeaveHandlers.Add(new TaggedHandler(tag, handler));
        }

        public void AddHandlerEveryTick(string fullPath, Action handler)
        {
            var hash = Animator.StringToHash(fullPath);
            // Registering creates the state by path if needed, so handlers can be attached before
            // the animator ever reaches that state; the other Add methods do the same.
            if (!_states.ContainsKey(hash))
                _states.Add(hash, new AnimatorState(fullPath, null));
            _states[hash].AddHandlerEveryTick(handler);
        }

        public void AddEnterHandler(string fullPath, Action handler)
        {
            var hash = Animator.StringToHash(fullPath);
            if (!_states.ContainsKey(hash))
                _states.Add(hash, new AnimatorState(fullPath, null));
            _states[hash].AddEnterHandler(handler);
        }

        public void AddLeaveHandler(string fullPath, Action handler)
        {
            var hash = Animator.StringToHash(fullPath);
            if (!_states.ContainsKey(hash))
                _states.Add(hash, new AnimatorState(fullPath, null));
            _states[hash].AddLeaveHandler(handler);
        }

        public void AddHandler(string fullPath, Action handler, float normalizedTime)
        {
            var hash = Animator.StringToHash(fullPath);
            if (!_states.ContainsKey(hash))
                _states.Add(hash, new AnimatorState(fullPath, null));
            _states[hash].AddHandler(normalizedTime, handler);
        }

        public bool HasHandler(string fullPath, Action handler)
        {
            var hash = Animator.StringToHash(fullPath);
            AnimatorState state;
            // Only timed and every-tick handlers are checked, not enter or leave handlers.
            if (!_states.TryGetValue(hash, out state)) return false;
            return state.HasHandler(handler);
        }

        public void RemoveHandler(string fullPath, Action handler)
        {
            var hash = Animator.StringToHash(fullPath);
            // The Remove methods index the dictionary directly, so a path never registered or seen
            // throws KeyNotFoundException.
            _states[hash].RemoveHandler(handler);
        }

        public void RemoveEnterHandler(string fullPath, Action handler)
        {
            var hash = Animator.StringToHash(fullPath);
            _states[hash].RemoveEnterHandler(handler);
        }

        public void RemoveLeaveHandler(string fullPath, Action handler)
        {
            var hash = Animator.StringToHash(fullPath);
            _states[hash].RemoveLeaveHandler(handler);
        }

        public void Update()
        {
            if (_animator != null)
            {
                for (var i = 0; i < _animator.layerCount; i++)
                {
                    var curState = GetCurrentAnimatorState(i);
                    var nextState = GetNextAnimatorState(i);
                    var actualStates = new List<AnimatorState>{curState};

                    if (nextState != null)
                    {
                        actualStates.Add(nextState);
                        UpdateSpeed(nextState);
                    }
                    else
                        UpdateSpeed(curState);

                    // On a layer's first Update the previous list is empty, so its current state
                    // gets Enter straight away.
                    if (!_lastStates.ContainsKey(i))
                        _lastStates[i] = new List<AnimatorState>();

                    foreach (var state in _lastStates[i])
                    {
                        if (actualStates.Contains(state))
                            continue;
                        _taggedLeaveHandlers.Where(h => h.TagHash == state.TagHash).ForEach(h => h.Handler());
                        state.Leave();
                    }

                    // Example: current A starts a transition to registered B. With last [A] and
                    // actual [A, B], B enters and the event fires. When the transition ends,
                    // actual is [B], so A leaves and no event fires, since nothing entered.
                    bool isBeginningOfClip = false;

                    foreach (var state in actualStates)
                    {
                        if (_lastStates[i].Contains(state))
                            continue;
                        _taggedEnterHandlers.Where(h => h.TagHash == state.TagHash).ForEach(h => h.Handler());
                        state.Enter();
                        isBeginningOfClip = true;
                    }

                    if (isBeginningOfClip && OnTransitionBegin != null)
                    {
                        OnTransitionBegin(_animator, i);
                    }

                    foreach (var state in actualStates)
                    {
                        // States update after Enter, so a newly entered state's first span starts
                        // at its LastUpdateTime, which is 0 after Leave or construction.
                        state.Update();
                    }

                    _lastStates[i] = actualStates;
                }
            }
        }

        private AnimatorState GetCurrentAnimatorState(int layer)
        {
            var stateInfo = _animator.GetCurrentAnimatorStateInfo(layer);
            AnimatorState state;
            if (_states.TryGetValue(stateInfo.fullPathHash, out state))
            {
                state.AnimatorStateInfo = stateInfo;
                state.TagHash = stateInfo.tagHash;
                return state;
            }
            // An unknown current state is stored too, with path "[UNKNOWN]", so later frames reuse
            // it and tagged handlers see its tag.
            var newState = new AnimatorState(stateInfo);
            _states.Add(stateInfo.fullPathHash, newState);
            return newState;
        }

        private AnimatorState GetNextAnimatorState(int layer)
        {
            if (!_animator.IsInTransition(layer))
                return null;

            var stateInfo = _animator.GetNextAnimatorStateInfo(layer);
            AnimatorState state;
            if (_states.TryGetValue(stateInfo.fullPathHash, out state))
            {
                state.AnimatorStateInfo = stateInfo;
                state.TagHash = stateInfo.tagHash;
                return state;
            }
            // An unregistered next state is ignored: it gets no Enter or ticks until it becomes
            // current, and meanwhile speed follows the current state's curve.
            return null;
        }

        private void UpdateSpeed(AnimatorState state)
        {
            if (_updateSpeedFromCurves)
                _animator.speed = state.Speed;
        }

        /// <summary>
        /// Example: 2.75 returns 0.75; values of 1 and below come back unchanged.
        /// </summary>
        private float GetDecimalFraction(float floatValue)
        {
            if (floatValue > 1)
                return floatValue - (int)floatValue;
            return floatValue;
        }

        private class TaggedHandler
        {
            public TaggedHandler(string tag, Action handler)
            {
                Handler = handler;
                // The tag is hashed once, so matching compares ints with
                // AnimatorStateInfo.tagHash.
                TagHash = Animator.StringToHash(tag);
            }

            public int TagHash { get; private set; }
            public Action Handler { get; private set; }
        }
    }
}
