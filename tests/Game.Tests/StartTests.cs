using System.Linq;
using DRARITEC.IAP;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void BootAsksPermissionStartsTheStoreUnpaidAndTheAnalyticsSessionAndReachesTheMap()
        {
            GameHost.Setup();
            GameHost.BootToMain();

            Assert.True(UniAndroidPermission.IsPermitted(AndroidPermission.WRITE_EXTERNAL_STORAGE));
            Assert.True(PlayerPrefs.HasKey("first_run"));
            Assert.Equal(0, PlayerPrefs.GetInt("IndexSave", -1));
            var products = IAPManager.Instance.GetProducts().ToList();
            Assert.NotEmpty(products);
            Assert.All(products, p => Assert.False(p.IsPurchased));
            Assert.True(Analytics.Flurry.Instance.IsSessionStarted);
        }
    }
}
