/*
 * Sends analytics events to every registered IStatSender through a lazily created singleton.
 * SendEvent sends a single key whose value is either the key itself or a nested dictionary built
 * from the values. SendSimpleEvent sends only the name.
 */
using System.Collections.Generic;
using System.Linq;

namespace DRARITEC.Bears3.Stats
{
    public class StatSender
    {
        private static StatSender _statSender;

        public static StatSender Instance => _statSender ?? (_statSender = new StatSender());

        /// <summary>
        /// The list is static, so senders added through any instance are shared; a sender added
        /// twice reports each event twice.
        /// </summary>
        private static readonly List<IStatSender> _senders = new List<IStatSender>();
        
        public void Add(IStatSender sender)
        {
            _senders.Add(sender);
        }
        
        public void SendEvent(string eventName, string eventKey, params string[] eventValues)
        {
            // With no values the key doubles as its own value, so SendEvent("E", "k") sends
            // {"k":"k"}.
            var value = eventValues.Any() ? GetDictionary(eventKey, eventValues) : (object) eventKey;

            foreach (var sender in _senders)
            {
                // Each sender gets its own outer dictionary, but the nested value object is shared
                // among them.
                sender.SendEvent(eventName, new Dictionary<string, object>
                {
                    { eventKey, value }
                });
            }
        }
        
        public void SendSimpleEvent(string eventName)
        {
            foreach (var sender in _senders)
            {
                sender.SendSimpleEvent(eventName);
            }
        }
        
        /// <summary>
        /// Example: key "k" with values ["a","b","c"] gives {"k":{"a":{"b":"c"}}} once SendEvent
        /// wraps it. A single value ["a"] gives {"k":"a"}.
        /// </summary>
        private object GetDictionary(string key, string[] values)
        {
            object v = values.Last();
            for (var i = values.Length - 2; i >= 0; i--)
            {
                v = new Dictionary<string, object> { { values[i], v } };
            }

            return v;
        }
    }
}
