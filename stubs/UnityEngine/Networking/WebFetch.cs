// Stand-in for the Unity engine: the download behind WWW (file:// reads the file, http(s) goes over the network).
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>Fetches a URL in the background; with no reachability set by the host, a network request fails at once.</summary>
    internal sealed class WebFetch
    {
        private static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private readonly Task _task;

        internal WebFetch(string url)
        {
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                Finish(null, "Malformed URL");
                return;
            }
            if (uri.IsFile)
            {
                try
                {
                    Finish(File.ReadAllBytes(uri.LocalPath), null);
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    Finish(null, "Cannot read file: " + e.Message);
                }
                return;
            }
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                Finish(null, "Cannot resolve destination host");
                return;
            }
            _task = Task.Run(async () =>
            {
                try
                {
                    HttpResponseMessage response = await _client.GetAsync(uri);
                    byte[] body = await response.Content.ReadAsByteArrayAsync();
                    Finish(body, response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase);
                }
                catch (Exception e)
                {
                    Finish(null, e.Message);
                }
            });
        }

        internal volatile bool IsDone;
        internal byte[] Bytes;
        internal string Error;

        private void Finish(byte[] bytes, string error)
        {
            Bytes = bytes;
            Error = error;
            IsDone = true;
        }
    }
}
