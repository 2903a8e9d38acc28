/*
 * GoToLocationWithHints registers a scene builder that adds a camera, a spawner, a scene config,
 * the bear, optional seats or teleport, and the hint UI. It then gives the scene's ObjectIndexer
 * the start's character list. Tests drive the HintManager's hints with taps, drags, DebugHint
 * requests and long frame runs, then check which hint is visible or was shown last. Long runs go
 * through RunGuarded, which puts a real-time limit on the frames.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DRARITEC;
using DRARITEC.Config;
using DRARITEC.Hint;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Drop;
using DRARITEC.Manipulation.Handles;
using DRARITEC.Manipulation.StatesContainers;
using DRARITEC.Spawn;
using DRARITEC.State;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>
    /// Hints in a location of the booted game whose content (hint popup, characters, seats) is
    /// built here; the hints come from Config/HintsConfig.
    /// </summary>
    public class HintTests
    {
        /// <summary>
        /// On the track with seats, the robot dragged onto the free passenger seat is taken by that
        /// seat, and no gameplay hint shows.
        /// </summary>
        [Fact]
        public void PlacingTheOtherHalfOfARestoredPairShowsNoHint()
        {
            GoToLocationWithHints("LOC_Track", true);
            var robot = GameObject.Find("CHA_Robot");
            var seat = GameObject.Find("PassengerSeat").GetComponent<SlotDropDetector>();

            GameHost.Drag(robot.transform.position + Vector3.up * 0.5f, seat.transform.position);

            Assert.Same(robot, seat.AttachedMovableObject.gameObject);
            Assert.DoesNotContain(HintManager.Instance.GameplayHintInstances, h => h.IsVisible);
        }

        [Fact]
        public void TheNewHintButtonShowsWithNoHintBringsOneAtOnceHidesWhileItShowsAndACharacterIsStillDraggedToASeatThroughIt()
        {
            GoToLocationWithHints("LOC_Track", true);
            var newHint = GameObject.Find("NewHint").transform;
            var hints = HintManager.Instance.RandomHintsInstances;
            // While no hint shows, the new-hint button is at full scale.
            Assert.Equal(Vector3.one, newHint.localScale);

            // Well within the config's idle lifecycle of 10 s, so only the tap can bring the hint.
            EngineHost.TouchDown(0, newHint.position);
            // In a screen-space overlay canvas, the default render mode of a new Canvas, a UI
            // element's world position equals its screen point, so it is passed to the touch
            // unchanged. The touch is held for 0.1 s.
            GameHost.Run(0.1f);
            EngineHost.TouchUp(0);
            // Within one second the hint must show, and within another the button must shrink to
            // zero scale.
            GameHost.RunUntil(() => hints.Any(h => h.IsVisible), 1);
            GameHost.RunUntil(() => newHint.localScale == Vector3.zero, 1);
            var robot = GameObject.Find("CHA_Robot");
            var seat = GameObject.Find("PassengerSeat").GetComponent<SlotDropDetector>();

            GameHost.Drag(robot.transform.position + Vector3.up * 0.5f, seat.transform.position);

            Assert.Same(robot, seat.AttachedMovableObject.gameObject);
            // Right after the drag the hint is still visible and the button still hidden. Within
            // 15 s the hint must go away and the button return to full scale.
            Assert.Contains(hints, h => h.IsVisible);
            Assert.Equal(Vector3.zero, newHint.localScale);
            GameHost.RunUntil(() => !hints.Any(h => h.IsVisible) && newHint.localScale == Vector3.one, 15);
        }

        [Fact]
        public void TappingTheTargetOfATapHintNamedLongerThanItsTextMeetsTheHint()
        {
            // The spaceship is built with the teleport, which adds the pirates' gate and the cat.
            GoToLocationWithHints("LOC_Spaceship", false, true);
            var hint = HintManager.Instance.RandomHintsInstances.Single(h => h.GetId() == "GUI_Hints_PiratesPlanet");
            GameHost.RunUntil(() => hint.IsVisible, 40);

            // Tapping the gate's world position must hide the planet hint.
            Scenery.Tap(GameObject.Find("Teleport_Pirates_Gate").transform.position);

            Assert.False(hint.IsVisible);
        }

        [Fact]
        public void ARandomHintKeptForACharacterWhoIsNotHereLeavesTheOtherHintsComing()
        {
            GoToLocationWithHints("LOC_Spaceship", false, true);
            var manager = HintManager.Instance;
            // As a config that keeps the sit hint for the dog, who is not in this location.
            manager.RandomHintsInstances.Single(h => h.GetId() == "GUI_Hints_Sit").Data.PermanentOwner =
                new Dictionary<string, bool> { { "CHA_Dog", true }, { "CHA_Bear", false }, { "CHA_Cat", false } };
            // 35 s of frames pass while the sit hint is held for an absent character.
            GameHost.Run(35);

            var planet = manager.RandomHintsInstances.Single(h => h.GetId() == "GUI_Hints_PiratesPlanet");
            // The planet hint asked for by name, through the manager's debug hint.
            manager.DebugHint = planet;
            GameHost.Run(1);

            Assert.True(planet.IsVisible);
        }

        [Fact]
        public void RandomHintsKeepTheFramesGoingWhenNoOtherHintCanComeNext()
        {
            // The track has one random hint; on the spaceship only the sit hint has its objects.
            foreach (var scene in new[] { "LOC_Track", "LOC_Spaceship" })
            {
                // Neither seats nor teleport are built in these runs.
                GoToLocationWithHints(scene, false);

                // After 35 s on the guarded task, the last hint shown must be the sit hint in both
                // locations.
                RunGuarded(35);

                Assert.Equal("GUI_Hints_Sit", HintManager.Instance.LastHintInstance.GetId());
            }

            // As a config for the spaceship without the sit and soup hints: no random hint has its target here.
            GoToLocationWithHints("LOC_Spaceship", false);
            // The hints are removed by their data type, AnimationStateHintData and
            // ConsumeHintData, rather than by id.
            HintManager.Instance.RandomHintsInstances.RemoveAll(h => h.Data is AnimationStateHintData || h.Data is ConsumeHintData);
            RunGuarded(35);
            // A null LastHintInstance means no hint was shown during the whole 35 s.
            Assert.Null(HintManager.Instance.LastHintInstance);
        }

        [Fact]
        public void EatingSoupFromASaucepanMeetsTheSoupHint()
        {
            GoToLocationWithHints("LOC_Spaceship", false, build: SaucepanOfSoup);
            var manager = HintManager.Instance;
            var hint = manager.RandomHintsInstances.Single(h => h.GetId() == "GUI_Hints_Soup");
            // The soup hint is forced through DebugHint and waited for up to 15 s. Its Owner is
            // the character whose mouth is used for the drag.
            manager.DebugHint = hint;
            GameHost.RunUntil(() => hint.IsVisible, 15);
            var mouth = hint.Owner.GetComponentInChildren<MouthSlotDropDetector>();
            // The mouth built by Seat accepts only characters, so it is switched to food before
            // the saucepan is dragged to it.
            mouth.AcceptedFlags = ItemType.Food;
            var saucepan = GameObject.Find("Saucepan");

            GameHost.Drag(saucepan.transform.position + Vector3.up * 0.2f, mouth.transform.position);

            Assert.True(saucepan.GetComponent<LiquidContainer>().IsEmpty);
            Assert.False(hint.IsVisible);
        }

        /// <summary>Runs frames on another thread so a game that hangs fails the test.</summary>
        private static void RunGuarded(float seconds)
        {
            // Wait returns false if 35 s of frames take more than 20 s of real time. The assert
            // then fails, and the task is not cancelled.
            Assert.True(Task.Run(() => GameHost.Run(seconds)).Wait(TimeSpan.FromSeconds(20)), "the frames stopped");
        }

        /// <summary>
        /// Boots the game and goes to the location, built with the hint popup and the bear (and the
        /// seats; and the pirates' teleport, whose gate is tapped to go there, and the cat, the
        /// panel's second character); build adds more to the location.
        /// </summary>
        private static void GoToLocationWithHints(string scene, bool seats, bool teleport = false, Action build = null)
        {
            // The callback passed to Scenery.GoToLocation registers the builder for this scene and
            // fills the indexer's character list.
            Scenery.GoToLocation(scene, () =>
            {
                // The builder runs Build first and then the extra build action, if one was given.
                EngineHost.RegisterScene(scene, () => { Build(seats, teleport); build?.Invoke(); });
                // The start's list of characters, from which the location's character panel fills the panel state.
                var chars = (teleport ? new[] { "CHA_Bear", "CHA_Cat" } : new[] { "CHA_Bear" }).Select(name => new DRARITEC.UI.ObjectInfo { Name = name, OriginalScene = scene });
                EngineHost.SetSerializedField(Object.FindObjectOfType<ObjectIndexer>(), "_charsInfo", chars.ToArray());
            });
        }

        /// <summary>
        /// Content is built in order: camera, spawner, scene config, STATIC root and bear; then the
        /// gate and cat, then the seats and robot, and last the hint UI.
        /// </summary>
        private static void Build(bool seats, bool teleport)
        {
            var camera = new GameObject("Main Camera").AddComponent<Camera>();
            camera.tag = "MainCamera";
            // Pitched 30° down and turned 180° to face -z, the camera at z 8 looks back over the
            // characters placed between z 0 and -3.
            camera.transform.position = new Vector3(0, 6, 8);
            camera.transform.rotation = Quaternion.Euler(30, 180, 0);
            new GameObject("MovableObjectSpawner").AddComponent<MovableObjectSpawner>();
            var config = new GameObject("SCENE_SETTINGS").AddComponent<SceneConfig>();
            var statics = new GameObject("STATIC").transform;
            var bear = Character("CHA_Bear", new Vector3(-2, 0, 0));
            if (teleport)
            {
                // The gate sits under Teleport_Pirates under STATIC at (2, 0.5, 0). It has a
                // collider, so a tap can hit it.
                var gate = Scenery.Child(Scenery.Child(statics, "Teleport_Pirates").transform, "Teleport_Pirates_Gate");
                gate.transform.position = new Vector3(2, 0.5f, 0);
                gate.AddComponent<BoxCollider>();
                gate.AddComponent<StaticObject>();
                Character("CHA_Cat", new Vector3(0, 0, -3));
            }
            if (seats)
            {
                // The bear sits in the driver's seat as a restored scene has it; the robot stands by.
                var driver = Seat<SlotDropDetector>("DriverSeat", new Vector3(-2, 0, 0), statics);
                // SetParent with worldPositionStays true keeps the bear at (-2, 0, 0), which is
                // exactly the driver seat's position.
                bear.transform.SetParent(driver.transform, true);
                var passenger = Seat<SlotDropDetector>("PassengerSeat", new Vector3(2, 0, 0), statics);
                var robot = Character("CHA_Robot", new Vector3(0, 0, -3));
                robot.transform.SetParent(statics, true);
                // Each of the four objects is tied to a fixed GUID string in the scene config.
                EngineHost.SetSerializedField(config, "_sceneObject2Guid", new[]
                {
                    Guid(bear, "3b9e41c2-7d05-4f6a-8c1e-5a2f90d4b613"), Guid(driver, "c7a0d5f8-2e14-4b39-9f6d-81e3b2a4c057"),
                    Guid(robot, "e2f4a871-90c3-4d2b-b5e7-0c6a1d98f342"), Guid(passenger, "58d1c3b6-a4f2-4e80-93c7-2b0f6e5d1a9c")
                }.ToList());
            }

            var canvas = UiChild("Canvas", null).AddComponent<Canvas>();
            var popup = UiChild("Hints", canvas.transform);
            // The hint popup sits under the canvas, anchored 500 to the left and 250 down.
            popup.GetComponent<RectTransform>().anchoredPosition = new Vector2(-500, -250);
            var manager = popup.AddComponent<HintManager>();
            var popups = popup.AddComponent<HintsPopups>();
            EngineHost.SetSerializedField(popups, "_iconeCharImage", UiChild("Character", popup.transform).AddComponent<Image>());
            EngineHost.SetSerializedField(popups, "_iconHintImage", UiChild("Icon", popup.transform).AddComponent<Image>());
            // The new-hint button, drawn over the icons.
            var newHint = UiChild("NewHint", popup.transform);
            newHint.AddComponent<Image>();
            // Tapping the button calls the popups' NewHint.
            newHint.AddComponent<Button>().onClick.AddListener(popups.NewHint);
            EngineHost.SetSerializedField(popups, "_changeHint", newHint.GetComponent<RectTransform>());
            // The popups and the manager get references to each other.
            EngineHost.SetSerializedField(popups, "_hintManager", manager);
            EngineHost.SetSerializedField(manager, "_hintsPopups", popups);
            var prefabs = new GameObject("Prefabs");
            // The hint template lives under an inactive Prefabs object, so its own components are
            // never enabled. It is reached only through the manager's _hintPrefab field.
            prefabs.SetActive(false);
            var hint = UiChild("Hint", prefabs.transform).AddComponent<Hint>();
            EngineHost.SetSerializedField(hint, "_icon", UiChild("Icon", hint.transform).AddComponent<Image>());
            EngineHost.SetSerializedField(manager, "_hintPrefab", hint);
        }

        /// <summary>A saucepan of soup standing in the location, wired as FeedingAndCookingTests' saucepan.</summary>
        private static void SaucepanOfSoup()
        {
            // The saucepan is built inactive, all its fields are set, and only then is it
            // activated.
            var saucepan = Scenery.Inactive("Saucepan");
            saucepan.transform.position = new Vector3(1, 0, 0);
            var box = Scenery.Child(saucepan.transform, "Collision").AddComponent<BoxCollider>();
            box.size = Vector3.one * 0.4f;
            box.center = new Vector3(0, 0.2f, 0);
            Scenery.Child(saucepan.transform, "Graphics");
            saucepan.AddComponent<MovableObject>();
            var soup = saucepan.AddComponent<LiquidContainer>();
            Scenery.Set(soup, "_defaultState", "Soup");
            // Soup is both the default and the only state.
            Scenery.Set(soup, "_states", new List<StatesContainer.StateView> { new StatesContainer.StateView { State = "Soup" } });
            var controller = saucepan.AddComponent<SaucepanController>();
            Scenery.Set(controller, "_liquidContainer", soup);
            Scenery.Set(controller, "_boilingEffect", Scenery.Child(saucepan.transform, "Steam"));
            Scenery.Set(controller, "_slot", Scenery.Slot<SlotDropDetector>(saucepan.transform, "Slot", new Vector3(0, 0.3f, 0)));
            saucepan.SetActive(true);
        }

        private static SceneConfig.GameObject2Guid Guid(UnityDI.SceneObjectBinding.SceneObject o, string guid)
        {
            return new SceneConfig.GameObject2Guid { sceneObject = o, guid = guid };
        }

        /// <summary>
        /// A character has a 0.8×1×0.8 collision box standing on its origin (centre 0.5 up), an
        /// empty Graphics child, a mouth one unit above, a Rigidbody and a handle provider. The
        /// CharacterMovableObject is added last.
        /// </summary>
        private static CharacterMovableObject Character(string name, Vector3 position)
        {
            var item = new GameObject(name);
            item.transform.position = position;
            var collision = new GameObject("Collision");
            collision.transform.SetParent(item.transform, false);
            var box = collision.AddComponent<BoxCollider>();
            box.size = new Vector3(0.8f, 1, 0.8f);
            box.center = new Vector3(0, 0.5f, 0);
            new GameObject("Graphics").transform.SetParent(item.transform, false);
            // The mouth is made by Seat, so it too accepts only characters.
            Seat<MouthSlotDropDetector>("Mouth", position + Vector3.up, item.transform);
            item.AddComponent<Rigidbody>();
            item.AddComponent<HandleProvider>();
            return item.AddComponent<CharacterMovableObject>();
        }

        /// <summary>
        /// A trigger cube of side 1 on the Drop layer whose slot accepts characters.
        /// </summary>
        private static T Seat<T>(string name, Vector3 position, Transform parent) where T : SlotDropDetector
        {
            var seat = new GameObject(name);
            seat.layer = LayerMask.NameToLayer("Drop");
            seat.transform.SetParent(parent, false);
            // The position is set after SetParent, so it is a world position whatever the parent's
            // transform.
            seat.transform.position = position;
            var box = seat.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = Vector3.one;
            var slot = seat.AddComponent<T>();
            EngineHost.SetSerializedField(slot, "_acceptedFlags", ItemType.Character);
            return slot;
        }

        private static GameObject UiChild(string name, Transform parent)
        {
            var child = new GameObject(name);
            // Layer 5 is Unity's built-in UI layer.
            child.layer = 5;
            // Adding the RectTransform replaces the object's plain Transform before parenting.
            child.AddComponent<RectTransform>().SetParent(parent, false);
            return child;
        }

    }
}
