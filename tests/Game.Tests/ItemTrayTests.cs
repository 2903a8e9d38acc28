/*
 * Each test rebuilds a location through Scenery, fills the character or cloth tray, and then works
 * it only through EngineHost touches and frames advanced by GameHost. LocationWithTray sets the
 * indexer's character list, makes a prefab with a mouth slot, spawns it, then calls the tray's
 * Init and runs a frame so that icons exist before a test reads them. Slide is the one gesture
 * used: press, ten evenly spaced moves, release, then a second of frames, so drags and taps go
 * through the same input path. Two tests capture console output to prove that no
 * NullReferenceException is logged during the gesture.
 */
using System.Linq;
using DRARITEC.InApp;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.State;
using DRARITEC.UI;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The location's item tray (the gameplay interface's panels) worked with a fed finger: taking
    /// characters out and putting them back, a locked character's tap, crafting a cloth.
    /// </summary>
    public class ItemTrayTests
    {
        [Fact]
        public void ACharacterDraggedOutOfTheTrayStandsWhereTheFingerLeftItAndDroppedOnTheTrayGoesBack()
        {
            var tray = LocationWithTray("CHA_Bear", out var bear);
            var icon = tray.GetComponentInChildren<PanelIcon>();
            var parked = bear.transform.position;
            int starts = 0;
            // OnMoStartDrag is a static event, so this handler stays subscribed after the test;
            // within it, starts counts every drag start.
            MovableObject.OnMoStartDrag += movable => starts++;

            // The bear has no hat slot.
            var console = System.Console.Out;
            // Console output goes to a buffer during the drag and is restored in finally, so a
            // throwing drag does not leave later output redirected.
            var log = new System.IO.StringWriter();
            System.Console.SetOut(log);
            try
            {
                // Dragging from the icon into the scene must destroy the icon, start exactly one
                // drag, and leave the bear's last stable position where it was parked.
                Slide(icon.transform.position, new Vector2(640, 400));
            }
            finally
            {
                System.Console.SetOut(console);
            }
            Assert.DoesNotContain("NullReferenceException", log.ToString());
            Assert.True(icon == null);
            Assert.Equal(1, starts);
            Assert.Equal(parked, bear.LastStablePos);
            Assert.True(bear.Graphics.GameObject.activeSelf);
            // FloorAt projects the release point onto the y = 0 plane, and the bear must stand
            // within 0.3 units of it.
            Assert.InRange(Vector3.Distance(bear.transform.position, FloorAt(new Vector2(640, 400))), 0, 0.3f);
            // The panel state records each character's location: after the drag out, the
            // spaceship.
            Assert.Equal("LOC_Spaceship", Object.FindObjectOfType<ObjectIndexer>().PanelState.Characters["CHA_Bear"]);

            // The bear is grabbed half a unit above its origin and dragged down to y = 90 on
            // screen, over the tray; it must come back as the icon, its graphics hidden and its
            // place recorded as LOC_Panel.
            Slide(Camera.main.WorldToScreenPoint(bear.transform.position + Vector3.up * 0.5f), new Vector2(640, 90));
            Assert.Same(bear, tray.GetComponentInChildren<PanelIcon>().MovableObject);
            Assert.False(bear.Graphics.GameObject.activeSelf);
            Assert.Equal("LOC_Panel", Object.FindObjectOfType<ObjectIndexer>().PanelState.Characters["CHA_Bear"]);
        }

        [Fact]
        public void ATapOnTheLockedRobotOffersItForSaleAndLeavesItLocked()
        {
            EngineHost.SetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
            var tray = LocationWithTray("CHA_Robot", out var robot);
            var icon = tray.GetComponentInChildren<PanelIcon>();

            // A slide that starts and ends on the icon moves nowhere and acts as a tap.
            Slide(icon.transform.position, icon.transform.position);

            Assert.NotNull(Object.FindObjectOfType<BuyFullVersionWindow>());
            // A drag out of the tray afterwards must still leave the locked robot hidden and not
            // purchasable.
            Slide(icon.transform.position, new Vector2(640, 400));
            Assert.False(robot.Graphics.GameObject.activeSelf);
            Assert.False(Object.FindObjectOfType<DRARITEC.InApp.InAppPurchaseManager>().IsPurchasableObjectAvailable("CHA_Robot"));
        }

        [Fact]
        public void AThreadDroppedOnTheCraftSlotUnlocksTheShirtItIsNeededFor()
        {
            // The vest, listed first, is also made of thread and is already unlocked: in the tray, or
            // lying in the location with no icon in the tray.
            foreach (var vestScene in new[] { "LOC_Panel", "LOC_Spaceship" })
            {
                // Each pass starts a fresh location, so the two placings of the vest don't affect
                // each other.
                Scenery.GoToLocation();
                EngineHost.SetSerializedField(Object.FindObjectOfType<ObjectIndexer>(), "_clothInfo", new[] { new ObjectInfo { Name = "CLOTH_Vest", OriginalScene = vestScene }, new ObjectInfo { Name = "CLOTH_Shirt", OriginalScene = "LOC_Panel" } });
                var shirtPrefab = Scenery.Prefab<ClothMovableObject>("CLOTH_Shirt", new Vector3(0.6f, 0.6f, 0.2f));
                // The shirt starts disabled, as a locked cloth, with a locked sprite for its panel
                // icon.
                shirtPrefab.IsDisable = true;
                shirtPrefab.LockedSpriteForPanel = Resources.Load<Sprite>("UI/PrintingTextures/CHA_BearNoColor");
                var spawner = Scenery.Spawner(shirtPrefab, Scenery.Prefab<ClothMovableObject>("CLOTH_Vest", new Vector3(0.6f, 0.6f, 0.2f)), Scenery.Prefab<MovableObject>("Thread", Vector3.one * 0.3f));
                spawner.Spawn("CLOTH_Vest", Vector3.zero);
                var shirt = spawner.Spawn("CLOTH_Shirt", Vector3.zero);
                var thread = spawner.Spawn("Thread", new Vector3(-2, 0, 0));
                Object.FindObjectOfType<GameplayInterface>().GetPanel<ClothPanel>().Init();
                GameHost.Run(1);

                // The thread is taken 0.15 units above its origin and dragged to x = 1180 on
                // screen, over the cloth panel.
                Slide(Camera.main.WorldToScreenPoint(thread.transform.position + Vector3.up * 0.15f), new Vector2(1180, 360));

                Assert.False(shirt.IsDisable);
                // Once used for crafting, the thread must be left with no parent.
                Assert.Null(thread.transform.parent);
            }
        }

        [Fact]
        public void ATapOnTheOpenCharacterStripClosesItAndASecondTapOpensItAgain()
        {
            var tray = LocationWithTray("CHA_Bear", out _);
            var icon = tray.GetComponentInChildren<PanelIcon>();
            var console = System.Console.Out;
            var log = new System.IO.StringWriter();
            System.Console.SetOut(log);
            try
            {
                // Tap looks for the child named Collision under the tray. The first tap must take
                // the icon out of the active hierarchy, and the second must bring it back.
                MapAndStoreTests.Tap("Collision", tray.transform);
                GameHost.Run(1);
                Assert.False(icon.gameObject.activeInHierarchy);
                MapAndStoreTests.Tap("Collision", tray.transform);
                GameHost.Run(1);
            }
            finally
            {
                System.Console.SetOut(console);
            }

            Assert.True(icon.gameObject.activeInHierarchy);
            Assert.DoesNotContain("NullReferenceException", log.ToString());
        }

        [Fact]
        public void TheTrayHiddenAndShownAgainStillLetsTheBoughtRobotOut()
        {
            var tray = LocationWithTray("CHA_Robot", out var robot);
            // The tray is disabled and enabled again before the purchase, so its icons have been
            // through OnDisable and OnEnable.
            tray.gameObject.SetActive(false);
            tray.gameObject.SetActive(true);

            // The team product is marked owned only for this test, and ClearOwned in finally keeps
            // it from reaching other tests.
            UnityPurchasing.MarkOwned(InAppPurchaseManager.IdTeam);
            try
            {
                // Restore runs with an empty callback, and half a second of frames lets the tray
                // react.
                Object.FindObjectOfType<InAppPurchaseManager>().RestorePurchases(() => { });
                GameHost.Run(0.5f);
                // On the spaceship a bought team member leaves the tray.
                Assert.Null(tray.GetComponentInChildren<PanelIcon>(true));
            }
            finally
            {
                UnityPurchasing.ClearOwned();
            }
        }

        /// <summary>
        /// A location whose character list holds one character, kept in the tray; the tray filled
        /// again as the interface does on entering.
        /// </summary>
        private static CharacterPanel LocationWithTray(string name, out CharacterMovableObject character)
        {
            Scenery.GoToLocation();
            var indexer = Object.FindObjectOfType<ObjectIndexer>();
            // The character list is reduced to one entry, so the tray holds exactly this character
            // from LOC_Panel.
            EngineHost.SetSerializedField(indexer, "_charsInfo", new[] { new ObjectInfo { Name = name, OriginalScene = "LOC_Panel" } });
            var prefab = Scenery.Prefab<CharacterMovableObject>(name, new Vector3(0.8f, 1, 0.8f));
            Scenery.Slot<DRARITEC.Manipulation.Drop.MouthSlotDropDetector>(prefab.transform, "Mouth", new Vector3(0, 0.8f, 0));
            // A locked sprite is always set, so the same helper serves the locked robot and the
            // open bear.
            prefab.LockedSpriteForPanel = Resources.Load<Sprite>("UI/PrintingTextures/CHA_RobotNoColor");
            // The spawner returns the base type; the cast holds because the prefab is a
            // CharacterMovableObject.
            character = (CharacterMovableObject)Scenery.Spawner(prefab).Spawn(name, Vector3.zero);
            var tray = Object.FindObjectOfType<GameplayInterface>().GetPanel<CharacterPanel>();
            tray.Init();
            GameHost.Run(1);
            return tray;
        }

        private static Vector3 FloorAt(Vector2 screen)
        {
            var ray = Camera.main.ScreenPointToRay(screen);
            // Intersects the screen ray with the horizontal plane through the origin, giving the
            // floor point under the screen position.
            new Plane(Vector3.up, Vector3.zero).Raycast(ray, out float distance);
            return ray.GetPoint(distance);
        }

        private static void Slide(Vector2 from, Vector2 to)
        {
            EngineHost.TouchDown(0, from);
            EngineHost.Step(GameHost.FrameTime);
            // Moves at i/10 for i = 1 to 10 reach the end point exactly on the last move, with one
            // frame step after each.
            for (int i = 1; i <= 10; i++)
            {
                EngineHost.TouchMove(0, Vector2.Lerp(from, to, i / 10f));
                EngineHost.Step(GameHost.FrameTime);
            }
            EngineHost.TouchUp(0);
            GameHost.Run(1);
        }
    }
}
