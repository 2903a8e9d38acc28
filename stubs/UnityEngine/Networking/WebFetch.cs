// Stand-in for the Unity engine: the download behind WWW (file:// reads the file, a host the host serves from a folder reads
// the file at the URL's path there, other http(s) goes over the network).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>Fetches a URL in the background; with no reachability set by the host, a network request fails at once.</summary>
    internal sealed class WebFetch
    {
        private static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        /// <summary>The folder each web host is served from, as the host set it.</summary>
        internal static readonly Dictionary<string, string> HostFolders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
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
            string folder;
            if (HostFolders.TryGetValue(uri.Host, out folder))
            {
                string path = Path.Combine(folder, Uri.UnescapeDataString(uri.AbsolutePath.TrimStart('/')));
                if (File.Exists(path))
                {
                    Finish(File.ReadAllBytes(path), null);
                }
                else
                {
                    Finish(null, "404 Not Found");
                }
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
