using System.Collections.Generic;
using DRARITEC;
using DRARITEC.Config;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Drop;
using DRARITEC.Manipulation.Handles;
using DRARITEC.Manipulation.Surface;
using DRARITEC.Spawn;
using DRARITEC.State;
using DRARITEC.UI;
using QuabeVia;
using QuabeVia.Controller.Camera;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// A location left and entered again in the booted game, saved and restored by the game's own
    /// serializer; the location's content is built here as its scene holds it.
    /// </summary>
    public class SaveRestoreTests
    {
        private const string Location = "LOC_Pirates";

        [Fact]
        public void ALocationLeftWithBackComesBackWithTheItemInItsSlotAndTheCharacterWhereItWasLeft()
        {
            GameHost.Setup();
            EngineHost.RegisterScene(Location, BuildLocation);
            GameHost.BootToMain();
            var indexer = Object.FindObjectOfType<ObjectIndexer>();
            EngineHost.SetSerializedField(indexer, "_charsInfo", new[] { new ObjectInfo { Name = "CHA_Bear", OriginalScene = Location } });
            EngineHost.SetSerializedField(indexer, "_clothInfo", new[] { new ObjectInfo { Name = "CLOTH_Scarf", OriginalScene = "LOC_Panel" } });
            Enter();

            GameHost.Drag(GameObject.Find("Apple").transform.position + Vector3.up * 0.2f, GameObject.Find("Shelf").transform.position);
            GameHost.Drag(GameObject.Find("CHA_Bear").transform.position + Vector3.up * 0.5f, new Vector3(2, 0, -2));
            System.Console.WriteLine("bear at " + GameObject.Find("CHA_Bear").transform.position + " apple parent " + GameObject.Find("Apple").transform.parent);
            EngineHost.KeyDown(KeyCode.Escape);
            EngineHost.Step(GameHost.FrameTime);
            EngineHost.KeyUp(KeyCode.Escape);
            GameHost.RunUntil(() => SceneManager.GetActiveScene().name == "Main", 10);
            GameHost.Run(2);
            System.Console.WriteLine(PlayerPrefs.GetString("State_" + Location));
            Enter();

            var shelf = GameObject.Find("Shelf").GetComponent<SlotDropDetector>();
            Assert.Equal("Apple", shelf.AttachedMovableObject?.name);
            Assert.Same(shelf.transform, GameObject.Find("Apple").transform.parent);
            Assert.InRange(Vector3.Distance(GameObject.Find("CHA_Bear").transform.position, new Vector3(2, 0, -2)), 0, 0.5f);
        }

        private static void Enter()
        {
            Object.FindObjectOfType<SceneController>().LoadScene(Location, null);
            GameHost.RunUntil(() => SceneManager.GetActiveScene().name == Location, 10);
            GameHost.Run(2.5f);
        }

        /// <summary>
        /// The location as its scene holds it: the camera, the floor, an apple among the props and a
        /// shelf among the static objects (each with its id in the scene's settings), and the
        /// spawner with the prefabs of the characters and clothes the game places.
        /// </summary>
        private static void BuildLocation()
        {
            var camera = new GameObject("Main Camera").AddComponent<Camera>();
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0, 6, 8);
            camera.transform.rotation = Quaternion.Euler(30, 180, 0);
            camera.gameObject.AddComponent<MockScrollController>();
            var floor = new GameObject("Floor");
            floor.tag = "Floor";
            var box = floor.AddComponent<BoxCollider>();
            box.center = new Vector3(0, -0.5f, 0);
            box.size = new Vector3(40, 1, 40);
            floor.AddComponent<SurfaceId>();
            new GameObject("CHARACTERS");
            new GameObject("CLOTHES");
            var props = new GameObject("PROPS").transform;
            var statics = new GameObject("STATIC").transform;

            var prefabs = new GameObject("Prefabs").transform;
            prefabs.gameObject.SetActive(false);
            var bear = Item<CharacterMovableObject>("CHA_Bear", prefabs, Vector3.zero, new Vector3(0.8f, 1, 0.8f));
            Slot<MouthSlotDropDetector>("Mouth", bear.transform, new Vector3(0, 0.8f, 0));
            var spawner = new GameObject("MovableObjectSpawner").AddComponent<MovableObjectSpawner>();
            EngineHost.SetSerializedField(spawner, "_objects", new List<MovableObject> { bear, Item<ClothMovableObject>("CLOTH_Scarf", prefabs, Vector3.zero, Vector3.one * 0.4f) });

            var apple = Item<MovableObject>("Apple", props, new Vector3(-2, 0, 0), Vector3.one * 0.4f);
            var shelf = Slot<SlotDropDetector>("Shelf", statics, new Vector3(2, 1, 0));
            var config = new GameObject("SCENE_SETTINGS").AddComponent<SceneConfig>();
            EngineHost.SetSerializedField(config, "_sceneObject2Guid", new List<SceneConfig.GameObject2Guid>
            {
                new SceneConfig.GameObject2Guid { sceneObject = apple, guid = "6f1d2a40-31c5-4b8e-9a27-d3e0b5c81f94" },
                new SceneConfig.GameObject2Guid { sceneObject = shelf, guid = "b2c74e19-8d03-4f6a-a5e1-0c9f3d27b858" }
            });
        }

        private static T Item<T>(string name, Transform parent, Vector3 position, Vector3 size) where T : MovableObject
        {
            var item = new GameObject(name);
            item.SetActive(false);
            item.transform.SetParent(parent, false);
            item.transform.position = position;
            var collision = new GameObject("Collision");
            collision.transform.SetParent(item.transform, false);
            var box = collision.AddComponent<BoxCollider>();
            box.size = size;
            box.center = new Vector3(0, size.y / 2, 0);
            new GameObject("Graphics").transform.SetParent(item.transform, false);
            var movable = item.AddComponent<T>();
            item.SetActive(true);
            return movable;
        }

        private static T Slot<T>(string name, Transform parent, Vector3 position) where T : SlotDropDetector
        {
            var slot = new GameObject(name);
            slot.layer = Layers.Drop.LayerIndex;
            slot.transform.SetParent(parent, false);
            slot.transform.localPosition = position;
            var box = slot.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = Vector3.one * 0.4f;
            return slot.AddComponent<T>();
        }
    }
}
