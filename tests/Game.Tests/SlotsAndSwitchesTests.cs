using System.Collections.Generic;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Drop;
using DRARITEC.Manipulation.Handles;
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
