// Stand-in for AppMetrica analytics (AppMetricaProviders): keeps the reported events in memory and logs them.
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace AppMetricaProviders
{
    /// <summary>
    /// The analytics service. Nothing is sent anywhere: each reported event is kept, in order, in
    /// ReportedEvents (with its parameters as given and as JSON) and logged.
    /// </summary>
    public sealed class AppMetrica
    {
        private static AppMetrica _instance;

        private readonly List<ReportedEvent> _reportedEvents = new List<ReportedEvent>();

        public static AppMetrica Instance
        {
            get { return _instance ?? (_instance = new AppMetrica()); }
        }

        /// <summary>
        /// Every event reported so far, oldest first.
        /// </summary>
        public IReadOnlyList<ReportedEvent> ReportedEvents
        {
            get { return _reportedEvents; }
        }

        public void ReportEvent(string message)
        {
            Keep(new ReportedEvent(message, null, null));
        }

        public void ReportEvent(string message, IDictionary<string, object> parameters)
        {
            Keep(new ReportedEvent(message, parameters, parameters == null ? null : JsonConvert.SerializeObject(parameters)));
        }

        private void Keep(ReportedEvent reportedEvent)
        {
            _reportedEvents.Add(reportedEvent);
            Debug.Log("[AppMetrica stand-in] event " + reportedEvent.Name +
                      (reportedEvent.Json == null ? string.Empty : " " + reportedEvent.Json));
        }
    }

    /// <summary>
    /// An event as reported: its name and parameters (null for an event without them).
    /// </summary>
    public sealed class ReportedEvent
    {
        public ReportedEvent(string name, IDictionary<string, object> parameters, string json)
        {
            Name = name;
            Parameters = parameters;
            Json = json;
        }

        public string Name { get; private set; }

        public IDictionary<string, object> Parameters { get; private set; }

        /// <summary>
        /// The parameters as the JSON text the service would send.
        /// </summary>
        public string Json { get; private set; }
    }
}
