// Stand-in for Flurry analytics (Analytics): keeps the session start in memory and logs it.
using UnityEngine;

namespace Analytics
{
    /// <summary>
    /// The analytics service. Nothing is sent anywhere: the log level and the session start (with
    /// both platform keys) are kept and logged.
    /// </summary>
    public sealed class Flurry
    {
        private static Flurry _instance;

        public static Flurry Instance
        {
            get { return _instance ?? (_instance = new Flurry()); }
        }

        public LogLevel LogLevel { get; private set; }

        public bool IsSessionStarted { get; private set; }

        public string IosApiKey { get; private set; }

        public string AndroidApiKey { get; private set; }

        public void SetLogLevel(LogLevel level)
        {
            LogLevel = level;
        }

        public void StartSession(string iOSApiKey, string androidApiKey)
        {
            IosApiKey = iOSApiKey;
            AndroidApiKey = androidApiKey;
            IsSessionStarted = true;
            Debug.Log("[Flurry stand-in] session started");
        }
    }

    /// <summary>
    /// How much the service logs.
    /// </summary>
    public enum LogLevel
    {
        All
    }
}
