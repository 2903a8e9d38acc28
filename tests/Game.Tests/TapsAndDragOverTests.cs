using System.Collections.Generic;
using DRARITEC.Bears3.Location;
using DRARITEC.Manipulation;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Drop;
using DRARITEC.UI;
using Newtonsoft.Json;
using QuabeVia;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Taps on the scene's static objects and an item held over a fire, with a fed finger in a
    /// location of the booted game.
    /// </summary>
    public class TapsAndDragOverTests
    {
        [Fact]
        public void ATapOnACupboardThatIsForSaleOffersItAndATapOnAFreeOneOpensItsShelf()
        {
            EngineHost.SetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
            Scenery.GoToLocation();
            var locked = Cupboard("Locked", new Vector3(-2, 1, 0), "AR_Table");
            var free = Cupboard("Free", new Vector3(2, 1, 0));
            var apple = Scenery.Spawner(Scenery.Prefab<MovableObject>("Apple", Vector3.one * 0.4f)).Spawn("Apple", new Vector3(0, 0, -2));
            GameHost.Run(1);

            Tap(free.transform.position);
            Assert.True(free.IsOpened);
            GameHost.Drag(apple.transform.position + Vector3.up * 0.2f, free.transform.Find("Shelf").position);
            Assert.Same(apple, free.GetComponentInChildren<SlotDropDetector>().AttachedMovableObject);

            Tap(locked.transform.position);
            Assert.False(locked.IsOpened);
            Assert.NotNull(Object.FindObjectOfType<BuyFullVersionWindow>());
        }

        [Fact]
        public void ATapOnThePortalTakesThePlayerToItsLocation()
        {
            Scenery.GoToLocation();
            var portal = new GameObject("Portal");
            portal.transform.position = new Vector3(0, 1, 0);
            portal.AddComponent<BoxCollider>();
            EngineHost.SetSerializedField(portal.AddComponent<Teleport>(), "_nameScene", DRARITEC.Bears3.Scenes.LOC_Track);

            Tap(portal.transform.position);
            GameHost.RunUntil(() => SceneManager.GetActiveScene().name == "LOC_Track", 10);
        }

        [Fact]
        public void ATapPlaysTheAnimationWithItsSparksAndATapWhileItPlaysIsIgnored()
        {
            Scenery.GoToLocation();
            var drum = new GameObject("Drum");
            drum.SetActive(false);
            drum.transform.position = new Vector3(0, 1, 0);
            drum.AddComponent<BoxCollider>();
            var controller = new RuntimeAnimatorController();
            JsonConvert.PopulateObject(@"{ ""layers"": [ { ""defaultState"": ""Idle"", ""states"": [ { ""name"": ""Idle"" }, { ""name"": ""Play"", ""length"": 1, ""transitions"": [ { ""to"": ""Idle"", ""hasExitTime"": true, ""exitTime"": 1 } ] } ] } ] }", controller);
            var animator = drum.AddComponent<Animator>();
            animator.runtimeAnimatorController = controller;
            var type = typeof(MovableObject).Assembly.GetType("DRARITEC.Manipulation.Tap.PlayAnimationTapDetector");
            var tap = (Component)typeof(GameObject).GetMethod("AddComponent", System.Type.EmptyTypes).MakeGenericMethod(type).Invoke(drum, null);
            EngineHost.SetSerializedField(tap, "_animator", animator);
            EngineHost.SetSerializedField(tap, "_particlesPrefab", Scenery.Child(Scenery.Prefabs, "Sparks"));
            EngineHost.SetSerializedField(tap, "_particlesPivot", drum.transform);
            drum.SetActive(true);
            GameHost.Run(0.5f);

            Tap(drum.transform.position);
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Play"));
            Tap(drum.transform.position);
            Assert.Single(Object.FindObjectsOfType<Transform>(), t => t.name.StartsWith("Sparks"));
        }

        [Fact]
        public void TheExtinguisherHeldOverTheFirePutsItOut()
        {
            Scenery.GoToLocation();
            var fire = Scenery.Child(Scenery.Prefabs, "Fire");
            fire.layer = Layers.Drag.LayerIndex;
            fire.AddComponent<BoxCollider>().size = Vector3.one;
            fire.AddComponent<ParticleSystem>();
            var fireScript = fire.AddComponent<Fire>();
            EngineHost.SetSerializedField(fireScript, "_sizeFire", new MinMaxParams { Min = 1, Max = 1 });
            EngineHost.SetSerializedField(fireScript, "_deltaSizeFire", 0.1f);
            EngineHost.SetSerializedField(fireScript, "_foamAcceptList", new List<string> { "FireExtinguisher" });
            var place = new GameObject("Hearth");
            place.transform.position = new Vector3(2, 0.5f, 0);
            var controller = new GameObject("Fires");
            controller.SetActive(false);
            EngineHost.SetSerializedField(controller.AddComponent<FireController>(), "_fireGo", fire);
            EngineHost.SetSerializedField(controller.GetComponent<FireController>(), "_positionFire", new[] { place });
            controller.SetActive(true);
            var extinguisher = Scenery.Prefab<MovableObject>("FireExtinguisher", new Vector3(0.3f, 0.6f, 0.3f));
            Scenery.Child(extinguisher.transform, "Foam").AddComponent<ParticleSystem>();
            extinguisher = Scenery.Spawner(extinguisher).Spawn("FireExtinguisher", new Vector3(-2, 0, -1));
            GameHost.Run(1);
            controller.GetComponent<FireController>().CreateObject(60);

            Vector2 over = Camera.main.WorldToScreenPoint(place.transform.position);
            EngineHost.TouchDown(0, Camera.main.WorldToScreenPoint(extinguisher.transform.position + Vector3.up * 0.3f));
            for (int i = 0; i < 30; i++)
            {
                EngineHost.TouchMove(0, over + new Vector2(i % 2, 0));
                EngineHost.Step(GameHost.FrameTime);
            }
            EngineHost.TouchUp(0);
            GameHost.Run(1);

            Assert.Equal(new Vector3(-1000, -1000, -1000), GameObject.Find("Fire_FX").transform.position);
            Assert.False(extinguisher.GetComponentInChildren<ParticleSystem>().isPlaying);
        }

        /// <summary>A cupboard with a shelf inside, closed, opened by a tap once every listed purchase is owned.</summary>
        private static OpenCloseController Cupboard(string name, Vector3 position, params string[] purchases)
        {
            var cupboard = new GameObject(name);
            cupboard.SetActive(false);
            cupboard.transform.position = position;
            cupboard.AddComponent<BoxCollider>().size = new Vector3(1, 1, 0.2f);
            var shelf = Scenery.Slot<SlotDropDetector>(cupboard.transform, "Shelf", new Vector3(0, 0, 0.5f));
            var controller = cupboard.AddComponent<OpenCloseController>();
            EngineHost.SetSerializedField(controller, "_objectsBuy", new List<string>(purchases));
            cupboard.SetActive(true);
            return controller;
        }

        private static void Tap(Vector3 at)
        {
            EngineHost.TouchDown(0, Camera.main.WorldToScreenPoint(at));
            GameHost.Run(0.1f);
            EngineHost.TouchUp(0);
            GameHost.Run(0.2f);
        }
    }
}
