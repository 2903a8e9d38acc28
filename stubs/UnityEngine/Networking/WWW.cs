// Stand-in for the Unity engine: WWW (a file:// URL reads the file; other URLs are fetched over HTTP).
using System;
using System.IO;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    /// <summary>A download; yield it to wait until it is done.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly WebFetch _fetch;

        public WWW(string url)
        {
            this.url = url;
            _fetch = new WebFetch(url);
        }

        public string url { get; private set; }

        public bool isDone
        {
            get { return _fetch.IsDone; }
        }

        public float progress
        {
            get { return _fetch.IsDone ? 1f : 0f; }
        }

        public string error
        {
            get { return _fetch.IsDone ? _fetch.Error : null; }
        }

        public byte[] bytes
        {
            get { return _fetch.IsDone && _fetch.Bytes != null ? _fetch.Bytes : new byte[0]; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        public override bool keepWaiting
        {
            get { return !_fetch.IsDone; }
        }

        public void Dispose()
        {
        }
    }
}
