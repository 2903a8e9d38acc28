/*
 * Boots the game, loads LOC_Track with source from_main, then compares the JSON of the last
 * Location event reported to AppMetrica.
 */
using System.Linq;
using AppMetricaProviders;
using DRARITEC;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StatsTests
    {
        [Fact]
        public void LocationEventCarriesItsSourceUnderTheKeyOnce()
        {
            GameHost.Setup();
            GameHost.BootToMain();

            Object.FindObjectOfType<SceneController>().LoadScene("LOC_Track", "from_main");

            // Last picks the newest Location event, so earlier reports are ignored.
            var sent = AppMetrica.Instance.ReportedEvents.Last(e => e.Name == "Location");
            // The source from_main must appear exactly once, nested under Track_free.
            Assert.Equal("{\"Track_free\":{\"from_main\":\"no_quest\"}}", sent.Json);
        }
    }
}
