/*
 * Boots the game through GameHost, then checks for a MapInterface in the scene, saved first_run
 * and IndexSave prefs, listed IAP products and a started Flurry session.
 */
using DRARITEC.IAP;
using DRARITEC.UI;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void BootRegistersTheProductsStartsTheAnalyticsSessionAndOpensTheMap()
        {
            GameHost.Setup();
            GameHost.BootToMain();

            Assert.NotNull(Object.FindObjectOfType<MapInterface>());
            Assert.True(PlayerPrefs.HasKey("first_run"));
            // The -1 default makes a missing key fail rather than pass as 0.
            Assert.Equal(0, PlayerPrefs.GetInt("IndexSave", -1));
            Assert.NotEmpty(IAPManager.Instance.GetProducts());
            Assert.True(Analytics.Flurry.Instance.IsSessionStarted);
        }
    }
}
