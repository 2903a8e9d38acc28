/*
 * Tests small location props of the booted game, one prop per test. Each test first moves to a
 * location, then builds its objects from JSON or under inactive parents, and fills private
 * serialized fields by name through Scenery.Set. The objects are activated only once their fields
 * are in place. Taps, drags, direct calls or SendMessage drive the props, while GameHost.Run
 * advances game time between steps, and the assertions read the resulting active flags, animator
 * states, sounds and attachments. The private builders Chest, SmokeMachine, LockedDressIcon and
 * Part assemble objects that are used by several tests or repeated within one.
 */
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
        /// <summary>
        /// Two taps on the lever should move both the lamp and the animator: the first tap goes Up
        /// to Down with the lamp shown, and the second goes back to Up with the lamp hidden. A last
        /// tap on the bell checks its sound.
        /// </summary>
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
            // Both states are joined by the same Flip trigger, one transition in each direction,
            // so every trigger moves the animator to the other state. Up is listed first and is
            // the state the second tap must return to.
            animator.runtimeAnimatorController = Scenery.Controller(@"{ ""parameters"": [ { ""name"": ""Flip"", ""type"": ""Trigger"" } ], ""layers"": [ { ""states"": [
                { ""name"": ""Up"", ""transitions"": [ { ""to"": ""Down"", ""conditions"": [ { ""parameter"": ""Flip"", ""mode"": ""If"" } ] } ] },
                { ""name"": ""Down"", ""transitions"": [ { ""to"": ""Up"", ""conditions"": [ { ""parameter"": ""Flip"", ""mode"": ""If"" } ] } ] } ] } ] }");
            // The Lamp child is built inactive, so the first Toggle has to show it.
            var lamp = lever.transform.Find("Lamp").gameObject;
            var bell = new GameObject("Bell");
            bell.transform.position = new Vector3(1.5f, 0.5f, -1);
            bell.AddComponent<BoxCollider>();
            // The bell's _sound is the same Sound.tv_switch_01 value that the final assertion asks
            // about.
            Scenery.Set(bell.AddComponent<ClickSound>(), "_sound", Sound.tv_switch_01);
            GameHost.Run(0.5f);

            Scenery.Tap(lever.transform.position);
            Assert.True(lamp.activeSelf && animator.GetCurrentAnimatorStateInfo(0).IsName("Down"));
            Scenery.Tap(lever.transform.position);
            Assert.True(!lamp.activeSelf && animator.GetCurrentAnimatorStateInfo(0).IsName("Up"));
            Scenery.Tap(bell.transform.position);
            Assert.True(Sound.tv_switch_01.IsPlaying());
        }

        /// <summary>
        /// The girl's own GameObject must stay active on every tap. Only her collider and skinned
        /// mesh renderer are expected to switch, together: shown, then hidden, then shown.
        /// </summary>
        [Fact]
        public void EachTapOnTheSwitchShowsOrHidesTheGirlWhoStaysInTheScene()
        {
            Scenery.GoToLocation();
            var girl = Scenery.Inactive("Girl");
            girl.transform.position = new Vector3(2, 0.5f, -1);
            var body = girl.AddComponent<BoxCollider>();
            var mesh = Scenery.Child(girl.transform, "Mesh").AddComponent<SkinnedMeshRenderer>();
            // The component is added while the girl is inactive and before her collider and mesh
            // exist elsewhere, so it sees them when she is activated on the next line.
            girl.AddComponent<TzypaGirlActivatableObject>();
            girl.SetActive(true);
            var button = new GameObject("Switch");
            button.transform.position = new Vector3(-1, 0.5f, -1);
            button.AddComponent<BoxCollider>();
            // The switch's _activatable target is the girl's GameObject itself.
            Scenery.Set(button.AddComponent<TapActivating>(), "_activatable", girl);
            GameHost.Run(0.5f);

            foreach (var shown in new[] { true, false, true })
            {
                Scenery.Tap(button.transform.position);
                Assert.True(girl.activeSelf);
                Assert.Equal(shown, body.enabled && mesh.enabled);
            }
        }

        [Fact]
        public void ATapOnTheRadiosKnobTurnsTheRadioOnAndOff()
        {
            Scenery.GoToLocation();
            // Radio description: the ActiveStateSwitch's _targets list holds only the Music child,
            // which starts inactive. The Knob child holds the only collider and the TapDetector.
            var radio = EngineHost.CreateFromJson(@"{ ""name"": ""Radio"", ""position"": [0, 0.5, -1], ""components"": [
                { ""type"": ""DRARITEC.Manipulation.Switch.ActiveStateSwitch"", ""fields"": { ""_targets"": [ { ""ref"": ""Music"" } ] } } ],
                ""children"": [ { ""name"": ""Music"", ""active"": false }, { ""name"": ""Knob"", ""components"": [
                    { ""type"": ""UnityEngine.BoxCollider"" }, { ""type"": ""DRARITEC.Manipulation.Tap.TapDetector"" } ] } ] }");
            var music = radio.transform.Find("Music").gameObject;
            GameHost.Run(0.5f);

            // The tap aims at the radio's position, where the Knob child's collider sits.
            Scenery.Tap(radio.transform.position);
            Assert.True(music.activeSelf);
            Scenery.Tap(radio.transform.position);
            Assert.False(music.activeSelf);
        }

        [Fact]
        public void ASlotsLampShowsOnWhileItHoldsSomething()
        {
            Scenery.GoToLocation();
            // The apple is spawned at (-2, 0, 1), and the same point is used below to drag it back
            // out of the socket.
            var fuse = Scenery.Spawner(Part("Apple")).Spawn("Apple", new Vector3(-2, 0, 1));
            var box = Scenery.Inactive("FuseBox");
            var slot = Scenery.Slot<SlotDropDetector>(box.transform, "Socket", new Vector3(1, 0.3f, -1));
            var on = Scenery.Child(box.transform, "On");
            var off = Scenery.Child(box.transform, "Off");
            // A single element ties the socket to its two indicators: stateOn is shown while the
            // slot holds something and stateOff while it is empty. The initial check after the run
            // expects Off.
            Scenery.Set(box.AddComponent<ToggleObject>(), "_elements", new List<Element> { new Element { obj = slot, stateOn = on, stateOff = off } });
            box.SetActive(true);
            GameHost.Run(0.5f);
            Assert.True(off.activeSelf && !on.activeSelf);

            Scenery.DragItem(fuse, slot.transform.position);
            Assert.True(on.activeSelf && !off.activeSelf);
            // Dragging the fuse back to its spawn point empties the socket, so the indicators must
            // return to their starting pair.
            Scenery.DragItem(fuse, new Vector3(-2, 0, 1));
            Assert.True(off.activeSelf && !on.activeSelf);
        }

        [Fact]
        public void TheDiggingSpotTakesItemsOnlyOnceTheShovelHasDug()
        {
            Scenery.GoToLocation();
            var seed = Scenery.Spawner(Part("Apple")).Spawn("Apple", new Vector3(-2, 0, 1));
            var spot = Scenery.Inactive("DigSpot");
            var hole = Scenery.Slot<SlotDropDetector>(spot.transform, "Hole", new Vector3(1, 0.2f, -1));
            var dig = spot.AddComponent<Dig>();
            // The Dig component's _slots array holds only the Hole slot.
            Scenery.Set(dig, "_slots", new[] { hole });
            spot.SetActive(true);
            GameHost.Run(0.5f);

            // The first drop comes before any digging, so the hole must stay empty and the hint
            // incomplete.
            Scenery.DragItem(seed, hole.transform.position);
            Assert.Null(hole.AttachedMovableObject);
            Assert.False(dig.IsHintComplete());
            // The shovel's use calls AttachShowel, as its event in the scene does.
            dig.AttachShowel();
            Scenery.DragItem(seed, hole.transform.position);
            // After AttachShowel the same drag now attaches the very seed object to the hole, and
            // the hint reports complete.
            Assert.Same(seed, hole.AttachedMovableObject);
            Assert.True(dig.IsHintComplete());
        }

        [Fact]
        public void DoughLeftInTheOvenForItsTimeComesOutBaked()
        {
            Scenery.GoToLocation();
            var prefab = Part("Dough");
            // Raw and Baked are added to the prefab's Graphics child, so every dough spawned from
            // this prefab carries both.
            var raw = Scenery.Child(prefab.transform.Find("Graphics"), "Raw");
            var baked = Scenery.Child(prefab.transform.Find("Graphics"), "Baked");
            // Baked is hidden on the prefab, so a spawned dough starts raw, matching the IsActive
            // false check after the drop.
            baked.SetActive(false);
            var container = prefab.gameObject.AddComponent<ObjectContainer>();
            // The field names are used as they stand: _inavtiveObject is given the raw look and
            // _activeObject the baked one.
            Scenery.Set(container, "_inavtiveObject", raw);
            Scenery.Set(container, "_activeObject", baked);
            var dough = Scenery.Spawner(prefab).Spawn("Dough", new Vector3(-2, 0, 1));
            var oven = Scenery.Inactive("Oven");
            var tray = Scenery.Slot<SlotDropDetector>(oven.transform, "Tray", new Vector3(1, 0.3f, -1));
            // The accept list holds the same name the dough is spawned under.
            Scenery.Set(tray, "_forceAcceptList", new List<string> { "Dough" });
            // The tray's timer and the ObjectContainerSwitcher sit on the same object as the slot.
            tray.gameObject.AddComponent<TimerEventController>().Time = 2;
            tray.gameObject.AddComponent<ObjectContainerSwitcher>();
            oven.SetActive(true);
            GameHost.Run(0.5f);

            Scenery.DragItem(dough, tray.transform.position);
            Assert.Same(dough, tray.AttachedMovableObject);
            // Right after the drop the dough must still be raw. The further 1.5 of game time below
            // is expected to bring the tray's 2-unit timer to its end.
            Assert.False(dough.GetComponent<ObjectContainer>().IsActive());
            GameHost.Run(1.5f);
            Assert.True(dough.GetComponent<ObjectContainer>().IsActive());
        }

        [Fact]
        public void TheTimerOfADisplayThatReportsEachDropTwiceFiresOnceWhenItsWholeTimeIsUp()
        {
            Scenery.GoToLocation();
            var dough = Scenery.Spawner(Part("Dough")).Spawn("Dough", new Vector3(-2, 0, 1));
            var shop = Scenery.Inactive("Shop");
            var display = Scenery.Slot<CloneSlotDropDetector>(shop.transform, "Display", new Vector3(1, 0.3f, -1));
            var copy = Scenery.Slot<CloneDropDetector>(display.transform, "Copy", new Vector3(0, 1, 0));
            // The copy and the display are linked both ways: the copy's _parent is the display,
            // and the display's _slots list holds the copy.
            Scenery.Set(copy, "_parent", display);
            Scenery.Set(display, "_slots", new List<CloneDropDetector> { copy });
            Scenery.Set(display, "_forceAcceptList", new List<string> { "Dough" });
            var timer = display.gameObject.AddComponent<TimerEventController>();
            timer.Time = 2;
            var fired = 0;
            // Counts every Activate call. The test expects 0 right after the drop and exactly 1
            // once 2 more units of time have passed, the whole timer Time.
            timer.Activate += item => fired++;
            shop.SetActive(true);
            GameHost.Run(0.5f);

            Scenery.DragItem(dough, display.transform.position);
            Assert.Same(dough, display.AttachedMovableObject);
            Assert.Equal(0, fired);
            GameHost.Run(2);
            Assert.Equal(1, fired);
        }

        [Fact]
        public void HelpersHideOrShowTheirObjectsByTimeSceneAndCamera()
        {
            Scenery.GoToLocation();
            var popup = Scenery.Inactive("Popup");
            // The popup's 1-unit timeout is set while it is inactive and counts once it is
            // activated.
            popup.AddComponent<TimeoutDisable>().Time = 1;
            popup.SetActive(true);
            var bubble = new GameObject("Bubble");
            Scenery.Set(bubble.AddComponent<DisableGameObject>(), "_disableDelay", 1f);
            // Disable is called straight away with a 1-unit delay, so the bubble should still be
            // visible after 0.5 and gone after 1.5.
            bubble.GetComponent<DisableGameObject>().Disable();
            var stars = new GameObject("Stars");
            var sceneWatcher = Scenery.Inactive("SceneWatcher");
            var onScene = sceneWatcher.AddComponent<ActiveOnScene>();
            Scenery.Set(onScene, "_gameObject", stars);
            Scenery.Set(onScene, "_sceneNames", new[] { Scenes.LOC_Pirates });
            // The watcher holds the stars object, lists only LOC_Pirates as a scene name, and has
            // enable set to true.
            Scenery.Set(onScene, "enable", true);
            sceneWatcher.SetActive(true);
            // A 2 × 2 × 2 box around the main camera is the bounds the bush is tested against.
            Scenery.Child(Camera.main.transform, "Bounds").AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
            var bush = Scenery.Inactive("Bush");
            bush.AddComponent<BoxCollider>();
            var leaves = Scenery.Child(bush.transform, "Leaves");
            bush.AddComponent<EnabligObject>();
            bush.SetActive(true);
            GameHost.Run(0.5f);
            Assert.True(popup.activeSelf && bubble.activeSelf && leaves.activeSelf);
            // Stars was created active, so this checks that the watcher has hidden it in a scene
            // not on its list.
            Assert.False(stars.activeSelf);

            // Moving the bush onto the camera places its collider inside the Bounds box. Over the
            // next 1 unit the popup and bubble reach 1.5 units since setup, past their 1-unit
            // times.
            bush.transform.position = Camera.main.transform.position;
            GameHost.Run(1);
            Assert.False(popup.activeSelf || bubble.activeSelf || leaves.activeSelf);
            // DontDestroyOnLoad keeps the stars and the watcher alive through LoadScene. Without
            // it both would be destroyed with the old scene, and the final check would read a
            // destroyed object.
            Object.DontDestroyOnLoad(stars);
            Object.DontDestroyOnLoad(sceneWatcher);
            // LoadScene finishes on a later frame, so game time must run before the stars are
            // read.
            SceneManager.LoadScene("LOC_Pirates");
            GameHost.Run(0.2f);
            Assert.True(stars.activeSelf);
        }

        [Fact]
        public void AChestOpensAndClosesOnTapsUnlessItIsStillToBeBought()
        {
            Scenery.GoToLocation();
            var apple = Scenery.Spawner(Part("Apple")).Spawn("Apple", new Vector3(-2, 0, 1));
            // The first chest has nothing left to buy. The second lists LOC_Track in _objectsBuy,
            // and its tap must leave it closed.
            var chest = Chest(new Vector3(1, 0.3f, -1), new List<string>());
            var locked = Chest(new Vector3(-1.5f, 0.3f, -2), new List<string> { "LOC_Track" });
            var inside = chest.GetComponentInChildren<SlotDropDetector>();
            GameHost.Run(0.5f);

            Scenery.Tap(chest.transform.position);
            Assert.True(chest.IsOpened && chest.GetComponent<Animator>().GetBool("IsOpened"));
            Scenery.DragItem(apple, inside.transform.position);
            Assert.Same(apple, inside.AttachedMovableObject);
            Scenery.Tap(chest.transform.position);
            // Closing is checked both on the controller's IsOpened and on the animator's IsOpened
            // bool, which must agree.
            Assert.False(chest.IsOpened || chest.GetComponent<Animator>().GetBool("IsOpened"));
            // Once the chest is closed, the apple lying inside has its box collider switched off.
            Assert.False(apple.GetComponentInChildren<BoxCollider>().enabled);
            Scenery.Tap(locked.transform.position);
            Assert.False(locked.IsOpened || locked.GetComponent<Animator>().GetBool("IsOpened"));
        }

        /// <summary>
        /// Builds a tappable chest with an Inside slot one unit along x from the chest. The toBuy
        /// list becomes the controller's _objectsBuy. The switch component is added by its full
        /// type name and given the chest's animator.
        /// </summary>
        private static OpenCloseController Chest(Vector3 position, List<string> toBuy)
        {
            var chest = Scenery.Inactive("Chest");
            chest.transform.position = position;
            chest.AddComponent<BoxCollider>().size = new Vector3(0.8f, 0.6f, 0.8f);
            var animator = chest.AddComponent<Animator>();
            Scenery.Set(Scenery.AddGameComponent(chest, "DRARITEC.Manipulation.Switch.AnimationOpenCloseSwitch"), "_animator", animator);
            Scenery.Slot<SlotDropDetector>(chest.transform, "Inside", new Vector3(1, 0, 0));
            var controller = chest.AddComponent<OpenCloseController>();
            Scenery.Set(controller, "_objectsBuy", toBuy);
            chest.SetActive(true);
            // The controller only needs the IsOpened bool and two states without transitions,
            // because the tests read the bool directly.
            animator.runtimeAnimatorController = Scenery.Controller(@"{ ""parameters"": [ { ""name"": ""IsOpened"", ""type"": ""Bool"" } ], ""layers"": [ { ""states"": [ { ""name"": ""Closed"" }, { ""name"": ""Opened"" } ] } ] }");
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

            Scenery.Tap(machine.transform.position);
            Assert.True(smoke.isPlaying);
            // The switch-on is also stored under the SmokeMachine preference key as 1.
            Assert.Equal(1, PlayerPrefs.GetInt("SmokeMachine"));
            // Destroy takes effect at the end of the frame. The second machine is built from the
            // same builder, with nothing in it saying it is on, so its playing smoke relies on the
            // stored value.
            Object.Destroy(machine);
            var next = SmokeMachine();
            GameHost.Run(0.5f);
            Assert.True(next.GetComponentInChildren<ParticleSystem>().isPlaying);
        }

        /// <summary>A smoke machine switched by taps, as the scene has it.</summary>
        private static GameObject SmokeMachine()
        {
            var machine = Scenery.Inactive("SmokeMachine");
            machine.transform.position = new Vector3(1, 0.5f, -1);
            machine.AddComponent<BoxCollider>();
            var smoke = Scenery.Child(machine.transform, "Smoke").AddComponent<ParticleSystem>();
            // With _playOnAwake off, the smoke is not playing before the tap, which is what the
            // first assertion checks.
            Scenery.Set(smoke, "_playOnAwake", false);
            Scenery.Set(Scenery.AddGameComponent(machine, "DRARITEC.Manipulation.Switch.SmokeMachine"), "_particles", new[] { smoke });
            // The tap's _activatable target is the machine's own GameObject, which also carries
            // the SmokeMachine component.
            Scenery.Set(machine.AddComponent<TapActivating>(), "_activatable", machine);
            machine.SetActive(true);
            return machine;
        }

        [Fact]
        public void TheFittingEffectPlaysOncePerSwitchOneAfterAnother()
        {
            Scenery.GoToLocation();
            var machine = Scenery.Inactive("Mirror");
            var animator = machine.AddComponent<Animator>();
            animator.runtimeAnimatorController = Scenery.Controller(@"{ ""parameters"": [ { ""name"": ""ShowEffect"", ""type"": ""Trigger"" } ], ""layers"": [ { ""states"": [
                { ""name"": ""Idle"", ""transitions"": [ { ""to"": ""Effect"", ""conditions"": [ { ""parameter"": ""ShowEffect"", ""mode"": ""If"" } ] } ] },
                { ""name"": ""Effect"", ""length"": 0.2, ""transitions"": [ { ""to"": ""Idle"", ""hasExitTime"": true } ] } ] } ] }");
            var sparkles = Scenery.Child(machine.transform, "Sparkles").AddComponent<ParticleSystem>();
            // The sparkles start inactive, so showing them is part of what the effect has to do.
            sparkles.gameObject.SetActive(false);
            var chime = machine.AddComponent<AudioSource>();
            chime.clip = Resources.Load<AudioClip>("Audio/Sounds/tv_switch_01");
            var effect = Scenery.AddGameComponent(machine, "DRARITEC.Manipulation.Switch.AnimationEffectMachine");
            Scenery.Set(effect, "_animator", animator);
            Scenery.Set(effect, "_particleSystems", new[] { sparkles });
            // The chime is the only first-audio effect and the sparkles the only particle system,
            // so the assertions can read them directly.
            Scenery.Set(effect, "_firstAudioEffects", new[] { chime });
            machine.SetActive(true);
            GameHost.Run(0.5f);

            // Two fittings in a row; the clip's events come as the engine sends them, by name.
            machine.SendMessage("Switch");
            // SendMessage calls the named method on every component of the machine. Two Switch
            // calls in a row make a second effect wait for the first.
            machine.SendMessage("Switch");
            GameHost.Run(0.1f);
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Effect"));
            // OnAnimationEvent is sent by hand as the clip's event would be. After it, the
            // sparkles must be active and playing and the chime playing.
            machine.SendMessage("OnAnimationEvent");
            GameHost.Run(0.6f);
            Assert.True(sparkles.gameObject.activeSelf && sparkles.isPlaying && chime.isPlaying);
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"));
            machine.SendMessage("OnAnimationEnd");
            GameHost.Run(0.1f);
            Assert.False(sparkles.gameObject.activeSelf);
            // After OnAnimationEnd the sparkles are hidden and the animator is in Effect again:
            // the second Switch plays only after the first has ended.
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Effect"));
        }

        [Fact]
        public void ATapPlaysTheAnimationWithItsSparksButNotAgainWhilePlaying()
        {
            Scenery.GoToLocation();
            // The sparks prefab is a child of Scenery.Prefabs and carries a ParticleSystem.
            var sparks = Scenery.Child(Scenery.Prefabs, "Sparks");
            sparks.AddComponent<ParticleSystem>();
            var drum = Scenery.Inactive("Drum");
            drum.transform.position = new Vector3(1, 0.5f, -1);
            drum.AddComponent<BoxCollider>();
            var animator = drum.AddComponent<Animator>();
            animator.runtimeAnimatorController = Scenery.Controller(@"{ ""layers"": [ { ""states"": [ { ""name"": ""Idle"" },
                { ""name"": ""Play"", ""length"": 1, ""transitions"": [ { ""to"": ""Idle"", ""hasExitTime"": true } ] } ] } ] }");
            var tap = Scenery.AddGameComponent(drum, "DRARITEC.Manipulation.Tap.PlayAnimationTapDetector");
            Scenery.Set(tap, "_animator", animator);
            Scenery.Set(tap, "_particlesPrefab", sparks);
            Scenery.Set(tap, "_particlesPivot", Scenery.Child(drum.transform, "Top").transform);
            Scenery.Set(tap, "_sound", Sound.tv_switch_01);
            drum.SetActive(true);
            GameHost.Run(0.5f);

            Scenery.Tap(drum.transform.position);
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Play") && Sound.tv_switch_01.IsPlaying());
            Scenery.Tap(drum.transform.position);
            // The second tap comes while Play is still running, and the count of particle systems
            // stays at one.
            Assert.Single(Object.FindObjectsOfType<ParticleSystem>());
            GameHost.Run(1);
            Scenery.Tap(drum.transform.position);
            // After Play's full length of 1 has passed, a third tap is accepted and the count
            // rises to two.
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
            // The hint's holder is shown with the fabric's _craftHintIcon sprite.
            Assert.True(hint.CraftHolder.activeSelf);
            Assert.Same(fabric, hint.CraftIcon.sprite);
            // The holder is lined up with the tapped icon along x.
            Assert.Equal(icon.transform.position.x, hint.CraftHolder.transform.position.x);
            // Passing true lets GetComponentInChildren find Panels even while it is inactive.
            // ChangeVisible on it must hide the hint holder.
            Object.FindObjectOfType<DRARITEC.UI.GameplayInterface>().GetComponentInChildren<DRARITEC.UI.Panels>(true).ChangeVisible();
            Assert.False(hint.CraftHolder.activeSelf);
        }

        [Fact]
        public void ACharacterScannedInItsDressUnlocksTheDressOnceTheScanEnds()
        {
            Scenery.GoToLocation();
            // LockedDressIcon has to run first, because the body slot below finds the Dress prefab
            // by name under Scenery.Prefabs.
            var icon = LockedDressIcon(out _, out _);
            var bearPrefab = Scenery.Prefab<CharacterMovableObject>("CHA_Bear", new Vector3(1, 2, 1));
            Scenery.Slot<MouthSlotDropDetector>(bearPrefab.transform, "Mouth", new Vector3(0, 1.5f, 0));
            var body = Scenery.Slot<ClothDropDetector>(bearPrefab.transform, "Body", new Vector3(0, 1, 0));
            Scenery.Set(body, "_baseCloth", Scenery.Prefabs.Find("Dress").GetComponent<ClothMovableObject>());
            Scenery.Set(body, "_body", bearPrefab.transform.Find("Graphics").gameObject.AddComponent<SkinnedMeshRenderer>());
            // The bear is spawned together with the dress object behind the locked icon.
            var bear = Scenery.Spawner(bearPrefab, (MovableObject)icon.MovableObject).Spawn("CHA_Bear", new Vector3(-2, 0, 0));
            var scanner = Scenery.Inactive("Scanner");
            var slot = Scenery.Slot<CharacterSlotDropDetector>(scanner.transform, "Pad", new Vector3(2, 0.5f, 0));
            // The pad's accepted flags are set to Character only, the kind of item the bear is.
            slot.AcceptedFlags = DRARITEC.Config.ItemType.Character;
            var processor = slot.gameObject.AddComponent<CharacterItemProcessor>();
            processor.Animator = slot.gameObject.AddComponent<Animator>();
            // paused defaults to true, so the false read right after the drop shows that the
            // processor started the scan.
            processor.Animator.runtimeAnimatorController = Scenery.Controller(@"{ ""parameters"": [ { ""name"": ""paused"", ""type"": ""Bool"", ""defaultBool"": true } ], ""layers"": [ { ""states"": [ { ""name"": ""Idle"" } ] } ] }");
            scanner.SetActive(true);
            GameHost.Run(0.5f);

            GameHost.Drag(bear.transform.position + Vector3.up, slot.transform.position);
            Assert.Same(bear, slot.AttachedMovableObject);
            Assert.False(processor.Animator.GetBool("paused"));
            GameHost.Run(1);
            // One unit into the scan, the dress is still disabled, as LockedDressIcon left it.
            Assert.True(icon.MovableObject.IsDisable);
            // The scan animation sets "paused" again as it ends.
            processor.Animator.SetBool("paused", true);
            GameHost.Run(0.5f);
            Assert.False(icon.MovableObject.IsDisable);
        }

        /// <summary>A dress made from fabric, not yet made, whose locked icon is in the location's cloth tray.</summary>
        private static DRARITEC.UI.PanelIcon LockedDressIcon(out Sprite fabricIcon, out DRARITEC.UI.ClothPanel panel)
        {
            // Builds a dress that needs crafting and gives it a body and panel sprites. It is
            // spawned together with a fabric part whose CraftComponent carries the returned hint
            // sprite. The dress is marked disabled and handed to the location's cloth panel.
            // Single() throws unless the tray ends up with exactly one icon.
            var dressPrefab = Scenery.Prefab<ClothMovableObject>("Dress", new Vector3(0.5f, 0.8f, 0.2f));
            Scenery.Set(dressPrefab, "_isNeedCraft", true);
            dressPrefab.Body = Scenery.Child(dressPrefab.transform, "Body");
            // The same 4×4 sprite serves as both the normal and the locked panel sprite.
            dressPrefab.SpriteForPanel = dressPrefab.LockedSpriteForPanel = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
            var fabric = Part("Fabric");
            fabricIcon = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
            Scenery.Set(fabric.gameObject.AddComponent<DRARITEC.UI.CraftComponent>(), "_craftHintIcon", fabricIcon);
            var dress = Scenery.Spawner(dressPrefab, fabric).Spawn("Dress", new Vector3(-2, 0, 1));
            dress.IsDisable = true;
            panel = Object.FindObjectOfType<DRARITEC.UI.GameplayInterface>().GetPanel<DRARITEC.UI.ClothPanel>();
            panel.TryToTransmitMovableObjectFromGame(dress, false);
            GameHost.Run(0.5f);
            return panel.Icons.Single();
        }

        /// <summary>
        /// A movable prefab of 0.3 × 0.3 × 0.3 with a Rigidbody added. It is used as the apple,
        /// dough and fabric in the tests above.
        /// </summary>
        private static MovableObject Part(string name)
        {
            var part = Scenery.Prefab<MovableObject>(name, new Vector3(0.3f, 0.3f, 0.3f));
            part.gameObject.AddComponent<Rigidbody>();
            return part;
        }






    }
}
