/*
 * Drives the booted game through GameHost, Scenery and EngineHost to check interface behaviour:
 * the character tray filled twice, the Back key from the trial's buy window, rotation tweens,
 * dialog closing events, stacked dialogs and a native popup answered with no listener. Each test
 * builds its own scene state first and then advances frames with GameHost.Run or RunUntil before
 * asserting, because the components react during frame updates rather than at once. The private
 * helpers share no state. WithTrial is passed to Scenery.GoTo to add the trial counter and a
 * draggable apple, DragAcross and PressBack feed one whole gesture of input, Offers counts
 * reported offer events, and Movable assembles a draggable item.
 */
using System.Linq;
using AppMetricaProviders;
using DRARITEC;
using DRARITEC.Bears3.Location;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Drop;
using DRARITEC.Manipulation.Handles;
using DRARITEC.Spawn;
using DRARITEC.State;
using DRARITEC.UI;
using QuabeVia;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class InterfaceTests
    {
        [Fact]
        public void TheItemTrayFilledAgainHoldsTheFreshIcons()
        {
            GameHost.Setup();
            GameHost.BootToMain();
            Scenery.GoTo("LOC_Spaceship");
            var indexer = Object.FindObjectOfType<ObjectIndexer>();
            // The indexer's character list is replaced so that CHA_Bear, originally kept in
            // LOC_Panel, is the only character the tray can show.
            EngineHost.SetSerializedField(indexer, "_charsInfo", new[] { new ObjectInfo { Name = "CHA_Bear", OriginalScene = "LOC_Panel" } });
            new GameObject("CHARACTERS");
            var bear = Movable<CharacterMovableObject>("CHA_Bear", Vector3.zero);
            // Reports the bear's spawn with the reason used when state from another scene is
            // loaded, before the tray is filled.
            indexer.OnSpawn(bear, SpawnReason.StateLoaderOtherScene);
            var tray = Object.FindObjectOfType<GameplayInterface>().GetPanel<CharacterPanel>();

            // The first Init and frame fill the tray. The second Init must replace its icons
            // rather than add to them: a leftover icon from the first fill would make
            // Assert.Single fail.
            tray.Init();
            GameHost.Run(1);
            // Filled again with the bear's icon in it.
            tray.Init();
            GameHost.Run(1);

            // Inactive children are included so that a hidden leftover icon would also be counted.
            var icon = Assert.Single(tray.GetComponentsInChildren<PanelIcon>(true));
            Assert.Same(bear, icon.MovableObject);
        }

        [Fact]
        public void BackOnTheTrialsBuyWindowReturnsToMainAndTheNextLocationOffersOnce()
        {
            GameHost.Setup();
            GameHost.BootToMain();
            // On a first run the map opens only the spaceship.
            Scenery.GoTo("LOC_Spaceship");
            PressBack();
            // The game must reach the Main scene within ten seconds of stepped time, and two more
            // seconds run before the next step.
            GameHost.RunUntil(() => SceneManager.GetActiveScene().name == "Main", 10);
            GameHost.Run(2);

            // Offers() counts every Offer_show event reported so far in the process, so each count
            // here is taken as a difference around one drag.
            int offers = Offers();
            Scenery.GoTo("LOC_Pirates", WithTrial);
            // Dragging in a location whose trial has no action left opens the buy window, and the
            // events added by this drag are the offers of one showing.
            DragAcross();
            Assert.NotNull(Object.FindObjectOfType<BuyFullVersionWindow>());
            int firstOffers = Offers() - offers;
            PressBack();
            GameHost.RunUntil(() => SceneManager.GetActiveScene().name == "Main", 10);
            GameHost.Run(2);

            Scenery.GoTo("LOC_Track", WithTrial);
            // The second count is taken after entering the location, so only the drag's own offers
            // are compared with the first location's, which must be the same number.
            offers = Offers();
            DragAcross();
            Assert.Equal(firstOffers, Offers() - offers);
        }

        [Fact]
        public void ARotationTweenTurnsAboutItsOwnAxis()
        {
            GameHost.Setup();
            // The wheel keeps its default axis and turns 90 degrees, which the assert expects
            // about z.
            var wheel = new GameObject("Wheel").AddComponent<TweenRotation>();
            EngineHost.SetSerializedField(wheel, "_angle", 90f);
            var lever = new GameObject("Lever").AddComponent<TweenRotation>();
            // The lever starts tilted 30 degrees about x so that a turn about its own y axis can
            // be told from a turn about the parent's y axis.
            lever.transform.localEulerAngles = new Vector3(30, 0, 0);
            EngineHost.SetSerializedField(lever, "_axis", TweenRotation.Axis.y);
            EngineHost.SetSerializedField(lever, "_angle", 90f);

            wheel.Activate();
            lever.Play();
            GameHost.Run(1);

            Assert.True(Quaternion.Angle(Quaternion.Euler(0, 0, 90), wheel.transform.localRotation) < 0.5f);
            // The turn is multiplied on the right of the start tilt, which is a rotation about the
            // lever's local y axis; half a degree of tolerance allows for float error.
            Assert.True(Quaternion.Angle(Quaternion.Euler(30, 0, 0) * Quaternion.Euler(0, 90, 0), lever.transform.localRotation) < 0.5f);
        }

        [Fact]
        public void ADialogTellsItsClosingListenersTheButtonPressed()
        {
            MapAndStoreTests.Launch();
            // Opens a dialog whose two buttons are labelled Yes and No, after its two text
            // arguments.
            var dialog = Object.FindObjectOfType<UIController>().OpenDialog("Print", "In colour?", "Yes", "No");
            string pressed = null;
            // The listener records the text it is handed, so pressing No must deliver "No".
            dialog.DialogClosing += text => pressed = text;
            GameHost.Run(1);

            // Finds the No button by its child Text label; Single throws if no button, or more
            // than one, carries that label.
            var no = dialog.GetComponentsInChildren<Button>().Single(b => b.GetComponentInChildren<Text>()?.text == "No");
            MapAndStoreTests.Tap(null, no.transform);
            GameHost.Run(1);

            Assert.Equal("No", pressed);
        }

        [Fact]
        public void ClosingTheLowerOfTwoDialogsLeavesTheUpperOneOpen()
        {
            MapAndStoreTests.Launch();
            var ui = Object.FindObjectOfType<UIController>();
            var lower = ui.OpenDialog("First", "first");
            // A settings window is opened between the two dialogs, so the lower dialog is not
            // directly under the upper one.
            ui.OpenWindow("SettingsWindow");
            var upper = ui.OpenDialog("Second", "second");
            GameHost.Run(1);

            lower.Close();
            GameHost.Run(1);

            // Unity's overloaded == reports a destroyed object as null, so the lower dialog must
            // be destroyed and the upper one must survive.
            Assert.True(lower == null);
            Assert.True(upper != null);
        }

        [Fact]
        public void ANativePopupAnsweredWithNoListenerIsTakenQuietly()
        {
            GameHost.Setup();
            // Only the popup exists, and nothing subscribes to its answer before the OK press.
            new GameObject("RatePopup").AddComponent<DRARITEC.UI.IOS.Messages.Popup>();

            // Record.Exception returns null when the press throws nothing.
            Assert.Null(Record.Exception(() => IOSMessage.Press(DRARITEC.UI.IOS.Messages.Popup.MessageState.OK)));
        }

        /// <summary>The location's trial counter (no action left) and one item to drag.</summary>
        private static void WithTrial()
        {
            // The object stays inactive while the serialized field is set, so the controller's
            // Awake and OnEnable only run on activation and see the value.
            var go = new GameObject("LocationController");
            go.SetActive(false);
            var trial = go.AddComponent<LocationController>();
            EngineHost.SetSerializedField(trial, "_deltaSlotAccepted", 1);
            go.SetActive(true);
            var view = Camera.main.transform;
            // The apple is placed 8 units along the main camera's view direction.
            Movable<MovableObject>("Apple", view.position + view.forward * 8);
        }

        private static void DragAcross()
        {
            // One finger is pressed, moved by (60, -60) screen pixels and lifted, with 0.2 seconds
            // between steps and a full second after release.
            EngineHost.TouchDown(0, new Vector2(640, 360));
            GameHost.Run(0.2f);
            EngineHost.TouchMove(0, new Vector2(700, 300));
            GameHost.Run(0.2f);
            EngineHost.TouchUp(0);
            GameHost.Run(1);
        }

        /// <summary>Offers shown so far (each boot in this process adds one more analytics sender).</summary>
        private static int Offers()
        {
            return AppMetrica.Instance.ReportedEvents.Count(e => e.Name == "Offer_show");
        }

        private static void PressBack()
        {
            // Escape is held for exactly one frame step, so the game sees one key-down and one
            // key-up, a single back press.
            EngineHost.KeyDown(KeyCode.Escape);
            EngineHost.Step(GameHost.FrameTime);
            EngineHost.KeyUp(KeyCode.Escape);
        }

        /// <summary>
        /// An item as a location holds it: a collider to touch on the drag layer and its graphics; a
        /// character also has a mouth.
        /// </summary>
        private static T Movable<T>(string name, Vector3 position) where T : MovableObject
        {
            // The object is built inactive so every component is in place before any Awake or
            // OnEnable runs; the MovableObject is added last for the same reason.
            var go = new GameObject(name);
            go.SetActive(false);
            go.transform.position = position;
            go.AddComponent<Rigidbody>();
            go.AddComponent<HandleProvider>();
            var collision = new GameObject("Collision");
            // Only the Collision child is on the drag layer, not the root.
            collision.layer = Layers.Drag.LayerIndex;
            collision.transform.SetParent(go.transform, false);
            collision.AddComponent<BoxCollider>();
            new GameObject("Graphics").transform.SetParent(go.transform, false);
            // The exact type argument is compared, so only CharacterMovableObject itself gets a
            // mouth drop slot; a subclass would not.
            if (typeof(T) == typeof(CharacterMovableObject))
            {
                var mouth = new GameObject("Mouth");
                mouth.transform.SetParent(go.transform, false);
                mouth.AddComponent<MouthSlotDropDetector>();
            }
            var movable = go.AddComponent<T>();
            go.SetActive(true);
            return movable;
        }
    }
}
