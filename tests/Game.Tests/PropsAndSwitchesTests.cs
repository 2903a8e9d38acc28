using System.Collections.Generic;
using System.Linq;
using DRARITEC;
using DRARITEC.Audio;
using DRARITEC.Bears3;
using DRARITEC.Bears3.Location;
using DRARITEC.Manipulation;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Drop;
using Newtonsoft.Json;
using TORROZO.Helpers;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>
    /// Small props of the locations (taps, toggles, timers, switches, self-hiding helpers), built
    /// in a location of the booted game as its scene holds them and played with touches.
    /// </summary>
    public class PropsAndSwitchesTests
    {
        [Fact]
        public void TappedPropsRunTheirActionOrPlayTheirSound()
        {
            Scenery.GoToLocation();
            var clickable = EngineHost.CreateFromJson(@"{ ""name"": ""Button"", ""position"": [-1, 0.5, -1],
                ""components"": [ { ""type"": ""UnityEngine.BoxCollider"" }, { ""type"": ""QuabeVia.Manipulation.Object.ClickableObject"", ""fields"": { ""_action"": {
                    ""_persistentCalls"": [ { ""_target"": { ""ref"": """", ""component"": ""QuabeVia.Manipulation.Object.ClickableObject"" },
                        ""_methodName"": ""ChangeActive"", ""_mode"": ""Object"", ""_objectArgument"": { ""ref"": ""Lamp"" } } ] } } } ],
                ""children"": [ { ""name"": ""Lamp"", ""active"": false } ] }");
            var bell = new GameObject("Bell");
            bell.transform.position = new Vector3(1.5f, 0.5f, -1);
            bell.AddComponent<BoxCollider>();
            EngineHost.SetSerializedField(bell.AddComponent<ClickSound>(), "_sound", Sound.tv_switch_01);
            GameHost.Run(0.5f);

            Tap(clickable.transform.position);
            Assert.True(clickable.transform.Find("Lamp").gameObject.activeSelf);
            Tap(clickable.transform.position);
            Assert.False(clickable.transform.Find("Lamp").gameObject.activeSelf);
            Tap(bell.transform.position);
            Assert.True(Sound.tv_switch_01.IsPlaying());
        }

        [Fact]
        public void TheTumblerFlipsItsAnimationsAndItsItemsEachToggle()
        {
            Scenery.GoToLocation();
            var lever = EngineHost.CreateFromJson(@"{ ""name"": ""Lever"", ""components"": [ { ""type"": ""UnityEngine.Animator"" }, { ""type"": ""Tumbler"", ""fields"": {
                    ""animators_triggers"": [ { ""_animator"": { ""ref"": """" }, ""_trigger_name"": ""Flip"" } ], ""activatable_items"": [ { ""ref"": ""Lamp"" } ] } } ],
                ""children"": [ { ""name"": ""Lamp"", ""active"": false, ""components"": [ { ""type"": ""DRARITEC.ActivatableObject"" } ] } ] }");
            var animator = Flip(lever);
            var tumbler = lever.GetComponent<Tumbler>();
            var lamp = lever.transform.Find("Lamp").gameObject;
            GameHost.Run(0.5f);

            tumbler.Toggle();
            GameHost.Run(0.2f);
            Assert.True(lamp.activeSelf && tumbler.IsActive());
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Down"));
            tumbler.Toggle();
            GameHost.Run(0.2f);
            Assert.False(lamp.activeSelf || tumbler.IsActive());
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Up"));
        }

        [Fact]
        public void ASlotsLampShowsOnWhileItHoldsSomething()
        {
            Scenery.GoToLocation();
            var fuse = Scenery.Spawner(Part("Apple")).Spawn("Apple", new Vector3(-2, 0, 1));
            var box = new GameObject("FuseBox");
            box.SetActive(false);
            var slot = Scenery.Slot<SlotDropDetector>(box.transform, "Socket", new Vector3(1, 0.3f, -1));
            var on = Scenery.Child(box.transform, "On");
            var off = Scenery.Child(box.transform, "Off");
            EngineHost.SetSerializedField(box.AddComponent<ToggleObject>(), "_elements", new List<Element> { new Element { obj = slot, stateOn = on, stateOff = off } });
            box.SetActive(true);
            GameHost.Run(0.5f);
            Assert.True(off.activeSelf && !on.activeSelf);

            GameHost.Drag(fuse.transform.position + Vector3.up * 0.15f, slot.transform.position);
            Assert.True(on.activeSelf && !off.activeSelf);
            GameHost.Drag(fuse.transform.position + Vector3.up * 0.15f, new Vector3(-2, 0, 1));
            Assert.True(off.activeSelf && !on.activeSelf);
        }

        [Fact]
        public void TheDiggingSpotTakesItemsOnlyOnceTheShovelHasDug()
        {
            Scenery.GoToLocation();
            var seed = Scenery.Spawner(Part("Apple")).Spawn("Apple", new Vector3(-2, 0, 1));
            var spot = new GameObject("DigSpot");
            spot.SetActive(false);
            var hole = Scenery.Slot<SlotDropDetector>(spot.transform, "Hole", new Vector3(1, 0.2f, -1));
            var dig = spot.AddComponent<Dig>();
            EngineHost.SetSerializedField(dig, "_slots", new[] { hole });
            spot.SetActive(true);
            GameHost.Run(0.5f);

            GameHost.Drag(seed.transform.position + Vector3.up * 0.15f, hole.transform.position);
            Assert.Null(hole.AttachedMovableObject);
            Assert.False(dig.IsHintComplete());
            // The shovel's use calls AttachShowel, as its event in the scene does.
            dig.AttachShowel();
            GameHost.Drag(seed.transform.position + Vector3.up * 0.15f, hole.transform.position);
            Assert.Same(seed, hole.AttachedMovableObject);
            Assert.True(dig.IsHintComplete());
        }

        [Fact]
        public void DoughLeftInTheOvenForItsTimeComesOutBaked()
        {
            Scenery.GoToLocation();
            var prefab = Part("Dough");
            var raw = Scenery.Child(prefab.transform.Find("Graphics"), "Raw");
            var baked = Scenery.Child(prefab.transform.Find("Graphics"), "Baked");
            baked.SetActive(false);
            var container = prefab.gameObject.AddComponent<ObjectContainer>();
            EngineHost.SetSerializedField(container, "_inavtiveObject", raw);
            EngineHost.SetSerializedField(container, "_activeObject", baked);
            var dough = Scenery.Spawner(prefab).Spawn("Dough", new Vector3(-2, 0, 1));
            var oven = new GameObject("Oven");
            oven.SetActive(false);
            var tray = Scenery.Slot<SlotDropDetector>(oven.transform, "Tray", new Vector3(1, 0.3f, -1));
            EngineHost.SetSerializedField(tray, "_forceAcceptList", new List<string> { "Dough" });
            tray.gameObject.AddComponent<TimerEventController>().Time = 2;
            tray.gameObject.AddComponent<ObjectContainerSwitcher>();
            oven.SetActive(true);
            GameHost.Run(0.5f);

            GameHost.Drag(dough.transform.position + Vector3.up * 0.15f, tray.transform.position);
            Assert.Same(dough, tray.AttachedMovableObject);
            Assert.False(dough.GetComponent<ObjectContainer>().IsActive());
            GameHost.Run(1.5f);
            Assert.True(dough.GetComponent<ObjectContainer>().IsActive());
            Assert.False(dough.transform.Find("Graphics/Raw").gameObject.activeSelf);
        }

        [Fact]
        public void CharactersLeftInAZoneGoBackToThePanelWhenTheLocationIsLeft()
        {
            Scenery.GoToLocation();
            var bearPrefab = Scenery.Prefab<CharacterMovableObject>("CHA_Bear", new Vector3(1, 2, 1));
            Scenery.Slot<MouthSlotDropDetector>(bearPrefab.transform, "Mouth", new Vector3(0, 1.5f, 0));
            var bear = Scenery.Spawner(bearPrefab).Spawn("CHA_Bear", new Vector3(-2, 0, 0));
            var zone = new GameObject("Sofa");
            zone.SetActive(false);
            zone.transform.position = new Vector3(2, 0, 0);
            var bounds = zone.AddComponent<BoundParentCollider>();
            EngineHost.SetSerializedField(bounds, "_cube", new Cube(new Vector3(2, 4, 2), new Vector3(0, 2, 0)));
            EngineHost.SetSerializedField(bounds, "_parent", zone.transform);
            zone.AddComponent<ReturnToPanel>();
            zone.SetActive(true);
            new GameObject("StaticReference").AddComponent<StaticObjectReference>();
            GameHost.Run(0.5f);
            GameHost.Drag(bear.transform.position + Vector3.up, zone.transform.position);
            Assert.False(bear.WasDroppedToPanel);

            Object.FindObjectOfType<SceneController>().LoadScene("Main", null);
            Assert.True(bear.WasDroppedToPanel);
        }

        [Fact]
        public void HelpersHideOrShowTheirObjectsByTimeSceneAndCamera()
        {
            Scenery.GoToLocation();
            var popup = new GameObject("Popup");
            popup.SetActive(false);
            popup.AddComponent<TimeoutDisable>().Time = 1;
            popup.SetActive(true);
            var bubble = new GameObject("Bubble");
            EngineHost.SetSerializedField(bubble.AddComponent<DisableGameObject>(), "_disableDelay", 1f);
            bubble.GetComponent<DisableGameObject>().Disable();
            var stars = new GameObject("Stars");
            var sceneWatcher = new GameObject("SceneWatcher");
            sceneWatcher.SetActive(false);
            var onScene = sceneWatcher.AddComponent<ActiveOnScene>();
            EngineHost.SetSerializedField(onScene, "_gameObject", stars);
            EngineHost.SetSerializedField(onScene, "_sceneNames", new[] { Scenes.LOC_Pirates });
            EngineHost.SetSerializedField(onScene, "enable", true);
            sceneWatcher.SetActive(true);
            Scenery.Child(Camera.main.transform, "Bounds").AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
            var bush = new GameObject("Bush");
            bush.SetActive(false);
            bush.AddComponent<BoxCollider>();
            var leaves = Scenery.Child(bush.transform, "Leaves");
            bush.AddComponent<EnabligObject>();
            bush.SetActive(true);
            GameHost.Run(0.5f);
            Assert.True(popup.activeSelf && bubble.activeSelf && leaves.activeSelf);
            Assert.False(stars.activeSelf);

            bush.transform.position = Camera.main.transform.position;
            GameHost.Run(1);
            Assert.False(popup.activeSelf || bubble.activeSelf || leaves.activeSelf);
            Object.DontDestroyOnLoad(stars);
            Object.DontDestroyOnLoad(sceneWatcher);
            SceneManager.LoadScene("LOC_Pirates");
            GameHost.Run(0.2f);
            Assert.True(stars.activeSelf);
        }

        private static MovableObject Part(string name)
        {
            var part = Scenery.Prefab<MovableObject>(name, new Vector3(0.3f, 0.3f, 0.3f));
            part.gameObject.AddComponent<Rigidbody>();
            return part;
        }

        /// <summary>An animator that goes from Up to Down and back on each "Flip" trigger.</summary>
        private static Animator Flip(GameObject owner)
        {
            var animator = owner.GetComponent<Animator>() ?? owner.AddComponent<Animator>();
            var controller = new RuntimeAnimatorController();
            JsonConvert.PopulateObject(@"{ ""parameters"": [ { ""name"": ""Flip"", ""type"": ""Trigger"" } ], ""layers"": [ { ""states"": [
                { ""name"": ""Up"", ""transitions"": [ { ""to"": ""Down"", ""conditions"": [ { ""parameter"": ""Flip"", ""mode"": ""If"" } ] } ] },
                { ""name"": ""Down"", ""transitions"": [ { ""to"": ""Up"", ""conditions"": [ { ""parameter"": ""Flip"", ""mode"": ""If"" } ] } ] } ] } ] }", controller);
            animator.runtimeAnimatorController = controller;
            return animator;
        }

        private static void Tap(Vector3 at)
        {
            EngineHost.TouchDown(0, Camera.main.WorldToScreenPoint(at));
            GameHost.Run(0.1f);
            EngineHost.TouchUp(0);
            GameHost.Run(0.1f);
        }
    }
}
