/*
 * Boots the game with a scene factory for one location, enters it, changes what it holds, leaves,
 * enters again and checks that the game's save and restore put things back. BootWithLocation
 * registers BuildLocation as the location's content, so every load builds new objects and only
 * restored state can carry the apple's slot, the bear's spot or the tray's contents across a
 * visit. The indexer lists are set at boot, before the first Enter, which loads the location and
 * waits for it to become active. One test instead checks that a despawned AR character drops out
 * of the indexer's list.
 */
using System.Collections.Generic;
using DRARITEC;
using DRARITEC.Config;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Drop;
using DRARITEC.Spawn;
using DRARITEC.State;
using DRARITEC.UI;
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
        /// <summary>
        /// Shared by the registered factory, the bear's OriginalScene entry and the waits in Enter.
        /// </summary>
        private const string Location = "LOC_Pirates";

        /// <summary>
        /// Moves the apple to the shelf and the bear to a new spot, leaves with a back press and
        /// enters again.
        /// </summary>
        [Fact]
        public void ALocationLeftWithBackComesBackWithTheItemInItsSlotAndTheCharacterWhereItWasLeft()
        {
            BootWithLocation();
            Enter();

            // Grabs the apple 0.2 above its pivot, the middle of its 0.4-high box (centre y = 0.4
            // / 2), and drops it on the shelf at (2, 1, 0); the bear is grabbed at +0.5, the
            // middle of its 1-high box.
            GameHost.Drag(GameObject.Find("Apple").transform.position + Vector3.up * 0.2f, GameObject.Find("Shelf").transform.position);
            GameHost.Drag(GameObject.Find("CHA_Bear").transform.position + Vector3.up * 0.5f, new Vector3(2, 0, -2));
            // A back press: key down, one frame so the game sees it held, then key up; this leaves
            // the location for "Main".
            EngineHost.KeyDown(KeyCode.Escape);
            EngineHost.Step(GameHost.FrameTime);
            EngineHost.KeyUp(KeyCode.Escape);
            // Waits, with a limit of 10, for the map scene to be active, then runs 2 more so the
            // scene change settles before re-entering.
            GameHost.RunUntil(() => SceneManager.GetActiveScene().name == "Main", 10);
            GameHost.Run(2);
            Enter();

            // ?.name turns an empty slot into an "Apple" vs null mismatch instead of a null
            // reference error; the next assert checks the apple is also parented to the shelf, not
            // only recorded by it.
            Assert.Equal("Apple", GameObject.Find("Shelf").GetComponent<SlotDropDetector>().AttachedMovableObject?.name);
            Assert.Same(GameObject.Find("Shelf").transform, GameObject.Find("Apple").transform.parent);
            // The bear may settle near its drop point, so half a unit of distance is allowed.
            Assert.InRange(Vector3.Distance(GameObject.Find("CHA_Bear").transform.position, new Vector3(2, 0, -2)), 0, 0.5f);
        }

        /// <summary>
        /// Puts the bear into the character panel, leaves by loading "Main" directly, then
        /// re-enters.
        /// </summary>
        [Fact]
        public void ACharacterPutInTheTrayIsStillThereAndNotInTheSceneWhenTheLocationIsEnteredAgain()
        {
            BootWithLocation();
            Enter();
            var bear = GameObject.Find("CHA_Bear").GetComponent<CharacterMovableObject>();
            Object.FindObjectOfType<GameplayInterface>().GetPanel<CharacterPanel>().TryToTransmitMovableObjectFromGame(bear);

            Object.FindObjectOfType<SceneController>().LoadScene("Main", null);
            GameHost.RunUntil(() => SceneManager.GetActiveScene().name == "Main", 10);
            GameHost.Run(2);
            Enter();

            // Exactly one icon, the bear, with its graphics switched off while it lives in the
            // tray.
            var icon = Assert.Single(Object.FindObjectOfType<GameplayInterface>().GetPanel<CharacterPanel>().Icons);
            Assert.Equal("CHA_Bear", icon.MovableObject.name);
            Assert.False(icon.MovableObject.Graphics.GameObject.activeSelf);
            // A second bear spawned into the location on re-entry would make this count two.
            Assert.Single(Object.FindObjectsOfType<CharacterMovableObject>());
        }

        /// <summary>
        /// Same round trip as the first test, but the camera lacks MockScrollController, so
        /// restoring the slot must not rely on it.
        /// </summary>
        [Fact]
        public void ALocationWithNoScrollControllerComesBackWithTheItemInItsSlot()
        {
            BootWithLocation(false);
            Enter();

            GameHost.Drag(GameObject.Find("Apple").transform.position + Vector3.up * 0.2f, GameObject.Find("Shelf").transform.position);
            Object.FindObjectOfType<SceneController>().LoadScene("Main", null);
            GameHost.RunUntil(() => SceneManager.GetActiveScene().name == "Main", 10);
            GameHost.Run(2);
            Enter();

            Assert.Equal("Apple", GameObject.Find("Shelf").GetComponent<SlotDropDetector>().AttachedMovableObject?.name);
        }

        [Fact]
        public void ADespawnedARCharacterLeavesTheIndexersARList()
        {
            // Uses the default location, not Location, and gives the spawner a single AR-bear
            // prefab.
            Scenery.GoToLocation();
            var spawner = Scenery.Spawner(Scenery.Prefab<CharacterMovableObject>("CHA_AR_Bear", new Vector3(1, 2, 1)));
            var bear = spawner.Spawn("CHA_AR_Bear", new Vector3(0, 0, -2));
            var indexer = Object.FindObjectOfType<ObjectIndexer>();
            Assert.Contains(bear, indexer.AllARCharacters);

            spawner.Despawn(bear);
            // One unit of run time after Despawn before checking; Assert.Empty also shows this
            // bear was the only AR character indexed.
            GameHost.Run(1);
            Assert.Empty(indexer.AllARCharacters);
        }

        /// <summary>
        /// Boots the game whose lists name the bear (kept in the location) and a scarf (kept in the
        /// tray); the location has a scroll controller unless told otherwise.
        /// </summary>
        private static void BootWithLocation(bool scroll = true)
        {
            GameHost.Setup();
            // A factory, not built objects: BuildLocation runs on each load of Location, so every
            // entry starts from fresh objects.
            EngineHost.RegisterScene(Location, () => BuildLocation(scroll));
            GameHost.BootToMain();
            var indexer = Object.FindObjectOfType<ObjectIndexer>();
            // Set after BootToMain on the indexer the boot created; each entry ties a name to the
            // scene it starts in, the bear to Location and the scarf to another scene.
            EngineHost.SetSerializedField(indexer, "_charsInfo", new[] { new ObjectInfo { Name = "CHA_Bear", OriginalScene = Location } });
            EngineHost.SetSerializedField(indexer, "_clothInfo", new[] { new ObjectInfo { Name = "CLOTH_Scarf", OriginalScene = "LOC_Panel" } });
        }

        private static void Enter()
        {
            Object.FindObjectOfType<SceneController>().LoadScene(Location, null);
            GameHost.RunUntil(() => SceneManager.GetActiveScene().name == Location, 10);
            // 2.5 units of run time after the scene is active, before the test touches its
            // objects.
            GameHost.Run(2.5f);
        }

        /// <summary>
        /// The location as its scene holds it: the camera (with a scroll controller if asked), the
        /// floor, an apple among the props and a shelf among the static objects (each with its id in
        /// the scene's settings), and the spawner with the prefabs of the characters and clothes the
        /// game places.
        /// </summary>
        private static void BuildLocation(bool scroll)
        {
            var camera = new GameObject("Main Camera").AddComponent<Camera>();
            camera.tag = "MainCamera";
            // At (0, 6, 8), pitched 30 down and turned 180, the camera looks back toward the
            // origin where the items lie.
            camera.transform.position = new Vector3(0, 6, 8);
            camera.transform.rotation = Quaternion.Euler(30, 180, 0);
            if (scroll)
            {
                camera.gameObject.AddComponent<MockScrollController>();
            }
            Scenery.Floor();
            new GameObject("CHARACTERS");
            new GameObject("CLOTHES");
            var prefabs = new GameObject("Prefabs").transform;
            // The holder is inactive, so the bear and scarf templates built under it stay inactive
            // in the hierarchy even after Item reactivates them.
            prefabs.gameObject.SetActive(false);
            var bear = Item<CharacterMovableObject>("CHA_Bear", prefabs, Vector3.zero, new Vector3(0.8f, 1, 0.8f));
            Scenery.Slot<MouthSlotDropDetector>(bear.transform, "Mouth", new Vector3(0, 0.8f, 0));
            var spawner = new GameObject("MovableObjectSpawner").AddComponent<MovableObjectSpawner>();
            // The spawner's list holds the bear and scarf templates so it can make them by name.
            EngineHost.SetSerializedField(spawner, "_objects", new List<MovableObject> { bear, Item<ClothMovableObject>("CLOTH_Scarf", prefabs, Vector3.zero, Vector3.one * 0.4f) });

            var apple = Item<MovableObject>("Apple", new GameObject("PROPS").transform, new Vector3(-2, 0, 0), Vector3.one * 0.4f);
            var shelf = Scenery.Slot<SlotDropDetector>(new GameObject("STATIC").transform, "Shelf", new Vector3(2, 1, 0));
            // The apple and shelf get fixed id strings; since each load builds new objects, these
            // ids are what links saved state to the rebuilt ones.
            EngineHost.SetSerializedField(new GameObject("SCENE_SETTINGS").AddComponent<SceneConfig>(), "_sceneObject2Guid", new List<SceneConfig.GameObject2Guid>
            {
                new SceneConfig.GameObject2Guid { sceneObject = apple, guid = "6f1d2a40-31c5-4b8e-9a27-d3e0b5c81f94" },
                new SceneConfig.GameObject2Guid { sceneObject = shelf, guid = "b2c74e19-8d03-4f6a-a5e1-0c9f3d27b858" }
            });
        }

        private static T Item<T>(string name, Transform parent, Vector3 position, Vector3 size) where T : MovableObject
        {
            var item = new GameObject(name);
            // Kept inactive so MovableObject is added only once its Collision and Graphics
            // children exist.
            item.SetActive(false);
            item.transform.SetParent(parent, false);
            item.transform.position = position;
            var box = Scenery.Child(item.transform, "Collision").AddComponent<BoxCollider>();
            box.size = size;
            // The centre at half the height puts the box's bottom on the pivot: the 1-high bear
            // box spans y 0 to 1.
            box.center = new Vector3(0, size.y / 2, 0);
            Scenery.Child(item.transform, "Graphics");
            var movable = item.AddComponent<T>();
            item.SetActive(true);
            return movable;
        }
    }
}
