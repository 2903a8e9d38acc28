// Stand-in for the Unity engine: RuntimeAnimatorController (in the plain data form described below).
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    /// <summary>
    /// The states an Animator plays. With no engine asset, a controller is plain data read from a
    /// resource file (JSON, see FromPlaceholder): parameters, then layers of states, each with a name,
    /// tag, length in seconds, loop, speed, StateMachineBehaviours by type name and transitions with
    /// conditions on parameters and an optional exit time; each layer names its default state.
    /// </summary>
    public class RuntimeAnimatorController : Object
    {
        public List<AnimatorControllerParameter> parameters = new List<AnimatorControllerParameter>();
        public List<Layer> layers = new List<Layer>();

        /// <summary>
        /// Builds a controller from the JSON text of a resource file; the name is the file's.
        /// </summary>
        internal static Object FromPlaceholder(string path, string fileText)
        {
            var controller = new RuntimeAnimatorController();
            if (!string.IsNullOrWhiteSpace(fileText))
            {
                JsonConvert.PopulateObject(fileText, controller);
            }
            controller.name = System.IO.Path.GetFileName(path);
            return controller;
        }

        /// <summary>A layer: its states and the state it starts in.</summary>
        [Serializable]
        public class Layer
        {
            public string name = "Base Layer";
            /// <summary>Name of the state the layer starts in; the first state when empty.</summary>
            public string defaultState;
            public List<State> states = new List<State>();
            /// <summary>Transitions from any state, tried before the current state's own.</summary>
            public List<Transition> anyStateTransitions = new List<Transition>();
        }

        /// <summary>A state: a clip's length and looping with no curves, its behaviours and transitions.</summary>
        [Serializable]
        public class State
        {
            public string name = string.Empty;
            public string tag = string.Empty;
            /// <summary>Length of one play through in seconds.</summary>
            public float length = 1f;
            public bool loop;
            public float speed = 1f;
            /// <summary>StateMachineBehaviours, each created anew for every animator that plays this controller.</summary>
            public List<BehaviourEntry> behaviours = new List<BehaviourEntry>();
            public List<Transition> transitions = new List<Transition>();
        }

        /// <summary>A move to state "to" (a name in the same layer) once every condition holds and, if set, the exit time passed.</summary>
        [Serializable]
        public class Transition
        {
            public string to = string.Empty;
            public bool hasExitTime;
            /// <summary>Normalized time of the source state after which the transition may be taken.</summary>
            public float exitTime = 1f;
            /// <summary>For any-state transitions: may restart the state it leads to.</summary>
            public bool canTransitionToSelf = true;
            public List<Condition> conditions = new List<Condition>();
        }

        /// <summary>A test of one parameter; If/IfNot for bools and triggers, the others compare with threshold.</summary>
        [Serializable]
        public class Condition
        {
            public string parameter = string.Empty;
            public ConditionMode mode = ConditionMode.If;
            public float threshold;
        }

        /// <summary>How a condition tests its parameter (the names the engine's editor uses).</summary>
        public enum ConditionMode
        {
            If = 1,
            IfNot = 2,
            Greater = 3,
            Less = 4,
            Equals = 6,
            NotEqual = 7
        }

        /// <summary>
        /// A StateMachineBehaviour by full type name, with optional values for its serialized fields.
        /// In JSON either a string ("My.Behaviour") or {"type": "My.Behaviour", "fields": {...}}.
        /// </summary>
        [Serializable]
        [JsonConverter(typeof(BehaviourEntryConverter))]
        public class BehaviourEntry
        {
            public string type = string.Empty;
            public JObject fields;
        }

        private class BehaviourEntryConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(BehaviourEntry);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                JToken token = JToken.Load(reader);
                if (token.Type == JTokenType.String)
                {
                    return new BehaviourEntry { type = (string)token };
                }
                var entry = new BehaviourEntry();
                entry.type = (string)token["type"] ?? string.Empty;
                entry.fields = token["fields"] as JObject;
                return entry;
            }

            public override bool CanWrite
            {
                get { return false; }
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }
        }
    }
}
