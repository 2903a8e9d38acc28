/*
 * Drives the whole game through a simulated host. Each test launches it on a saved-data folder,
 * taps UI elements found by transform path, advances game time and asserts on scenes, saved keys,
 * shown ads, purchase state and dialogs. Launch returns the folder it used, so passing it back to
 * Launch restarts the game on the same saved data. Flows behind the parental gate go through
 * PassGate, RightShape and Hold. Tests that change culture, console output, owned products or the
 * permission answer put them back in finally blocks.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using AppodealAds.Unity.Api;
using DRARITEC;
using DRARITEC.Bears;
using DRARITEC.Bears3.Location;
using DRARITEC.IAP;
using DRARITEC.InApp;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Handles;
using DRARITEC.UI;
using DRARITEC.UserRating;
using QuabeVia;
using QuaroLor;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityUi.Localization;
using Xunit;

namespace Game.Tests
{
    public class MapAndStoreTests
    {
        [Fact]
        public void FirstRunOpensOnlyTheSpaceshipAndASecondLaunchOpensTheOthers()
        {
            // The folder is kept so the second launch below reads back what this run saved.
            string savedData = Launch();

            Tap("LOC_Pirates");
            // Two seconds give any scene load the chance to start, so still being on Main shows
            // the tap on the pirates was refused.
            GameHost.Run(2);
            Assert.Equal("Main", SceneManager.GetActiveScene().name);
            Tap("LOC_Spaceship");
            // Waits for the spaceship scene, with 10 as the limit passed to RunUntil.
            GameHost.RunUntil(() => SceneManager.GetActiveScene().name == "LOC_Spaceship", 10);
            GameHost.Run(2);
            // The gameplay UI shows that the location itself finished loading, not only its scene.
            Assert.NotNull(Object.FindObjectOfType<GameplayInterface>());

            // Relaunching on the same folder gives a second start with the first run's saved
            // state.
            Launch(savedData);
            Tap("LOC_Pirates");
            GameHost.RunUntil(() => SceneManager.GetActiveScene().name == "LOC_Pirates", 10);
        }

        [Fact]
        public void TheFullVersionBoughtPastTheGateIsRefusedUnpaid()
        {
            Launch();
            Tap("Banner");
            GameHost.Run(1);
            var offer = Object.FindObjectOfType<BuyFullVersionWindow>();

            Tap("Panel/FullBuy/FullVersion", offer.transform);
            // The loading circle is already up while the gate is still unanswered.
            Assert.True(LoadingCircle().activeSelf);
            var gate = PassGate();

            Assert.True(gate.IsAgeConfirmed);
            Assert.False(LoadingCircle().activeSelf);
            // Unity's overloaded != is false for a destroyed object, so this checks that the offer
            // window was not closed.
            Assert.True(offer != null);
            Assert.False(IAPManager.Instance.PurchaseInProgress);
            // No product was marked owned, so even past the gate the full version stays unowned.
            Assert.False(Object.FindObjectOfType<InAppPurchaseManager>().IsFullVersion);
        }

        [Fact]
        public void AWrongShapeOrAnEarlyReleaseCancelsThePurchase()
        {
            Launch();
            Tap("Banner");
            GameHost.Run(1);
            var offer = Object.FindObjectOfType<BuyFullVersionWindow>();

            // Two failing rounds: a wrong shape, then the right shape held for only 0.5 s, far
            // short of the 2.5 s PassGate holds.
            foreach (bool wrongShape in new[] { true, false })
            {
                Tap("Panel/FullBuy/FullVersion", offer.transform);
                // The gate is taken before it slides in, so the reference outlives the window for
                // the checks below.
                var gate = Object.FindObjectOfType<ParentControlWindow>();
                GameHost.Run(1);
                var right = RightShape(gate);
                Hold(wrongShape ? gate.GetComponentsInChildren<ButtonListener>().First(b => b != right) : right, 0.5f);
                GameHost.Run(1);

                // Unity's == is true once the gate is destroyed, yet the managed reference still
                // reads its IsAgeConfirmed on the next line.
                Assert.True(gate == null);
                Assert.False(gate.IsAgeConfirmed);
                Assert.False(LoadingCircle().activeSelf);
                Assert.False(IAPManager.Instance.PurchaseInProgress);
            }
        }

        [Fact]
        public void ResetOnTheMapWipesTheSavedLocationsWithAnEffectOnEachButton()
        {
            Launch();
            // A trip to the spaceship and back saves that location's state, so there is something
            // for Reset to wipe.
            Trip();
            Assert.True(PlayerPrefs.HasKey("State_LOC_Spaceship"));

            Tap("Reset");
            GameHost.Run(1);

            Assert.False(PlayerPrefs.HasKey("State_LOC_Spaceship"));
            Assert.False(PlayerPrefs.HasKey("State_Panel"));
            // Assert.All passes on an empty sequence, so this checks only the ResetFX objects that
            // exist: each must hold exactly one spawned child.
            var effects = Object.FindObjectOfType<MapInterface>().GetComponentsInChildren<Transform>().Where(t => t.name == "ResetFX");
            Assert.All(effects, fx => Assert.Equal(1, fx.childCount));
        }

        [Fact]
        public void BackOnTheMapAnAdPlaysEachTimeUnpaidAndEveryThirdTimeWithAPurchase()
        {
            string savedData = Launch();
            int ads = Appodeal.ShownAdTypes.Count;
            // On a fresh start the first return to the map shows no ad, and the second shows one.
            Trip();
            Assert.Equal(ads, Appodeal.ShownAdTypes.Count);
            Trip();
            Assert.Equal(ads + 1, Appodeal.ShownAdTypes.Count);

            // Owning the pirates product changes the rhythm after a relaunch: two returns with no
            // ad, then one on the third.
            UnityPurchasing.MarkOwned(InAppPurchaseManager.IdPirates);
            try
            {
                Launch(savedData);
                ads = Appodeal.ShownAdTypes.Count;
                Trip();
                Trip();
                Assert.Equal(ads, Appodeal.ShownAdTypes.Count);
                Trip();
                Assert.Equal(ads + 1, Appodeal.ShownAdTypes.Count);
            }
            finally
            {
                // Ownership is cleared even on failure, so later tests start with nothing owned.
                UnityPurchasing.ClearOwned();
            }
        }

        [Fact]
        public void APromotionBackOnTheMapClosesOrOpensItsLinkPastTheGateAndOnline()
        {
            const string url = "https://example.com/promo";
            Launch();
            // Puts one promotion straight into the private _promos field of the main singleton,
            // which makes the banner appear after two trips.
            Scenery.Set(QuaroLorMain.Instance, "_promos", new[] { new QuaroLorMain.Promo { Id = "promo", Picture = new Texture2D(64, 64), Url = url } });
            Trip();
            Trip();
            var banner = Object.FindObjectOfType<BannerWindow>();
            Tap("Picture/Close", banner.transform);
            GameHost.Run(1);
            // A closing window is removed only from the UIController's stack or its banner slot.
            Assert.True(banner == null);

            // Console output is captured because the host reports opened links as
            // "Application.OpenURL: " lines.
            var log = new StringWriter();
            TextWriter console = System.Console.Out;
            System.Console.SetOut(log);
            try
            {
                // Three rounds: wrong shape online, right shape online, right shape offline.
                foreach (var (rightShape, online) in new[] { (false, true), (true, true), (true, false) })
                {
                    Trip();
                    // The log is cleared each round, so only this round's link output is checked.
                    log.GetStringBuilder().Clear();
                    EngineHost.SetReachability(online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable);
                    Tap("Picture", Object.FindObjectOfType<BannerWindow>().transform);
                    var gate = Object.FindObjectOfType<ParentControlWindow>();
                    Assert.NotNull(gate);
                    GameHost.Run(1);
                    var right = RightShape(gate);
                    Hold(rightShape ? right : gate.GetComponentsInChildren<ButtonListener>().First(b => b != right), 2.5f);
                    GameHost.Run(1);

                    // The link opens only when the right shape was held and the device is online.
                    Assert.Equal(rightShape && online, log.ToString().Contains("Application.OpenURL: " + url));
                    bool noInternet = Object.FindObjectOfType<Dialog>() != null && DialogMessage() == Localization.Get("MESSAGE_NO_INTERNET");
                    // The no-internet dialog appears only for the right shape while offline.
                    Assert.Equal(rightShape && !online, noInternet);
                }
            }
            finally
            {
                System.Console.SetOut(console);
            }
        }

        [Fact]
        public void OurGamesOpensPastTheGateWithTheBundledThenTheServedGamesKeptForOfflineAndAGameLinkAsksAgain()
        {
            string savedData = Launch();
            // The "our games" button must be active before it can be tapped.
            Assert.True(Object.FindObjectOfType<MapInterface>().transform.Find("OurGames").gameObject.activeSelf);
            // Offline, before any download, the market lists the games bundled with the app.
            EngineHost.SetReachability(NetworkReachability.NotReachable);
            Assert.Equal(new[] { "Market_Puzzles", "Market_Cars" }, OurGames().Select(i => i.Sprite.name));

            // Online it lists those the shop config server serves (one with no icon of its own).
            var served = new[] { "Market_Cars", "Market_Soon", "Market_Puzzles" };
            // Relaunching on the same folder starts again with whatever the game kept from the
            // first run.
            Launch(savedData);
            var icons = OurGames();
            Assert.Equal(served, icons.Select(i => i.Sprite.name));
            var market = GameObject.Find("MarketWindow(Clone)");
            // A null path taps the icon's own transform, and that opens the parental gate a second
            // time.
            Tap(null, icons[0].transform);
            PassGate();
            // Following a game link through the gate leaves the market window open.
            Assert.True(market != null);

            // The download is kept for the next offline start.
            Launch(savedData);
            EngineHost.SetReachability(NetworkReachability.NotReachable);
            // Offline after the download, the served list is shown instead of the bundled one.
            Assert.Equal(served, OurGames().Select(i => i.Sprite.name));
        }

        [Fact]
        public void TheMapSpeaksTheSystemsLanguageAndEnglishOtherwise()
        {
            var culture = CultureInfo.CurrentUICulture;
            try
            {
                // German has no text of its own and falls back to English, while Russian gets its
                // translation.
                foreach (var (system, banner) in new[] { ("de-DE", "Unlock everything for 0.99 USD"), ("ru-RU", "Открыть всё за 0.99 USD") })
                {
                    CultureInfo.CurrentUICulture = new CultureInfo(system);
                    Launch();
                    Assert.Equal(banner, Object.FindObjectOfType<MapInterface>().transform.Find("Banner/Text").GetComponent<Text>().text);
                }
            }
            finally
            {
                // The UI culture is process-wide, so it is restored for the tests that follow.
                CultureInfo.CurrentUICulture = culture;
            }
        }

        [Fact]
        public void TheRatingPromptOnTheSpaceshipShowsOnceAndOnlyOnline()
        {
            Launch();
            Transform item = null;
            // The location controller and the item are built in the callback, which runs once the
            // spaceship scene is reached.
            Scenery.GoTo("LOC_Spaceship", () =>
            {
                var go = new GameObject("LocationController");
                // The object is kept inactive while its component is added, so the component wakes
                // only when the object is activated.
                go.SetActive(false);
                go.AddComponent<LocationController>();
                go.SetActive(true);
                item = Item();
            });

            EngineHost.SetReachability(NetworkReachability.NotReachable);
            // Dragging the item is what can raise the rating prompt, and offline it does not.
            GameHost.Drag(item.position, item.position + Vector3.right);
            Assert.Null(Object.FindObjectOfType<UserRatingMain>());
            EngineHost.SetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
            GameHost.Drag(item.position, item.position + Vector3.left);
            var prompt = Object.FindObjectOfType<UserRatingMain>();
            Assert.NotNull(prompt);
            // Choosing "Later" must stop the prompt from returning on the next drag.
            Tap("Panel/Later", prompt.transform);
            GameHost.Drag(item.position, item.position + Vector3.right);

            Assert.Null(Object.FindObjectOfType<UserRatingMain>());
        }

        [Fact]
        public void AnInappDependentObjectShowsByThePurchaseState()
        {
            Launch();
            var go = new GameObject("PirateFlag");
            // Both components are added while the object is inactive, so they are in place and
            // configured before either wakes.
            go.SetActive(false);
            go.AddComponent<ActivatableObject>();
            var dependent = go.AddComponent<InappDependentActivatableObject>();
            dependent.InAppToCheck = "LOC_Pirates";
            // Setting the private serialized field before activation makes the object visible only
            // while the product is owned.
            EngineHost.SetSerializedField(dependent, "_isActiveWhenPurchased", true);
            go.SetActive(true);
            GameHost.Run(0.5f);
            // The pirates product is not yet owned, so the object hides itself within half a
            // second.
            Assert.False(go.activeSelf);

            UnityPurchasing.MarkOwned(InAppPurchaseManager.IdPirates);
            try
            {
                // Restoring purchases is how the manager learns of the newly marked ownership,
                // after which the object shows.
                Object.FindObjectOfType<InAppPurchaseManager>().RestorePurchases(() => { });
                GameHost.Run(0.5f);
                Assert.True(go.activeSelf);
            }
            finally
            {
                UnityPurchasing.ClearOwned();
            }
        }

        [Fact]
        public void OnTheMapADeniedStoragePermissionIsExplainedAndAskedForUntilDeniedForGood()
        {
            // Taking the permission away makes both the boot and the map ask for it.
            UniAndroidPermission.Granted.Remove(AndroidPermission.WRITE_EXTERNAL_STORAGE);
            // Denied for good at the boot's own prompt, which keeps its answer under a key of its own.
            UniAndroidPermission.Answer = PermissionAnswer.DenyAndNeverAskAgain;
            try
            {
                Launch();
                Assert.Equal(Localization.Get("PERMISSION_REQUEST"), DialogMessage());
                // The next answer is a plain deny, so the map asks again with its second message.
                UniAndroidPermission.Answer = PermissionAnswer.Deny;
                Tap("Panel/Buttons/OkButton", Object.FindObjectOfType<Dialog>().transform);
                GameHost.Run(1.5f);
                Assert.Equal(Localization.Get("PERMISSION_REQUEST_2"), DialogMessage());
                // Denying for good at the map's prompt leads it to point the player to the
                // settings.
                UniAndroidPermission.Answer = PermissionAnswer.DenyAndNeverAskAgain;
                Tap("Panel/Buttons/OkButton", Object.FindObjectOfType<Dialog>().transform);
                GameHost.Run(1.5f);

                Assert.Equal(Localization.Get("PERMISSION_SETTINGS"), DialogMessage());
                Assert.False(UniAndroidPermission.IsPermitted(AndroidPermission.WRITE_EXTERNAL_STORAGE));
            }
            finally
            {
                // Later tests expect permission prompts to be allowed.
                UniAndroidPermission.Answer = PermissionAnswer.Allow;
            }
        }

        /// <summary>Opens "our games" on the map past the parental gate; the market's icons.</summary>
        private static PanelIconMarket[] OurGames()
        {
            Tap("OurGames");
            PassGate();
            // The clone's name is what Unity gives an instantiated MarketWindow prefab.
            return GameObject.Find("MarketWindow(Clone)").GetComponentsInChildren<PanelIconMarket>();
        }

        private static string DialogMessage()
        {
            // Reads the text of the first Dialog found, so it expects exactly one dialog to be
            // open.
            return Object.FindObjectOfType<Dialog>().transform.Find("Panel/Message").GetComponent<Text>().text;
        }

        /// <summary>From the map to the spaceship and back with the back key.</summary>
        private static void Trip()
        {
            Scenery.GoTo("LOC_Spaceship");
            // The back key is down for exactly one frame, just as a real key press would be.
            EngineHost.KeyDown(KeyCode.Escape);
            EngineHost.Step(GameHost.FrameTime);
            EngineHost.KeyUp(KeyCode.Escape);
            // Waits for the map scene, then two more seconds so it settles before the next step.
            GameHost.RunUntil(() => SceneManager.GetActiveScene().name == "Main", 10);
            GameHost.Run(2);
        }

        /// <summary>An item to drag, in the middle of the location's view.</summary>
        private static Transform Item()
        {
            // Built inactive so its rigidbody, children and collider all exist before its
            // components wake.
            var go = new GameObject("Apple");
            go.SetActive(false);
            var view = Camera.main.transform;
            // Eight units in front of the main camera puts the item in the middle of the view.
            go.transform.position = view.position + view.forward * 8;
            go.AddComponent<Rigidbody>();
            go.AddComponent<HandleProvider>();
            var collision = Scenery.Child(go.transform, "Collision");
            // The collider child sits on the drag layer, where drags can pick it up.
            collision.layer = Layers.Drag.LayerIndex;
            collision.AddComponent<BoxCollider>();
            Scenery.Child(go.transform, "Graphics");
            go.AddComponent<MovableObject>();
            go.SetActive(true);
            return go.transform;
        }

        // ---- helpers shared with SettingsTests ----

        /// <summary>
        /// Launches the app with a fresh saved-data folder, or again on the given one, and boots it to
        /// the map.
        /// </summary>
        internal static string Launch(string savedData = null)
        {
            // Setup returns the folder it used, a new one when none is given, and the caller keeps
            // it for relaunching.
            savedData = GameHost.Setup(savedData);
            GameHost.BootToMain();
            return savedData;
        }

        /// <summary>A finger tapping the UI element at this path (under the open map, or under root).</summary>
        internal static void Tap(string path, Transform root = null)
        {
            // With no root given, paths are looked up under the open map.
            root = root ?? Object.FindObjectOfType<MapInterface>().transform;
            // A null path taps the root itself, and casting to Vector2 drops the depth.
            Vector2 at = (path == null ? root : root.Find(path)).position;
            EngineHost.TouchDown(0, at);
            // One frame between touch down and touch up makes a tap rather than a hold.
            EngineHost.Step(GameHost.FrameTime);
            EngineHost.TouchUp(0);
            EngineHost.Step(GameHost.FrameTime);
        }

        /// <summary>A finger held on a shape of the parental gate for the given time, then lifted.</summary>
        internal static void Hold(Component shape, float seconds)
        {
            EngineHost.TouchDown(0, shape.transform.position);
            // Game time runs for the whole hold, so the gate can measure how long the finger
            // stayed down.
            GameHost.Run(seconds);
            EngineHost.TouchUp(0);
            EngineHost.Step(GameHost.FrameTime);
        }

        /// <summary>The shape the gate's question names, read as a grown-up would.</summary>
        internal static ButtonListener RightShape(ParentControlWindow gate)
        {
            string question = gate.transform.Find("Panel/Question").GetComponent<Text>().text.ToLower();
            // Trailing 0, 1 and 2 are trimmed from button names so numbered copies of a shape
            // match the same word. Single throws unless exactly one button matches the question.
            return gate.GetComponentsInChildren<ButtonListener>().Single(b => question.Contains(b.name.TrimEnd('0', '1', '2').ToLower()));
        }

        /// <summary>Waits for the open parental gate to slide in, holds its right shape long enough and lets it close.</summary>
        internal static ParentControlWindow PassGate()
        {
            var gate = Object.FindObjectOfType<ParentControlWindow>();
            // One second lets the gate slide in, and 2.5 s is long enough for the hold to count.
            GameHost.Run(1);
            Hold(RightShape(gate), 2.5f);
            GameHost.Run(1);
            // The returned reference still reads the gate's state after the window has closed.
            return gate;
        }

        internal static GameObject LoadingCircle()
        {
            // The loading circle is a child of the UI controller, and callers read its activeSelf.
            return Object.FindObjectOfType<UIController>().transform.Find("LoadingCircle").gameObject;
        }
    }
}
