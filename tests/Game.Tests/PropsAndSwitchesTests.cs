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
    /// <summary>Small props (taps, slots' props, timers, switches, helpers), built in a location of the booted game.</summary>
    public class PropsAndSwitchesTests
    {
        [Fact]
        public void ATappedLeverFlipsItsTumblerAndATappedBellRings()
        {
            Scenery.GoToLocation();
            // The lever's tap action is the tumbler's Toggle, which flips the lever's animation and the lamp.
            var lever = EngineHost.CreateFromJson(@"{ ""name"": ""Lever"", ""position"": [-1, 0.5, -1], ""components"": [
                { ""type"": ""UnityEngine.BoxCollider"" }, { ""type"": ""UnityEngine.Animator"" },
                { ""type"": ""QuabeVia.Manipulation.Object.ClickableObject"", ""fields"": { ""_action"": { ""_persistentCalls"": [
                    { ""_target"": { ""ref"": """", ""component"": ""Tumbler"" }, ""_methodName"": ""Toggle"", ""_mode"": ""Void"" } ] } } },
                { ""type"": ""Tumbler"", ""fields"": { ""animators_triggers"": [ { ""_animator"": { ""ref"": """" }, ""_trigger_name"": ""Flip"" } ],
                    ""activatable_items"": [ { ""ref"": ""Lamp"" } ] } } ],
                ""children"": [ { ""name"": ""Lamp"", ""active"": false, ""components"": [ { ""type"": ""DRARITEC.ActivatableObject"" } ] } ] }");
            var animator = lever.GetComponent<Animator>();
            animator.runtimeAnimatorController = Controller(@"{ ""parameters"": [ { ""name"": ""Flip"", ""type"": ""Trigger"" } ], ""layers"": [ { ""states"": [
                { ""name"": ""Up"", ""transitions"": [ { ""to"": ""Down"", ""conditions"": [ { ""parameter"": ""Flip"", ""mode"": ""If"" } ] } ] },
                { ""name"": ""Down"", ""transitions"": [ { ""to"": ""Up"", ""conditions"": [ { ""parameter"": ""Flip"", ""mode"": ""If"" } ] } ] } ] } ] }");
            var lamp = lever.transform.Find("Lamp").gameObject;
            var bell = new GameObject("Bell");
            bell.transform.position = new Vector3(1.5f, 0.5f, -1);
            bell.AddComponent<BoxCollider>();
            Set(bell.AddComponent<ClickSound>(), "_sound", Sound.tv_switch_01);
            GameHost.Run(0.5f);

            Tap(lever.transform.position);
            Assert.True(lamp.activeSelf && animator.GetCurrentAnimatorStateInfo(0).IsName("Down"));
            Tap(lever.transform.position);
            Assert.True(!lamp.activeSelf && animator.GetCurrentAnimatorStateInfo(0).IsName("Up"));
            Tap(bell.transform.position);
            Assert.True(Sound.tv_switch_01.IsPlaying());
        }

        [Fact]
        public void ASlotsLampShowsOnWhileItHoldsSomething()
        {
            Scenery.GoToLocation();
            var fuse = Scenery.Spawner(Part("Apple")).Spawn("Apple", new Vector3(-2, 0, 1));
            var box = Inactive("FuseBox");
            var slot = Scenery.Slot<SlotDropDetector>(box.transform, "Socket", new Vector3(1, 0.3f, -1));
            var on = Scenery.Child(box.transform, "On");
            var off = Scenery.Child(box.transform, "Off");
            Set(box.AddComponent<ToggleObject>(), "_elements", new List<Element> { new Element { obj = slot, stateOn = on, stateOff = off } });
            box.SetActive(true);
            GameHost.Run(0.5f);
            Assert.True(off.activeSelf && !on.activeSelf);

            DragItem(fuse, slot.transform.position);
            Assert.True(on.activeSelf && !off.activeSelf);
            DragItem(fuse, new Vector3(-2, 0, 1));
            Assert.True(off.activeSelf && !on.activeSelf);
        }

        [Fact]
        public void TheDiggingSpotTakesItemsOnlyOnceTheShovelHasDug()
        {
            Scenery.GoToLocation();
            var seed = Scenery.Spawner(Part("Apple")).Spawn("Apple", new Vector3(-2, 0, 1));
            var spot = Inactive("DigSpot");
            var hole = Scenery.Slot<SlotDropDetector>(spot.transform, "Hole", new Vector3(1, 0.2f, -1));
            var dig = spot.AddComponent<Dig>();
            Set(dig, "_slots", new[] { hole });
            spot.SetActive(true);
            GameHost.Run(0.5f);

            DragItem(seed, hole.transform.position);
            Assert.Null(hole.AttachedMovableObject);
            Assert.False(dig.IsHintComplete());
            // The shovel's use calls AttachShowel, as its event in the scene does.
            dig.AttachShowel();
            DragItem(seed, hole.transform.position);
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
            Set(container, "_inavtiveObject", raw);
            Set(container, "_activeObject", baked);
            var dough = Scenery.Spawner(prefab).Spawn("Dough", new Vector3(-2, 0, 1));
            var oven = Inactive("Oven");
            var tray = Scenery.Slot<SlotDropDetector>(oven.transform, "Tray", new Vector3(1, 0.3f, -1));
            Set(tray, "_forceAcceptList", new List<string> { "Dough" });
            tray.gameObject.AddComponent<TimerEventController>().Time = 2;
            tray.gameObject.AddComponent<ObjectContainerSwitcher>();
            oven.SetActive(true);
            GameHost.Run(0.5f);

            DragItem(dough, tray.transform.position);
            Assert.Same(dough, tray.AttachedMovableObject);
            Assert.False(dough.GetComponent<ObjectContainer>().IsActive());
            GameHost.Run(1.5f);
            Assert.True(dough.GetComponent<ObjectContainer>().IsActive());
        }

        [Fact]
        public void HelpersHideOrShowTheirObjectsByTimeSceneAndCamera()
        {
            Scenery.GoToLocation();
            var popup = Inactive("Popup");
            popup.AddComponent<TimeoutDisable>().Time = 1;
            popup.SetActive(true);
            var bubble = new GameObject("Bubble");
            Set(bubble.AddComponent<DisableGameObject>(), "_disableDelay", 1f);
            bubble.GetComponent<DisableGameObject>().Disable();
            var stars = new GameObject("Stars");
            var sceneWatcher = Inactive("SceneWatcher");
            var onScene = sceneWatcher.AddComponent<ActiveOnScene>();
            Set(onScene, "_gameObject", stars);
            Set(onScene, "_sceneNames", new[] { Scenes.LOC_Pirates });
            Set(onScene, "enable", true);
            sceneWatcher.SetActive(true);
            Scenery.Child(Camera.main.transform, "Bounds").AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
            var bush = Inactive("Bush");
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

        [Fact]
        public void AChestOpensAndClosesOnTapsUnlessItIsStillToBeBought()
        {
            Scenery.GoToLocation();
            var apple = Scenery.Spawner(Part("Apple")).Spawn("Apple", new Vector3(-2, 0, 1));
            var chest = Chest(new Vector3(1, 0.3f, -1), new List<string>());
            var locked = Chest(new Vector3(-1.5f, 0.3f, -2), new List<string> { "LOC_Track" });
            var inside = chest.GetComponentInChildren<SlotDropDetector>();
            GameHost.Run(0.5f);

            Tap(chest.transform.position);
            Assert.True(chest.IsOpened && chest.GetComponent<Animator>().GetBool("IsOpened"));
            DragItem(apple, inside.transform.position);
            Assert.Same(apple, inside.AttachedMovableObject);
            Tap(chest.transform.position);
            Assert.False(chest.IsOpened || chest.GetComponent<Animator>().GetBool("IsOpened"));
            Assert.False(apple.GetComponentInChildren<BoxCollider>().enabled);
            Tap(locked.transform.position);
            Assert.False(locked.IsOpened || locked.GetComponent<Animator>().GetBool("IsOpened"));
        }

        private static OpenCloseController Chest(Vector3 position, List<string> toBuy)
        {
            var chest = Inactive("Chest");
            chest.transform.position = position;
            chest.AddComponent<BoxCollider>().size = new Vector3(0.8f, 0.6f, 0.8f);
            var animator = chest.AddComponent<Animator>();
            Set(AddGameComponent(chest, "DRARITEC.Manipulation.Switch.AnimationOpenCloseSwitch"), "_animator", animator);
            Scenery.Slot<SlotDropDetector>(chest.transform, "Inside", new Vector3(1, 0, 0));
            var controller = chest.AddComponent<OpenCloseController>();
            Set(controller, "_objectsBuy", toBuy);
            chest.SetActive(true);
            animator.runtimeAnimatorController = Controller(@"{ ""parameters"": [ { ""name"": ""IsOpened"", ""type"": ""Bool"" } ], ""layers"": [ { ""states"": [ { ""name"": ""Closed"" }, { ""name"": ""Opened"" } ] } ] }");
            return controller;
        }

        [Fact]
        public void TheSmokeMachineSmokesWhenSwitchedOnAndIsStillOnNextTime()
        {
            Scenery.GoToLocation();
            var machine = SmokeMachine();
            var smoke = machine.GetComponentInChildren<ParticleSystem>();
            GameHost.Run(0.5f);
            Assert.False(smoke.isPlaying);

            Tap(machine.transform.position);
            Assert.True(smoke.isPlaying);
            Assert.Equal(1, PlayerPrefs.GetInt("SmokeMachine"));
            Object.Destroy(machine);
            var next = SmokeMachine();
            GameHost.Run(0.5f);
            Assert.True(next.GetComponentInChildren<ParticleSystem>().isPlaying);
        }

        /// <summary>A smoke machine switched by taps, as the scene has it.</summary>
        private static GameObject SmokeMachine()
        {
            var machine = Inactive("SmokeMachine");
            machine.transform.position = new Vector3(1, 0.5f, -1);
            machine.AddComponent<BoxCollider>();
            var smoke = Scenery.Child(machine.transform, "Smoke").AddComponent<ParticleSystem>();
            Set(smoke, "_playOnAwake", false);
            Set(AddGameComponent(machine, "DRARITEC.Manipulation.Switch.SmokeMachine"), "_particles", new[] { smoke });
            Set(machine.AddComponent<TapActivating>(), "_activatable", machine);
            machine.SetActive(true);
            return machine;
        }

        [Fact]
        public void TheFittingEffectPlaysOncePerSwitchOneAfterAnother()
        {
            Scenery.GoToLocation();
            var machine = Inactive("Mirror");
            var animator = machine.AddComponent<Animator>();
            animator.runtimeAnimatorController = Controller(@"{ ""parameters"": [ { ""name"": ""ShowEffect"", ""type"": ""Trigger"" } ], ""layers"": [ { ""states"": [
                { ""name"": ""Idle"", ""transitions"": [ { ""to"": ""Effect"", ""conditions"": [ { ""parameter"": ""ShowEffect"", ""mode"": ""If"" } ] } ] },
                { ""name"": ""Effect"", ""length"": 0.2, ""transitions"": [ { ""to"": ""Idle"", ""hasExitTime"": true } ] } ] } ] }");
            var sparkles = Scenery.Child(machine.transform, "Sparkles").AddComponent<ParticleSystem>();
            sparkles.gameObject.SetActive(false);
            var chime = machine.AddComponent<AudioSource>();
            chime.clip = Resources.Load<AudioClip>("Audio/Sounds/tv_switch_01");
            var effect = AddGameComponent(machine, "DRARITEC.Manipulation.Switch.AnimationEffectMachine");
            Set(effect, "_animator", animator);
            Set(effect, "_particleSystems", new[] { sparkles });
            Set(effect, "_firstAudioEffects", new[] { chime });
            machine.SetActive(true);
            GameHost.Run(0.5f);

            // Two fittings in a row; the clip's events come as the engine sends them, by name.
            machine.SendMessage("Switch");
            machine.SendMessage("Switch");
            GameHost.Run(0.1f);
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Effect"));
            machine.SendMessage("OnAnimationEvent");
            GameHost.Run(0.6f);
            Assert.True(sparkles.gameObject.activeSelf && sparkles.isPlaying && chime.isPlaying);
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"));
            machine.SendMessage("OnAnimationEnd");
            GameHost.Run(0.1f);
            Assert.False(sparkles.gameObject.activeSelf);
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Effect"));
        }

        [Fact]
        public void ATapPlaysTheAnimationWithItsSparksButNotAgainWhilePlaying()
        {
            Scenery.GoToLocation();
            var sparks = Scenery.Child(Scenery.Prefabs, "Sparks");
            sparks.AddComponent<ParticleSystem>();
            var drum = Inactive("Drum");
            drum.transform.position = new Vector3(1, 0.5f, -1);
            drum.AddComponent<BoxCollider>();
            var animator = drum.AddComponent<Animator>();
            animator.runtimeAnimatorController = Controller(@"{ ""layers"": [ { ""states"": [ { ""name"": ""Idle"" },
                { ""name"": ""Play"", ""length"": 1, ""transitions"": [ { ""to"": ""Idle"", ""hasExitTime"": true } ] } ] } ] }");
            var tap = AddGameComponent(drum, "DRARITEC.Manipulation.Tap.PlayAnimationTapDetector");
            Set(tap, "_animator", animator);
            Set(tap, "_particlesPrefab", sparks);
            Set(tap, "_particlesPivot", Scenery.Child(drum.transform, "Top").transform);
            Set(tap, "_sound", Sound.tv_switch_01);
            drum.SetActive(true);
            GameHost.Run(0.5f);

            Tap(drum.transform.position);
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Play") && Sound.tv_switch_01.IsPlaying());
            Tap(drum.transform.position);
            Assert.Single(Object.FindObjectsOfType<ParticleSystem>());
            GameHost.Run(1);
            Tap(drum.transform.position);
            Assert.Equal(2, Object.FindObjectsOfType<ParticleSystem>().Length);
        }

        [Fact]
        public void ATapOnADressStillToBeMadeShowsWhatItIsMadeOfUntilTheTrayHides()
        {
            Scenery.GoToLocation();
            var icon = LockedDressIcon(out var fabric, out var panel);
            var hint = panel.GetComponent<CraftPanelHint>();

            // What the event system calls on a tap (the tray's layout gives its icons no place on screen).
            icon.OnPointerUp(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
            Assert.True(hint.CraftHolder.activeSelf);
            Assert.Same(fabric, hint.CraftIcon.sprite);
            Assert.Equal(icon.transform.position.x, hint.CraftHolder.transform.position.x);
            Object.FindObjectOfType<DRARITEC.UI.GameplayInterface>().GetComponentInChildren<DRARITEC.UI.Panels>(true).ChangeVisible();
            Assert.False(hint.CraftHolder.activeSelf);
        }

        [Fact]
        public void ACharacterScannedInItsDressUnlocksTheDressOnceTheScanEnds()
        {
            Scenery.GoToLocation();
            var icon = LockedDressIcon(out _, out _);
            var bearPrefab = Scenery.Prefab<CharacterMovableObject>("CHA_Bear", new Vector3(1, 2, 1));
            Scenery.Slot<MouthSlotDropDetector>(bearPrefab.transform, "Mouth", new Vector3(0, 1.5f, 0));
            var body = Scenery.Slot<ClothDropDetector>(bearPrefab.transform, "Body", new Vector3(0, 1, 0));
            Set(body, "_baseCloth", Scenery.Prefabs.Find("Dress").GetComponent<ClothMovableObject>());
            Set(body, "_body", bearPrefab.transform.Find("Graphics").gameObject.AddComponent<SkinnedMeshRenderer>());
            var bear = Scenery.Spawner(bearPrefab, (MovableObject)icon.MovableObject).Spawn("CHA_Bear", new Vector3(-2, 0, 0));
            var scanner = Inactive("Scanner");
            var slot = Scenery.Slot<CharacterSlotDropDetector>(scanner.transform, "Pad", new Vector3(2, 0.5f, 0));
            slot.AcceptedFlags = DRARITEC.Config.ItemType.Character;
            var processor = slot.gameObject.AddComponent<CharacterItemProcessor>();
            processor.Animator = slot.gameObject.AddComponent<Animator>();
            processor.Animator.runtimeAnimatorController = Controller(@"{ ""parameters"": [ { ""name"": ""paused"", ""type"": ""Bool"", ""defaultBool"": true } ], ""layers"": [ { ""states"": [ { ""name"": ""Idle"" } ] } ] }");
            scanner.SetActive(true);
            GameHost.Run(0.5f);

            GameHost.Drag(bear.transform.position + Vector3.up, slot.transform.position);
            Assert.Same(bear, slot.AttachedMovableObject);
            Assert.False(processor.Animator.GetBool("paused"));
            GameHost.Run(1);
            Assert.True(icon.MovableObject.IsDisable);
            // The scan animation sets "paused" again as it ends.
            processor.Animator.SetBool("paused", true);
            GameHost.Run(0.5f);
            Assert.False(icon.MovableObject.IsDisable);
        }

        /// <summary>A dress made from fabric, not yet made, whose locked icon is in the location's cloth tray.</summary>
        private static DRARITEC.UI.PanelIcon LockedDressIcon(out Sprite fabricIcon, out DRARITEC.UI.ClothPanel panel)
        {
            var dressPrefab = Scenery.Prefab<ClothMovableObject>("Dress", new Vector3(0.5f, 0.8f, 0.2f));
            Set(dressPrefab, "_isNeedCraft", true);
            dressPrefab.Body = Scenery.Child(dressPrefab.transform, "Body");
            dressPrefab.SpriteForPanel = dressPrefab.LockedSpriteForPanel = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
            var fabric = Part("Fabric");
            fabricIcon = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
            Set(fabric.gameObject.AddComponent<DRARITEC.UI.CraftComponent>(), "_craftHintIcon", fabricIcon);
            var dress = Scenery.Spawner(dressPrefab, fabric).Spawn("Dress", new Vector3(-2, 0, 1));
            dress.IsDisable = true;
            panel = Object.FindObjectOfType<DRARITEC.UI.GameplayInterface>().GetPanel<DRARITEC.UI.ClothPanel>();
            panel.TryToTransmitMovableObjectFromGame(dress, false);
            GameHost.Run(0.5f);
            return panel.Icons.Single();
        }

        private static MovableObject Part(string name)
        {
            var part = Scenery.Prefab<MovableObject>(name, new Vector3(0.3f, 0.3f, 0.3f));
            part.gameObject.AddComponent<Rigidbody>();
            return part;
        }

        private static RuntimeAnimatorController Controller(string json)
        {
            var controller = new RuntimeAnimatorController();
            JsonConvert.PopulateObject(json, controller);
            return controller;
        }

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

        /// <summary>A finger takes the small item by its middle to a point.</summary>
        private static void DragItem(MovableObject item, Vector3 to)
        {
            GameHost.Drag(item.transform.position + Vector3.up * 0.15f, to);
        }

        private static void Set(Component component, string field, object value)
        {
            EngineHost.SetSerializedField(component, field, value);
        }

        /// <summary>An object built inactive, to be filled before it wakes up, as a scene loads it.</summary>
        private static GameObject Inactive(string name)
        {
            var gameObject = new GameObject(name);
            gameObject.SetActive(false);
            return gameObject;
        }
    }
}
