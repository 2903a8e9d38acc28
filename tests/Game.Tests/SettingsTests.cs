/*
 * Drives the settings window past its gate, using the launch, tap and gate helpers imported from
 * MapAndStoreTests. One test turns music and sound off and relaunches with the data the first
 * launch returned to check both stay off; the other restores purchases with none bought.
 */
using DRARITEC.Audio;
using DRARITEC.IAP;
using DRARITEC.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.MapAndStoreTests;

namespace Game.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void SettingsPastTheGateShowTheVersionAndKeepTheSoundSwitchesAcrossALaunch()
        {
            // The returned string is the game's saved data, handed to the second Launch to carry
            // the switches over.
            string savedData = Launch();
            var settings = OpenSettings();
            Assert.Equal("Version 1.0.0", settings.transform.Find("Panel/Version").GetComponent<Text>().text);
            Assert.True(Music().isPlaying);

            Tap("Panel/Music", settings.transform);
            Tap("Panel/Sound", settings.transform);
            GameHost.Run(0.1f);
            Assert.False(Music().isPlaying);
            // With sound off, playing the tap sound must leave it silent.
            Sound.Tap.Play();
            Assert.False(Sound.Tap.IsPlaying());

            Launch(savedData);
            Assert.False(Music().isPlaying);
            settings = OpenSettings();
            Assert.False(settings.transform.Find("Panel/Music").GetComponent<Toggle>().isOn);
            Assert.False(settings.transform.Find("Panel/Sound").GetComponent<Toggle>().isOn);
            Tap("Panel/Music", settings.transform);
            GameHost.Run(0.1f);
            Assert.True(Music().isPlaying);
        }

        [Fact]
        public void RestoreFindsNothingAndSaysSo()
        {
            Launch();
            var settings = OpenSettings();

            settings.Restore();
            GameHost.Run(1);

            // == rather than Assert.Null: a destroyed window compares equal to null through
            // UnityEngine.Object's operator.
            Assert.True(settings == null);
            var dialog = Object.FindObjectOfType<Dialog>();
            Assert.Equal("Restore purchases", dialog.transform.Find("Panel/Caption").GetComponent<Text>().text);
            Assert.DoesNotContain(IAPManager.Instance.GetProducts(), p => p.IsPurchased);
        }

        private static SettingsWindow OpenSettings()
        {
            Tap("Settings");
            PassGate();
            // Found right after the gate, then given half a unit of run time to open.
            var settings = Object.FindObjectOfType<SettingsWindow>();
            GameHost.Run(0.5f);
            return settings;
        }

        private static AudioSource Music()
        {
            return Object.FindObjectOfType<MusicController>().GetComponent<AudioSource>();
        }
    }
}
