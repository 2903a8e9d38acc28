using UnityEngine;

namespace DRARITEC.Audio
{
    /// <summary>
    /// The player's music and sound switches. They are kept in PlayerPrefs, so they last across runs,
    /// and both are on until the player turns them off.
    /// </summary>
    public class AudioSettings
    {
        private const string MusicKey = "MusicOn";
        private const string SoundKey = "SoundOn";

        public bool IsMusicOn()
        {
            return PlayerPrefs.GetInt(MusicKey, 1) == 1;
        }

        public bool IsSoundOn()
        {
            return PlayerPrefs.GetInt(SoundKey, 1) == 1;
        }

        public void ChangeMusicSettings(bool isOn)
        {
            Save(MusicKey, isOn);
        }

        public void ChangeSoundSetting(bool isOn)
        {
            Save(SoundKey, isOn);
        }

        private static void Save(string key, bool isOn)
        {
            PlayerPrefs.SetInt(key, isOn ? 1 : 0);
            PlayerPrefs.Save();
        }
    }
}
