using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace DRARITEC.Audio
{
    /// <summary>
    /// Background music: plays the tracks of the current playlist one after another, round and round,
    /// while the music setting is on. The playlists come from Resources "Audio/Playlists" (a JSON
    /// object of playlist name -> track names) and the tracks from Resources "Audio/Music/&lt;track&gt;".
    /// </summary>
    public class MusicController : MonoBehaviour
    {
        private const string PlaylistsPath = "Audio/Playlists";
        private const string MusicPath = "Audio/Music/";

        private readonly AudioSettings _settings = new AudioSettings();

        private Dictionary<string, List<string>> _playlists = new Dictionary<string, List<string>>();

        private AudioSource _audioSource;

        private List<string> _tracks = new List<string>();

        private int _nextTrack;

        private string _playlistName;

        private void Awake()
        {
            var playlists = Resources.Load<TextAsset>(PlaylistsPath);
            if (playlists != null)
            {
                _playlists = JsonConvert.DeserializeObject<Dictionary<string, List<string>>>(playlists.text);
            }
            else
            {
                Debug.LogWarning("No playlists at " + PlaylistsPath);
            }

            _audioSource = gameObject.AddComponent<AudioSource>();
            _audioSource.playOnAwake = false;
        }

        /// <summary>
        /// Starts the named playlist from its first track; the playlist that already plays goes on.
        /// </summary>
        public void PlaylistSwitched(string playlistName)
        {
            if (playlistName == _playlistName)
            {
                return;
            }

            _playlistName = playlistName;
            if (!_playlists.TryGetValue(playlistName, out _tracks))
            {
                Debug.LogWarning("No playlist " + playlistName);
                _tracks = new List<string>();
            }
            _nextTrack = 0;
            _audioSource.Stop();
            if (_settings.IsMusicOn())
            {
                PlayNextTrack();
            }
        }

        /// <summary>
        /// Follows the music setting, and goes on to the next track when one ends.
        /// </summary>
        private void Update()
        {
            if (!_settings.IsMusicOn())
            {
                if (_audioSource.isPlaying)
                {
                    _audioSource.Stop();
                }
                return;
            }

            if (!_audioSource.isPlaying)
            {
                PlayNextTrack();
            }
        }

        private void PlayNextTrack()
        {
            if (_tracks.Count == 0)
            {
                return;
            }

            var track = _tracks[_nextTrack];
            _nextTrack = (_nextTrack + 1) % _tracks.Count;
            _audioSource.clip = Resources.Load<AudioClip>(MusicPath + track);
            if (_audioSource.clip == null)
            {
                Debug.LogWarning("No music track " + track);
                return;
            }
            Debug.Log("Music: " + _playlistName + " / " + track);
            _audioSource.Play();
        }
    }
}
