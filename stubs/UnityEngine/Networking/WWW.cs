// Stand-in for the Unity engine: WWW (a file:// URL reads the file; other URLs are fetched over HTTP).
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    /// <summary>A download; yield it to wait until it is done.</summary>
    public class WWW : CustomYieldInstruction
    {
        private readonly WebFetch _fetch;

        public WWW(string url)
        {
            _fetch = new WebFetch(url);
        }

        /// <summary>The error once done, or null.</summary>
        public string error
        {
            get { return _fetch.IsDone ? _fetch.Error : null; }
        }

        /// <summary>The downloaded text once done ("" before, or on an error).</summary>
        public string text
        {
            get { return _fetch.IsDone && _fetch.Bytes != null ? Encoding.UTF8.GetString(_fetch.Bytes) : ""; }
        }

        public override bool keepWaiting
        {
            get { return !_fetch.IsDone; }
        }
    }
}
