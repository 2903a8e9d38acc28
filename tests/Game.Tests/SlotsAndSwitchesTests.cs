/*
 * Builds small scenes on the start scene and drives slots and switches with finger drags, taps and
 * sent messages. LoadStart gives each test a fresh engine with the start scene, and SetSpawnable
 * fills the spawner found there; MakeItem and MakeSlot create objects inactive and wake them once
 * complete. Where a test stands in for a scene load, it parents items to slots and sets any saved
 * state first, then sends ManualStart, so the slot sees what it already holds. Game types the
 * tests cannot name are added by type name through Scenery.AddGameComponent.
 */
using System.Collections.Generic;
using DRARITEC.Manipulation;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Drop;
using DRARITEC.Manipulation.FreeSpace;
using DRARITEC.Manipulation.Generators;
using DRARITEC.Manipulation.Handles;
using DRARITEC.State;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class SlotsAndSwitchesTests
    {
        /// <summary>
        /// A display slot with two copy slots under it shows one item, refuses a second, and
        /// dragging from a copy carries the shown item to the shelf.
        /// </summary>
        [Fact]
        public void ACopyOnTheDisplayBringsUpTheShownItemAfterARefusedDrop()
        {
            LoadStart();

            // Template at (50, 0, 50), far from the drags; it shares the name "Apple" with the
            // item used below, and its two handles are named after the copy slots and share one
            // pose.
            var template = MakeItem("Apple", new Vector3(50, 0, 50));
            var pose = new MiniTransform(new GameObject("Pose").transform);
            EngineHost.SetSerializedField(template.HandleProvider, "_handles", new List<Handle>
            {
                new Handle { SlotName = "CopyA", SlotTransform = pose },
                new Handle { SlotName = "CopyB", SlotTransform = pose }
            });
            SetSpawnable(template);

            var apple = MakeItem("Apple", new Vector3(-3, 1, 0));
            var banana = MakeItem("Banana", new Vector3(-1, 1, 0));
            var shelf = MakeSlot<SlotDropDetector>("Shelf", new Vector3(3, 3, 0), null);
            var display = MakeSlot<CloneSlotDropDetector>("Display", new Vector3(1, 1, 0), null);
            // The copies are children of the display at world (0, 3, 0) and (2, 3, 0); MakeSlot
            // gives them no collider because they have a parent.
            var copies = new List<CloneDropDetector>
            {
                MakeSlot<CloneDropDetector>("CopyA", new Vector3(0, 3, 0), display.transform),
                MakeSlot<CloneDropDetector>("CopyB", new Vector3(2, 3, 0), display.transform)
            };
            foreach (var copy in copies)
            {
                // Each copy points back at the display and the display lists both copies, all set
                // before the frames of Run.
                EngineHost.SetSerializedField(copy, "_parent", display);
            }
            EngineHost.SetSerializedField(display, "_slots", copies);
            GameHost.Run(0.5f);

            GameHost.Drag(apple.transform.position, display.transform.position);
            Assert.Equal(apple, display.AttachedMovableObject);
            GameHost.Drag(banana.transform.position, display.transform.position);
            // The display already holds the apple, so the banana is refused and ends up with no
            // parent.
            Assert.Null(banana.transform.parent);

            // The drag starts at the first copy, not at the apple, and must still carry the real
            // apple onto the shelf with its graphics shown.
            GameHost.Drag(copies[0].transform.position, shelf.transform.position);
            Assert.Equal(apple, shelf.AttachedMovableObject);
            Assert.True(apple.Graphics.GameObject.activeSelf);
        }

        /// <summary>
        /// The egg is parented to the stand before ManualStart, as in a loaded scene; taking it off
        /// must leave the stand empty even with no copy slots.
        /// </summary>
        [Fact]
        public void AStandWithNoCopiesLetsTheItemPlacedOnItInTheSceneBeTakenOff()
        {
            LoadStart();

            var stand = MakeSlot<CloneSlotDropDetector>("Stand", new Vector3(-3, -1, 0), null);
            stand.GetComponent<BoxCollider>().size = Vector3.one * 0.4f;
            EngineHost.SetSerializedField(stand, "_slots", new List<CloneDropDetector>());
            var egg = MakeItem("Egg", stand.transform.position);
            egg.transform.SetParent(stand.transform);
            stand.SendMessage("ManualStart");
            var basket = MakeSlot<SlotDropDetector>("Basket", new Vector3(-1, -1, 0), null);
            GameHost.Run(0.5f);

            GameHost.Drag(egg.transform.position, basket.transform.position);
            Assert.Null(stand.AttachedMovableObject);
            Assert.Equal(egg, basket.AttachedMovableObject);
        }

        /// <summary>
        /// The bulb's State is read while lit and fed into two rebuilt sockets: one with the bulb
        /// seated, which lights, and one with it 2 units to the right.
        /// </summary>
        [Fact]
        public void ABulbRestoredLitInItsSocketShowsItsLight()
        {
            LoadStart();

            var bulbSwitch = BuildSocketWithBulb(null, out var light);
            Assert.True(light.activeSelf);
            var saved = bulbSwitch.State;

            // Loading another scene clears the objects built here before the rebuild.
            SceneManager.LoadScene("LOC_Spaceship");
            GameHost.Run(1);
            BuildSocketWithBulb(saved, out light);
            Assert.True(light.activeSelf);

            // Restored lit but lying beside the socket, never placed: it is dark.
            SceneManager.LoadScene("LOC_Spaceship");
            GameHost.Run(1);
            BuildSocketWithBulb(saved, out light, false);
            Assert.False(light.activeSelf);
        }

        /// <summary>
        /// A bulb placed in its socket (or beside it), with its light as the switch's target. As on a
        /// scene load, the saved state (if any) is set and every scene object gets ManualStart, then
        /// frames run.
        /// </summary>
        private static IStateSerializable BuildSocketWithBulb(ObjectState saved, out GameObject light, bool placed = true)
        {
            var socket = MakeSlot<SlotDropDetector>("Socket", new Vector3(0, 1, 0), null);
            var bulb = MakeItem("Bulb", socket.transform.position + (placed ? Vector3.zero : Vector3.right * 2));
            if (placed)
            {
                bulb.transform.SetParent(socket.transform);
            }
            // The local Child takes (name, parent), the reverse of Scenery.Child; the light starts
            // off so only the switch can show it.
            light = Child("Light", bulb.transform);
            light.SetActive(false);
            // Added by type name because the switch type is internal; its slot name matches the
            // socket object's name and its only target is the light.
            var bulbSwitch = Scenery.AddGameComponent(bulb.gameObject, "DRARITEC.Manipulation.Switch.InSlotStateSwitch");
            EngineHost.SetSerializedField(bulbSwitch, "_attachToSlot", "Socket");
            EngineHost.SetSerializedField(bulbSwitch, "_targets", new[] { light });
            // State is set before ManualStart, the order a scene load uses.
            if (saved != null)
            {
                ((IStateSerializable)bulbSwitch).State = saved;
            }
            socket.SendMessage("ManualStart");
            GameHost.Run(0.5f);
            return (IStateSerializable)bulbSwitch;
        }

        /// <summary>
        /// The saved tray lists only a robot, so neither bear is in it; the bear named by the
        /// seat's saved Attached id goes back to the seat, and the bear marked in water goes under
        /// the floating effect's FloatSlot.
        /// </summary>
        [Fact]
        public void CharactersTheSavedTrayDoesNotListComeBackInTheirSeatAndAfloat()
        {
            Scenery.GoToLocation();
            Object.FindObjectOfType<ObjectIndexer>().PanelState.Characters["CHA_Robot"] = "LOC_Panel";
            var floating = Scenery.Child(Scenery.Prefabs, "FloatingEffect");
            Scenery.Child(floating.transform, "FloatSlot").AddComponent<FloatingSlotAnimator>();
            var spawner = Scenery.Spawner(Scenery.Prefab<CharacterMovableObject>("CHA_Bear", new Vector3(0.8f, 1, 0.8f)));
            spawner.ForestFloatingEffectPrefab = floating;
            // Zero at both keys, so the curve adds no movement while floating.
            spawner.FloatAnimation = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 0));
            var seated = spawner.Spawn("CHA_Bear", new Vector3(-2, 0, 0));
            var swimming = spawner.Spawn("CHA_Bear", new Vector3(2, 0, -3));
            swimming.InWater = true;
            swimming.WaterFloatationPos = swimming.transform.position;
            var seat = Scenery.Slot<SlotDropDetector>(new GameObject("Bench").transform, "Seat", new Vector3(0, 0.5f, -2));
            var saved = new ObjectState();
            // The seat's saved state names the seated bear by its UniqueId guid, as a save would.
            saved.Add("Attached", seated.UniqueId.Guid);
            seat.State = saved;
            seat.SendMessage("ManualStart");
            GameHost.Run(0.5f);

            Assert.Same(seat.transform, seated.transform.parent);
            // ?.name so a missing parent fails as a mismatch rather than a null error.
            Assert.Equal("FloatSlot", swimming.transform.parent?.name);
        }

        /// <summary>
        /// Three taps on the switch's collider at (0, 1, 0) turn the lamp, which starts inactive,
        /// on, off, then on.
        /// </summary>
        [Fact]
        public void EachTapOnTheSwitchShowsOrHidesTheLamp()
        {
            LoadStart();

            var lamp = new GameObject("Lamp");
            lamp.AddComponent<DRARITEC.ActivatableObject>();
            lamp.SetActive(false);
            var button = new GameObject("Switch");
            button.transform.position = new Vector3(0, 1, 0);
            button.AddComponent<BoxCollider>();
            EngineHost.SetSerializedField(button.AddComponent<TapActivating>(), "_activatable", lamp);
            GameHost.Run(0.5f);

            foreach (var shown in new[] { true, false, true })
            {
                Scenery.Tap(button.transform.position);
                Assert.Equal(shown, lamp.activeSelf);
            }
        }

        /// <summary>
        /// Fed once, the dragon's generator makes a key that is dragged to the hand; after WakeUp
        /// and a second Feed the key must still hang from the hand.
        /// </summary>
        [Fact]
        public void AFedDragonLetsGoOfItsKeyOnlyOnce()
        {
            LoadStart();

            var template = MakeItem("Key", new Vector3(50, 0, 50));
            SetSpawnable(template);
            var hand = MakeSlot<SlotDropDetector>("Hand", new Vector3(3, 1, 0), null);

            var dragon = new GameObject("Dragon");
            // The dragon stays inactive while its animator, mouth, generator and Dragon component
            // are added, then wakes with all of them in place.
            dragon.SetActive(false);
            dragon.AddComponent<BoxCollider>();
            var controller = new RuntimeAnimatorController();
            JsonConvert.PopulateObject(SleepController, controller);
            dragon.AddComponent<Animator>().runtimeAnimatorController = controller;
            Child("Mouth", dragon.transform).AddComponent<ConsumeSlotDropDetector>();
            var generatorObject = Child("Generator", dragon.transform);
            generatorObject.transform.position = new Vector3(-2, 1, 0);
            var generator = generatorObject.AddComponent<ItemsGenerator>();
            // The generator works from the same template the spawner was given.
            EngineHost.SetSerializedField(generator, "_itemsToGenerate", new List<GameObject> { template.gameObject });
            generatorObject.AddComponent<MostFreeTrigger>();
            Child("Spot", generatorObject.transform).AddComponent<SpaceCounter>();
            Scenery.AddGameComponent(dragon, "DRARITEC.Dragon");
            dragon.SetActive(true);
            MovableObject key = null;
            // Captures the generated key for the drags below.
            generator.Generated += generated => key = generated;
            GameHost.Run(0.5f);

            dragon.SendMessage("Feed");
            GameHost.Run(1);
            GameHost.Drag(key.transform.position, hand.transform.position);
            Assert.Equal(key, hand.AttachedMovableObject);

            dragon.SendMessage("WakeUp");
            GameHost.Run(0.5f);
            dragon.SendMessage("Feed");
            GameHost.Run(0.5f);
            Assert.Equal(hand.transform, key.transform.parent);
        }

        /// <summary>
        /// Animator controller as JSON: the Bool Sleep moves Awake to Sleep when true and back when
        /// false, and the Sleep state carries the MechanimStateEvents behaviour.
        /// </summary>
        private const string SleepController = @"{
            ""parameters"": [ { ""name"": ""Sleep"", ""type"": ""Bool"" } ],
            ""layers"": [ { ""defaultState"": ""Awake"", ""states"": [
                { ""name"": ""Awake"", ""transitions"": [ { ""to"": ""Sleep"", ""conditions"": [ { ""parameter"": ""Sleep"", ""mode"": ""If"" } ] } ] },
                { ""name"": ""Sleep"", ""behaviours"": [ ""DRARITEC.MechanimStateEvents"" ],
                  ""transitions"": [ { ""to"": ""Awake"", ""conditions"": [ { ""parameter"": ""Sleep"", ""mode"": ""IfNot"" } ] } ] } ] } ]
        }";

        /// <summary>A new engine with the start scene loaded, so the container is built as GameMain does.</summary>
        private static void LoadStart()
        {
            GameHost.Setup();
            SceneManager.LoadScene("_start");
            GameHost.Run(1);
        }

        /// <summary>Lets the scene's spawner make copies of the template by its name.</summary>
        private static void SetSpawnable(MovableObject template)
        {
            // Replaces the spawner's whole list, so only this template can be spawned.
            EngineHost.SetSerializedField(Object.FindObjectOfType<DRARITEC.Spawn.MovableObjectSpawner>(), "_objects", new List<MovableObject> { template });
        }

        private static GameObject Child(string name, Transform parent)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent, false);
            return child;
        }



        private static MovableObject MakeItem(string name, Vector3 position)
        {
            var item = new GameObject(name);
            // Inactive while parts are added; the Collision child's default box is one unit
            // centred on the pivot, so a drag starting at the item's position hits it.
            item.SetActive(false);
            item.transform.position = position;
            Child("Collision", item.transform).AddComponent<BoxCollider>();
            Child("Graphics", item.transform);
            item.AddComponent<Rigidbody>();
            var movable = item.AddComponent<MovableObject>();
            item.AddComponent<HandleProvider>();
            item.SetActive(true);
            return movable;
        }

        private static T MakeSlot<T>(string name, Vector3 position, Transform parent) where T : SlotDropDetector
        {
            var slot = new GameObject(name);
            slot.SetActive(false);
            slot.layer = LayerMask.NameToLayer("Drop");
            // SetParent with false keeps local values, then position sets the world spot; only a
            // slot with no parent gets its own collider.
            slot.transform.SetParent(parent, false);
            slot.transform.position = position;
            if (parent == null)
            {
                slot.AddComponent<BoxCollider>();
            }
            var detector = slot.AddComponent<T>();
            slot.SetActive(true);
            return detector;
        }
    }
}
