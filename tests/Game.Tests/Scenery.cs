using Newtonsoft.Json;
using System.Linq;
using DRARITEC;
using DRARITEC.Bears3.Location;
using DRARITEC.Manipulation;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Drop;
using DRARITEC.Manipulation.Generators;
using DRARITEC.Manipulation.Surface;
using DRARITEC.Spawn;
using QuabeVia;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>Scene content for the tests: a location with a floor, item prefabs, slots and the spawner.</summary>
    public static class Scenery
    {
        /// <summary>An inactive holder: what it holds is outside the scene's life, as prefabs are.</summary>
        public static Transform Prefabs { get; private set; }

        /// <summary>
        /// Boots the game, goes to a location and lays a floor under its camera's view; onMap runs on
        /// the map, before the location loads.
        /// </summary>
        public static void GoToLocation(string scene = "LOC_Spaceship", System.Action onMap = null)
        {
            GameHost.Setup();
            GameHost.BootToMain();
            onMap?.Invoke();
            Object.FindObjectOfType<SceneController>().LoadScene(scene, null);
            GameHost.RunUntil(() => SceneManager.GetActiveScene().name == scene, 10);
            GameHost.Run(2.5f);
            Prefabs = new GameObject("Prefabs").transform;
            Prefabs.gameObject.SetActive(false);
            Floor();
        }

        /// <summary>Taps a location on the map; build adds objects to the location as it loads.</summary>
        public static void GoTo(string scene, System.Action build = null)
        {
            System.Action<Scene, LoadSceneMode> onLoaded = (loaded, mode) =>
            {
                if (loaded.name == scene && build != null)
                {
                    build();
                }
            };
            SceneManager.sceneLoaded += onLoaded;
            Object.FindObjectOfType<DRARITEC.UI.MapInterface>().GotoLoc(scene);
            GameHost.RunUntil(() => SceneManager.GetActiveScene().name == scene, 10);
            GameHost.Run(3);
            SceneManager.sceneLoaded -= onLoaded;
        }

        /// <summary>A floor the items stand on, under the location's view.</summary>
        public static void Floor()
        {
            var floor = new GameObject("Floor");
            floor.tag = "Floor";
            var box = floor.AddComponent<BoxCollider>();
            box.center = new Vector3(0, -0.5f, 0);
            box.size = new Vector3(40, 1, 40);
            floor.AddComponent<SurfaceId>();
        }

        /// <summary>An item prefab (outside the scene's life) with its collision box standing on its pivot.</summary>
        public static T Prefab<T>(string name, Vector3 size) where T : MovableObject
        {
            var item = new GameObject(name);
            item.transform.SetParent(Prefabs, false);
            var box = Child(item.transform, "Collision").AddComponent<BoxCollider>();
            box.size = size;
            box.center = new Vector3(0, size.y / 2, 0);
            Child(item.transform, "Graphics");
            return item.AddComponent<T>();
        }

        public static T Slot<T>(Transform owner, string name, Vector3 position) where T : SlotDropDetector
        {
            var slot = Child(owner, name);
            slot.layer = Layers.Drop.LayerIndex;
            slot.transform.localPosition = position;
            var box = slot.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = Vector3.one * 0.4f;
            return slot.AddComponent<T>();
        }

        public static GameObject Child(Transform parent, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent, false);
            return child;
        }

        public static MovableObjectSpawner Spawner(params MovableObject[] prefabs)
        {
            var spawner = Object.FindObjectOfType<MovableObjectSpawner>();
            EngineHost.SetSerializedField(spawner, "_objects", prefabs.ToList());
            return spawner;
        }

        /// <summary>An object built inactive, to be filled before it wakes up, as a scene loads it.</summary>
        public static GameObject Inactive(string name)
        {
            var gameObject = new GameObject(name);
            gameObject.SetActive(false);
            return gameObject;
        }

        public static void Set(Component component, string field, object value)
        {
            EngineHost.SetSerializedField(component, field, value);
        }

        /// <summary>A finger takes the small item by its middle to a point.</summary>
        public static void DragItem(MovableObject item, Vector3 to)
        {
            GameHost.Drag(item.transform.position + Vector3.up * 0.15f, to);
        }

        public static void Tap(Vector3 at)
        {
            EngineHost.TouchDown(0, Camera.main.WorldToScreenPoint(at));
            GameHost.Run(0.1f);
            EngineHost.TouchUp(0);
            GameHost.Run(0.1f);
        }

        /// <summary>Adds a component of a game type the tests can't name (an internal class), as a scene file does.</summary>
        public static Component AddGameComponent(GameObject gameObject, string typeName)
        {
            var type = typeof(MovableObject).Assembly.GetType(typeName);
            return (Component)typeof(GameObject).GetMethod("AddComponent", System.Type.EmptyTypes).MakeGenericMethod(type).Invoke(gameObject, null);
        }

        public static RuntimeAnimatorController Controller(string json)
        {
            var controller = new RuntimeAnimatorController();
            JsonConvert.PopulateObject(json, controller);
            return controller;
        }
    }
}
