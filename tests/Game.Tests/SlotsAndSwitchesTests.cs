using System.Collections.Generic;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Drop;
using DRARITEC.Manipulation.FreeSpace;
using DRARITEC.Manipulation.Generators;
using DRARITEC.Manipulation.Handles;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class SlotsAndSwitchesTests
    {
        [Fact]
        public void ACopyOnTheDisplayBringsUpTheShownItemAfterARefusedDrop()
        {
            GameHost.Setup();
            SceneManager.LoadScene("_start");
            GameHost.Run(1);

            var template = MakeItem("Apple", new Vector3(50, 0, 50));
            var pose = new MiniTransform(new GameObject("Pose").transform);
            EngineHost.SetSerializedField(template.HandleProvider, "_handles", new List<Handle>
            {
                new Handle { SlotName = "CopyA", SlotTransform = pose },
                new Handle { SlotName = "CopyB", SlotTransform = pose }
            });
            EngineHost.SetSerializedField(Object.FindObjectOfType<DRARITEC.Spawn.MovableObjectSpawner>(), "_objects", new List<MovableObject> { template });

            var apple = MakeItem("Apple", new Vector3(-3, 1, 0));
            var banana = MakeItem("Banana", new Vector3(-1, 1, 0));
            var shelf = MakeSlot<SlotDropDetector>("Shelf", new Vector3(3, 3, 0), null);
            var display = MakeSlot<CloneSlotDropDetector>("Display", new Vector3(1, 1, 0), null);
            var copies = new List<CloneDropDetector>
            {
                MakeSlot<CloneDropDetector>("CopyA", new Vector3(0, 3, 0), display.transform),
                MakeSlot<CloneDropDetector>("CopyB", new Vector3(2, 3, 0), display.transform)
            };
            foreach (var copy in copies)
            {
                EngineHost.SetSerializedField(copy, "_parent", display);
            }
            EngineHost.SetSerializedField(display, "_slots", copies);
            GameHost.Run(0.5f);

            Drag(apple.transform.position, display.transform.position);
            Assert.Equal(apple, display.AttachedMovableObject);
            Drag(banana.transform.position, display.transform.position);
            Assert.Null(banana.transform.parent);

            Drag(copies[0].transform.position, shelf.transform.position);
            Assert.Equal(apple, shelf.AttachedMovableObject);
            Assert.True(apple.Graphics.GameObject.activeSelf);
        }

        [Fact]
        public void EachTapOnTheSwitchShowsOrHidesTheLamp()
        {
            GameHost.Setup();
            SceneManager.LoadScene("_start");
            GameHost.Run(1);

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
                Tap(button.transform.position);
                Assert.Equal(shown, lamp.activeSelf);
            }
        }

        [Fact]
        public void AFedDragonLetsGoOfItsKeyOnlyOnce()
        {
            GameHost.Setup();
            SceneManager.LoadScene("_start");
            GameHost.Run(1);

            var template = MakeItem("Key", new Vector3(50, 0, 50));
            EngineHost.SetSerializedField(Object.FindObjectOfType<DRARITEC.Spawn.MovableObjectSpawner>(), "_objects", new List<MovableObject> { template });
            var hand = MakeSlot<SlotDropDetector>("Hand", new Vector3(3, 1, 0), null);

            var dragon = new GameObject("Dragon");
            dragon.SetActive(false);
            dragon.AddComponent<BoxCollider>();
            var controller = new RuntimeAnimatorController();
            JsonConvert.PopulateObject(SleepController, controller);
            dragon.AddComponent<Animator>().runtimeAnimatorController = controller;
            new GameObject("Mouth").transform.SetParent(dragon.transform, false);
            dragon.transform.Find("Mouth").gameObject.AddComponent<ConsumeSlotDropDetector>();
            var generatorObject = new GameObject("Generator");
            generatorObject.transform.SetParent(dragon.transform, false);
            generatorObject.transform.position = new Vector3(-2, 1, 0);
            var generator = generatorObject.AddComponent<ItemsGenerator>();
            EngineHost.SetSerializedField(generator, "_itemsToGenerate", new List<GameObject> { template.gameObject });
            generatorObject.AddComponent<MostFreeTrigger>();
            new GameObject("Spot").AddComponent<SpaceCounter>().transform.SetParent(generatorObject.transform, false);
            AddGameComponent(dragon, "DRARITEC.Dragon");
            dragon.SetActive(true);
            MovableObject key = null;
            generator.Generated += generated => key = generated;
            GameHost.Run(0.5f);

            dragon.SendMessage("Feed");
            GameHost.Run(1);
            Drag(key.transform.position, hand.transform.position);
            Assert.Equal(key, hand.AttachedMovableObject);

            dragon.SendMessage("WakeUp");
            GameHost.Run(0.5f);
            dragon.SendMessage("Feed");
            GameHost.Run(0.5f);
            Assert.Equal(hand.transform, key.transform.parent);
        }

        private const string SleepController = @"{
            ""parameters"": [ { ""name"": ""Sleep"", ""type"": ""Bool"" } ],
            ""layers"": [ { ""defaultState"": ""Awake"", ""states"": [
                { ""name"": ""Awake"", ""transitions"": [ { ""to"": ""Sleep"", ""conditions"": [ { ""parameter"": ""Sleep"", ""mode"": ""If"" } ] } ] },
                { ""name"": ""Sleep"", ""behaviours"": [ ""DRARITEC.MechanimStateEvents"" ],
                  ""transitions"": [ { ""to"": ""Awake"", ""conditions"": [ { ""parameter"": ""Sleep"", ""mode"": ""IfNot"" } ] } ] } ] } ]
        }";

        /// <summary>Adds a component of a game type the tests can't name (an internal class), as a scene file does.</summary>
        private static Component AddGameComponent(GameObject gameObject, string typeName)
        {
            var type = typeof(MovableObject).Assembly.GetType(typeName);
            return (Component)typeof(GameObject).GetMethod("AddComponent", System.Type.EmptyTypes).MakeGenericMethod(type).Invoke(gameObject, null);
        }

        private static void Tap(Vector3 at)
        {
            EngineHost.TouchDown(0, Camera.main.WorldToScreenPoint(at));
            GameHost.Run(0.1f);
            EngineHost.TouchUp(0);
            GameHost.Run(0.1f);
        }

        private static void Drag(Vector3 from, Vector3 to)
        {
            var camera = Camera.main;
            Vector2 a = camera.WorldToScreenPoint(from);
            Vector2 b = camera.WorldToScreenPoint(to);
            EngineHost.TouchDown(0, a);
            GameHost.Run(0.1f);
            for (int i = 1; i <= 10; i++)
            {
                EngineHost.TouchMove(0, Vector2.Lerp(a, b, i / 10f));
                GameHost.Run(GameHost.FrameTime);
            }
            EngineHost.TouchUp(0);
            GameHost.Run(0.5f);
        }

        private static MovableObject MakeItem(string name, Vector3 position)
        {
            var item = new GameObject(name);
            item.SetActive(false);
            item.transform.position = position;
            var collision = new GameObject("Collision");
            collision.transform.SetParent(item.transform, false);
            collision.AddComponent<BoxCollider>();
            new GameObject("Graphics").transform.SetParent(item.transform, false);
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
