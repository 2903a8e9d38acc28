// Stand-in for the Unity engine: Animator.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Plays the states of its RuntimeAnimatorController: keeps parameters, moves between states by
    /// their transitions (all instant) and calls the states' StateMachineBehaviours. No curves are
    /// applied. Without a controller it keeps its parameters and any state set by Play.
    /// </summary>
    public class Animator : Behaviour
    {
        private const string DefaultLayerName = "Base Layer";

        [SerializeField] private RuntimeAnimatorController _controller;

        private readonly Dictionary<int, Parameter> _parameters = new Dictionary<int, Parameter>();
        private LayerRuntime[] _layers;
        private RuntimeAnimatorController _builtFor;
        private float _speed = 1f;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return _controller; }
            set
            {
                _controller = value;
                _layers = null;
            }
        }

        /// <summary>Playback speed multiplier for every layer.</summary>
        public float speed
        {
            get { return _speed; }
            set { _speed = value; }
        }

        public int layerCount
        {
            get
            {
                EnsureBuilt();
                return _layers.Length;
            }
        }

        /// <summary>The hash the engine uses for state, tag and parameter names (CRC-32 of the UTF-8 text).</summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? string.Empty))
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
                }
            }
            return (int)~crc;
        }

        public bool GetBool(string name)
        {
            return GetBool(StringToHash(name));
        }

        public bool GetBool(int id)
        {
            return GetValue(id) != 0.0;
        }

        public void SetBool(string name, bool value)
        {
            SetBool(StringToHash(name), value);
        }

        public void SetBool(int id, bool value)
        {
            SetValue(id, AnimatorControllerParameterType.Bool, value ? 1.0 : 0.0);
        }

        public void SetInteger(string name, int value)
        {
            SetInteger(StringToHash(name), value);
        }

        public void SetInteger(int id, int value)
        {
            SetValue(id, AnimatorControllerParameterType.Int, value);
        }

        /// <summary>Sets a trigger; it stays set until a transition that tests it is taken.</summary>
        public void SetTrigger(string name)
        {
            SetTrigger(StringToHash(name));
        }

        public void SetTrigger(int id)
        {
            SetValue(id, AnimatorControllerParameterType.Trigger, 1.0);
        }

        /// <summary>
        /// Goes to the state (full path "Layer.State" or short name) at the next animator update.
        /// Layer -1 takes the first layer holding the state. Without a normalized time a state that is
        /// already playing goes on; otherwise it starts there.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            QueuePlay(StringToHash(stateName), stateName, layer, normalizedTime, false);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            EnsureBuilt();
            if (layerIndex < 0 || layerIndex >= _layers.Length)
            {
                Debug.LogError("Animator: invalid layer index " + layerIndex);
                return default(AnimatorStateInfo);
            }
            return Info(_layers[layerIndex]);
        }

        /// <summary>Transitions are instant, so there is never a next state.</summary>
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
        {
            return default(AnimatorStateInfo);
        }

        public bool IsInTransition(int layerIndex)
        {
            // Always false here, because transitions switch state within a single step; in Unity
            // this is true while a transition that has a duration is still blending.
            return false;
        }

        /// <summary>The first behaviour of type T on any state of the controller (this animator's instance).</summary>
        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            T[] all = GetBehaviours<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            EnsureBuilt();
            var found = new List<T>();
            foreach (LayerRuntime layer in _layers)
            {
                foreach (StateRuntime state in layer.States)
                {
                    foreach (StateMachineBehaviour behaviour in state.Behaviours)
                    {
                        if (behaviour is T typed)
                        {
                            found.Add(typed);
                        }
                    }
                }
            }
            return found.ToArray();
        }

        /// <summary>
        /// One animator update: a pending Play, then time, then the first transition whose
        /// conditions hold (its triggers are used up), then OnStateUpdate.
        /// </summary>
        internal void Step(float deltaTime)
        {
            EnsureBuilt();
            LayerRuntime[] layers = _layers;
            for (int i = 0; i < layers.Length; i++)
            {
                LayerRuntime layer = layers[i];
                if (!layer.Entered)
                {
                    layer.Entered = true;
                    if (layer.Current != null)
                    {
                        CallEnter(layer, i);
                    }
                }
                if (layer.HasPending)
                {
                    layer.HasPending = false;
                    if (layer.Pending != layer.Current || !float.IsNaN(layer.PendingTime))
                    {
                        SwitchState(layer, i, layer.Pending, float.IsNaN(layer.PendingTime) ? 0f : layer.PendingTime);
                    }
                }
                else if (layer.Current != null)
                {
                    layer.Time += deltaTime * _speed * layer.Current.Data.speed;
                }
                if (_layers != layers)
                {
                    return;
                }

                RuntimeAnimatorController.Transition transition = FindTransition(layer, out StateRuntime target);
                if (transition != null)
                {
                    foreach (RuntimeAnimatorController.Condition condition in transition.conditions)
                    {
                        int id = StringToHash(condition.parameter);
                        if (_parameters.TryGetValue(id, out Parameter parameter) && parameter.Type == AnimatorControllerParameterType.Trigger)
                        {
                            parameter.Value = 0.0;
                        }
                    }
                    SwitchState(layer, i, target, 0f);
                    if (_layers != layers)
                    {
                        return;
                    }
                }

                if (layer.Current != null)
                {
                    AnimatorStateInfo info = Info(layer);
                    foreach (StateMachineBehaviour behaviour in layer.Current.Behaviours)
                    {
                        behaviour.OnStateUpdate(this, info, i);
                    }
                }
            }
        }

        private double GetValue(int id)
        {
            EnsureBuilt();
            // An undeclared parameter reads as 0 (false) here with no message; Unity also returns
            // the default value, but it logs that the parameter does not exist.
            return _parameters.TryGetValue(id, out Parameter parameter) ? parameter.Value : 0.0;
        }

        private void SetValue(int id, AnimatorControllerParameterType type, double value)
        {
            EnsureBuilt();
            // An undeclared parameter is created here with the type of this call, and later reads
            // return it; Unity instead logs that the parameter does not exist and keeps nothing.
            if (!_parameters.TryGetValue(id, out Parameter parameter))
            {
                parameter = new Parameter { Type = type };
                _parameters[id] = parameter;
            }
            parameter.Value = value;
        }

        private void QueuePlay(int hash, string name, int layer, float time, bool fixedTime)
        {
            EnsureBuilt();
            for (int i = 0; i < _layers.Length; i++)
            {
                if (layer >= 0 && layer != i)
                {
                    continue;
                }
                StateRuntime state = FindState(_layers[i], hash);
                if (state != null)
                {
                    SetPending(_layers[i], state, time, fixedTime);
                    return;
                }
            }
            // Unity leaves an Animator with no controller where it is and warns that it is not
            // playing an AnimatorController; this stub instead records a state with an empty tag,
            // no behaviours and no transitions.
            if (_controller == null && layer < _layers.Length)
            {
                // No controller: keep the state that was asked for, so its name can be read back.
                LayerRuntime target = _layers[layer < 0 ? 0 : layer];
                StateRuntime state = AdHocState(target, hash, name);
                target.States.Add(state);
                SetPending(target, state, time, fixedTime);
                return;
            }
            Debug.LogWarning("Animator.Play: state " + (name ?? hash.ToString()) + " could not be found on " + this.name);
        }

        private static void SetPending(LayerRuntime layer, StateRuntime state, float time, bool fixedTime)
        {
            layer.HasPending = true;
            layer.Pending = state;
            if (fixedTime)
            {
                layer.PendingTime = time;
            }
            else
            {
                layer.PendingTime = float.IsNegativeInfinity(time) ? float.NaN : time * state.Data.length;
            }
        }

        private RuntimeAnimatorController.Transition FindTransition(LayerRuntime layer, out StateRuntime target)
        {
            target = null;
            if (layer.Current == null)
            {
                return null;
            }
            if (layer.Data != null)
            {
                foreach (RuntimeAnimatorController.Transition transition in layer.Data.anyStateTransitions)
                {
                    StateRuntime to = FindStateByName(layer, transition.to);
                    if (to == null || (to == layer.Current && !transition.canTransitionToSelf))
                    {
                        continue;
                    }
                    if (Holds(transition, layer))
                    {
                        target = to;
                        return transition;
                    }
                }
            }
            foreach (RuntimeAnimatorController.Transition transition in layer.Current.Data.transitions)
            {
                StateRuntime to = FindStateByName(layer, transition.to);
                if (to != null && Holds(transition, layer))
                {
                    target = to;
                    return transition;
                }
            }
            return null;
        }

        private bool Holds(RuntimeAnimatorController.Transition transition, LayerRuntime layer)
        {
            if (!transition.hasExitTime && transition.conditions.Count == 0)
            {
                return false;
            }
            if (transition.hasExitTime && NormalizedTime(layer) < transition.exitTime)
            {
                return false;
            }
            foreach (RuntimeAnimatorController.Condition condition in transition.conditions)
            {
                _parameters.TryGetValue(StringToHash(condition.parameter), out Parameter parameter);
                double value = parameter != null ? parameter.Value : 0.0;
                bool holds;
                switch (condition.mode)
                {
                    case RuntimeAnimatorController.ConditionMode.If:
                        holds = value != 0.0;
                        break;
                    case RuntimeAnimatorController.ConditionMode.IfNot:
                        holds = value == 0.0;
                        break;
                    case RuntimeAnimatorController.ConditionMode.Greater:
                        holds = value > condition.threshold;
                        break;
                    case RuntimeAnimatorController.ConditionMode.Less:
                        holds = value < condition.threshold;
                        break;
                    case RuntimeAnimatorController.ConditionMode.Equals:
                        holds = value == condition.threshold;
                        break;
                    default:
                        holds = value != condition.threshold;
                        break;
                }
                if (!holds)
                {
                    return false;
                }
            }
            return true;
        }

        private void SwitchState(LayerRuntime layer, int layerIndex, StateRuntime next, float time)
        {
            LayerRuntime[] layers = _layers;
            if (layer.Current != null)
            {
                AnimatorStateInfo old = Info(layer);
                foreach (StateMachineBehaviour behaviour in layer.Current.Behaviours)
                {
                    behaviour.OnStateExit(this, old, layerIndex);
                }
                if (_layers != layers)
                {
                    return;
                }
            }
            layer.Current = next;
            layer.Time = time;
            CallEnter(layer, layerIndex);
        }

        private void CallEnter(LayerRuntime layer, int layerIndex)
        {
            AnimatorStateInfo info = Info(layer);
            foreach (StateMachineBehaviour behaviour in layer.Current.Behaviours)
            {
                behaviour.OnStateEnter(this, info, layerIndex);
            }
        }

        private static float NormalizedTime(LayerRuntime layer)
        {
            float length = layer.Current.Data.length;
            return length > 0f ? layer.Time / length : 1f;
        }

        private static AnimatorStateInfo Info(LayerRuntime layer)
        {
            StateRuntime state = layer.Current;
            if (state == null)
            {
                return default(AnimatorStateInfo);
            }
            return new AnimatorStateInfo(state.FullPathHash, state.ShortNameHash, state.TagHash,
                NormalizedTime(layer), state.Data.loop);
        }

        private static StateRuntime FindState(LayerRuntime layer, int hash)
        {
            foreach (StateRuntime state in layer.States)
            {
                if (state.FullPathHash == hash || state.ShortNameHash == hash)
                {
                    return state;
                }
            }
            return null;
        }

        private static StateRuntime FindStateByName(LayerRuntime layer, string name)
        {
            return FindState(layer, StringToHash(name));
        }

        /// <summary>Builds this animator's layers, states, behaviours and parameters from its controller.</summary>
        private void EnsureBuilt()
        {
            if (_layers != null && ReferenceEquals(_builtFor, _controller))
            {
                return;
            }
            _builtFor = _controller;
            _parameters.Clear();
            if (_controller == null || _controller.layers.Count == 0)
            {
                _layers = new[] { new LayerRuntime { Name = DefaultLayerName } };
            }
            else
            {
                _layers = new LayerRuntime[_controller.layers.Count];
                for (int i = 0; i < _layers.Length; i++)
                {
                    _layers[i] = BuildLayer(_controller.layers[i]);
                }
            }
            if (_controller == null)
            {
                return;
            }
            foreach (AnimatorControllerParameter declared in _controller.parameters)
            {
                double value;
                switch (declared.type)
                {
                    case AnimatorControllerParameterType.Float:
                        value = declared.defaultFloat;
                        break;
                    case AnimatorControllerParameterType.Int:
                        value = declared.defaultInt;
                        break;
                    default:
                        value = declared.defaultBool ? 1.0 : 0.0;
                        break;
                }
                _parameters[declared.nameHash] = new Parameter { Type = declared.type, Value = value };
            }
        }

        private static LayerRuntime BuildLayer(RuntimeAnimatorController.Layer data)
        {
            var layer = new LayerRuntime { Name = data.name, Data = data };
            foreach (RuntimeAnimatorController.State stateData in data.states)
            {
                var state = new StateRuntime
                {
                    Data = stateData,
                    FullPathHash = StringToHash(data.name + "." + stateData.name),
                    ShortNameHash = StringToHash(stateData.name),
                    TagHash = StringToHash(stateData.tag)
                };
                var behaviours = new List<StateMachineBehaviour>();
                foreach (RuntimeAnimatorController.BehaviourEntry entry in stateData.behaviours)
                {
                    StateMachineBehaviour behaviour = CreateBehaviour(entry);
                    if (behaviour != null)
                    {
                        behaviours.Add(behaviour);
                    }
                }
                state.Behaviours = behaviours.ToArray();
                layer.States.Add(state);
            }
            layer.Current = string.IsNullOrEmpty(data.defaultState)
                ? (layer.States.Count > 0 ? layer.States[0] : null)
                : FindStateByName(layer, data.defaultState);
            return layer;
        }

        private static StateMachineBehaviour CreateBehaviour(RuntimeAnimatorController.BehaviourEntry entry)
        {
            System.Type type = TypeFinder.Find(entry.type);
            if (type == null || !typeof(StateMachineBehaviour).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("Animator: " + entry.type + " is not a StateMachineBehaviour type");
                return null;
            }
            var behaviour = (StateMachineBehaviour)ScriptableObject.CreateInstance(type);
            if (entry.fields != null)
            {
                // Field values as in a prefab file: numbers, strings, enums, arrays, {"resource": path}.
                foreach (KeyValuePair<string, Newtonsoft.Json.Linq.JToken> pair in entry.fields)
                {
                    System.Reflection.FieldInfo field = SerializedFields.FindField(behaviour.GetType(), pair.Key);
                    if (field == null)
                    {
                        Debug.LogWarning(entry.type + " has no field '" + pair.Key + "'");
                        continue;
                    }
                    field.SetValue(behaviour, PrefabLoader.ConvertToken(pair.Value, field.FieldType, null));
                }
            }
            return behaviour;
        }

        private static StateRuntime AdHocState(LayerRuntime layer, int hash, string name)
        {
            var state = new StateRuntime { Data = new RuntimeAnimatorController.State(), Behaviours = new StateMachineBehaviour[0] };
            if (name == null)
            {
                state.FullPathHash = hash;
                state.ShortNameHash = hash;
            }
            else if (name.StartsWith(layer.Name + "."))
            {
                state.Data.name = name.Substring(layer.Name.Length + 1);
                state.FullPathHash = hash;
                state.ShortNameHash = StringToHash(state.Data.name);
            }
            else
            {
                state.Data.name = name;
                state.FullPathHash = StringToHash(layer.Name + "." + name);
                state.ShortNameHash = hash;
            }
            state.TagHash = StringToHash(string.Empty);
            return state;
        }

        private class Parameter
        {
            public AnimatorControllerParameterType Type;
            public double Value;
        }

        private class StateRuntime
        {
            public RuntimeAnimatorController.State Data;
            public int FullPathHash;
            public int ShortNameHash;
            public int TagHash;
            public StateMachineBehaviour[] Behaviours;
        }

        private class LayerRuntime
        {
            public string Name;
            public RuntimeAnimatorController.Layer Data;
            public readonly List<StateRuntime> States = new List<StateRuntime>();
            public StateRuntime Current;
            /// <summary>Seconds spent in the current state, scaled by the speeds.</summary>
            public float Time;
            public bool Entered;
            public bool HasPending;
            public StateRuntime Pending;
            /// <summary>Start time in seconds for the pending state; NaN: keep it going if it is already playing.</summary>
            public float PendingTime;
        }
    }
}
