/*
 * Runs the game's animation, hand, creature and effect components inside a loaded location and
 * checks what they leave in the scene. Each test calls Scenery.GoToLocation, builds its objects
 * mostly inactive with Scenery.Inactive, fills their private fields with Scenery.Set and activates
 * them last, so their start-up code already sees those fields. Time passes through GameHost.Run or
 * single EngineHost.Step frames. Input comes through Scenery.DragItem, GameHost.Drag or raw
 * EngineHost touches. Animator controllers are JSON strings, either kept as constants at the end
 * of the class or written by Flags, and Character and Item build the bear and item prefabs that
 * several tests share.
 */
using System.Collections.Generic;
using System.Linq;
using DRARITEC;
using DRARITEC.Animation;
using DRARITEC.Audio;
using DRARITEC.Config;
using DRARITEC.Generic;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Drop;
using DRARITEC.Manipulation.Handles;
using DRARITEC.State;
using UnityDI.SceneObjectBinding;
using DRARITEC.Unity;
using DRARITEC.Unity.AnimationUtils;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>Animation events, hands and creatures, built in a location of the booted game as a scene holds them.</summary>
    public class AnimationTests
    {
        /// <summary>
        /// Both events fire at TimeToPlay 0 of Opened: the sound, and the Sparks effect from the
        /// container placed under the nozzle. Leaving Opened stops the sound and deactivates the
        /// effect. Entering Opened again must reuse that same ParticleSystem, which Assert.Same
        /// checks, rather than make another.
        /// </summary>
        [Fact]
        public void AnEnteredStatePlaysItsSoundAndItsPooledEffectUntilItIsLeft()
        {
            Scenery.GoToLocation();
            var machine = Scenery.Inactive("Machine");
            machine.AddComponent<Animator>().runtimeAnimatorController = Scenery.Controller(OpenClose);
            var nozzle = Scenery.Child(machine.transform, "Nozzle");
            var sparks = Scenery.Child(Scenery.Prefabs, "Sparks");
            // The Sparks object under Scenery.Prefabs is set not to play on awake, and it is the
            // one the container entry refers to. The effect checked later is the one found under
            // the nozzle.
            Scenery.Set(sparks.AddComponent<ParticleSystem>(), "_playOnAwake", false);
            var container = machine.AddComponent<FXContainer>();
            Scenery.Set(container, "_containerEntries", new List<FXContainerEntry>
            {
                new FXContainerEntry { EntryName = "Sparks", PrefabFX = sparks.AddComponent<PrefabFX>() }
            });
            var controller = machine.AddComponent<BaseAnimationController>();
            controller.AnimationEvents = new List<IAnimationEvent>
            {
                new SoundEvent { AnimationName = "Base Layer.Opened", TimeToPlay = 0, Sound = Sound.Present_Open, TargetGameObject = machine },
                new CompositeFXEvent { AnimationName = "Base Layer.Opened", TimeToPlay = 0, FXName = "Sparks", MountPoint = nozzle, FXContainer = container }
            };
            machine.SetActive(true);
            // Half a second in Closed, the default state, must not start the sound before IsOpened
            // is set.
            GameHost.Run(0.5f);
            Assert.False(Sound.Present_Open.IsPlaying());

            // Setting IsOpened to true through the handler meets the If condition on the Closed to
            // Opened transition in OpenClose.
            controller.Handler["IsOpened"] = true;
            GameHost.Run(0.2f);
            Assert.True(Sound.Present_Open.IsPlaying());
            var effect = nozzle.GetComponentInChildren<ParticleSystem>();
            Assert.True(effect.isPlaying);

            controller.Handler["IsOpened"] = false;
            GameHost.Run(0.2f);
            Assert.False(Sound.Present_Open.IsPlaying());
            // The effect object stays under the nozzle but inactive, which is why the next entry
            // into Opened can find the very same instance.
            Assert.False(effect.gameObject.activeSelf);

            controller.Handler["IsOpened"] = true;
            GameHost.Run(0.2f);
            Assert.Same(effect, nozzle.GetComponentInChildren<ParticleSystem>());
            Assert.True(effect.isPlaying);
        }

        /// <summary>
        /// Dropping the apple on the left hand attaches it and sets LeftHandUp and ItemInLeftHand,
        /// and dragging it away clears both. A second bear then gets the saved ItemInLeftHand state
        /// before ManualStart, and must raise its hand again from that state alone.
        /// </summary>
        [Fact]
        public void AnItemInAHandRaisesItAndARestoredHandIsRaisedAgainOnManualStart()
        {
            Scenery.GoToLocation();
            var spawner = Scenery.Spawner(Scenery.Prefab<MovableObject>("Apple", new Vector3(0.3f, 0.3f, 0.3f)));
            var bear = Character(Vector3.zero);
            var apple = spawner.Spawn("Apple", new Vector3(-2, 0, 1));
            // Half a second lets the spawned apple and the bear start before any drag.
            GameHost.Run(0.5f);
            var hands = bear.GetComponent<CharacterAnimationController>();

            Scenery.DragItem(apple, hands.LeftHand.transform.position);
            Assert.Same(apple, hands.LeftHand.AttachedMovableObject);
            Assert.True(bear.Animator.GetBool("LeftHandUp") && bear.Animator.GetBool("ItemInLeftHand"));
            // Only ItemInLeftHand is copied into a fresh ObjectState, standing for the state a
            // save keeps, and it is applied to the second bear below.
            var saved = new ObjectState { { "ItemInLeftHand", hands.State["ItemInLeftHand"] } };
            Scenery.DragItem(apple, new Vector3(2, 0, 1));
            Assert.False(bear.Animator.GetBool("LeftHandUp") || bear.Animator.GetBool("ItemInLeftHand"));

            // As a load has it: the apple lies under the hand of the restored bear, whose state is
            // set before every scene object gets ManualStart.
            var restored = Character(new Vector3(3, 0, -2));
            var restoredHands = restored.GetComponent<CharacterAnimationController>();
            // With worldPositionStays false the apple keeps its local position and rotation, now
            // taken relative to the restored bear's left hand.
            apple.transform.SetParent(restoredHands.LeftHand.transform, false);
            restoredHands.State = saved;
            // SendMessage with DontRequireReceiver calls ManualStart on the components of each
            // active SceneObject's object, and skips objects that have no such method without an
            // error.
            foreach (var sceneObject in Object.FindObjectsOfType<SceneObject>())
            {
                sceneObject.SendMessage("ManualStart", SendMessageOptions.DontRequireReceiver);
            }
            GameHost.Run(0.2f);
            Assert.True(restored.Animator.GetBool("LeftHandUp") && restored.Animator.GetBool("ItemInLeftHand"));
        }

        /// <summary>
        /// With AcceptedFlags Food and Tableware on the mouth, the apple must set Eat and GoodEat,
        /// the saucepan must set BadEat with GoodEat cleared, and the key must set Refuse.
        /// </summary>
        [Fact]
        public void DinoEatsFoodGladlyTheSaucepanBadlyAndRefusesAKey()
        {
            Scenery.GoToLocation();
            var spawner = Scenery.Spawner(Item("Apple"), Item("Saucepan"), Item("Key"));
            var dino = Scenery.Inactive("Dino");
            var animator = dino.AddComponent<Animator>();
            animator.runtimeAnimatorController = Scenery.Controller(Flags("Eat", "GoodEat", "BadEat", "Refuse"));
            var mouth = Scenery.Slot<MouthSlotDropDetector>(dino.transform, "Mouth", new Vector3(0, 1, 0));
            mouth.AcceptedFlags = ItemType.Food | ItemType.Tableware;
            var creature = dino.AddComponent<Dino>();
            Scenery.Set(creature, "_mouth", mouth);
            Scenery.Set(creature, "_eggAnimator", Scenery.Child(dino.transform, "Egg").AddComponent<Animator>());
            dino.SetActive(true);
            // Select's index spaces the items 1.5 apart: x = -3 + 1.5 * i gives -3, -1.5 and 0.
            var food = new[] { "Apple", "Saucepan", "Key" }.Select((name, i) => spawner.Spawn(name, new Vector3(-3 + 1.5f * i, 0, 1))).ToArray();
            GameHost.Run(0.5f);

            Scenery.DragItem(food[0], mouth.transform.position);
            Assert.True(animator.GetBool("Eat") && animator.GetBool("GoodEat"));
            Scenery.DragItem(food[1], mouth.transform.position);
            Assert.True(animator.GetBool("BadEat") && !animator.GetBool("GoodEat"));
            Scenery.DragItem(food[2], mouth.transform.position);
            Assert.True(animator.GetBool("Refuse"));
        }

        [Fact]
        public void IceBrokenToItsLastStageFreesTheSwordAndStaysBrokenOnLoad()
        {
            Scenery.GoToLocation();
            var ice = Icecold(null);
            GameHost.Run(0.5f);

            // The crack animations' events call BrokenIce; only the last stage counts.
            ice.SendMessage("BrokenIce");
            // In the starting stage BrokenIce leaves the sword's lock collider enabled.
            Assert.True(ice.GetComponent<BoxCollider>().enabled);
            // Play jumps straight to Icecold_3, the last stage. The 0.1 s run lets the animator
            // report that state before the second BrokenIce.
            ice.GetComponentInChildren<Animator>().Play("Icecold_3");
            GameHost.Run(0.1f);
            ice.SendMessage("BrokenIce");
            Assert.False(ice.GetComponent<BoxCollider>().enabled);

            // A second block is given the first block's State and must start broken, with the
            // collider off and IsBroken set, without any BrokenIce call.
            var restored = Icecold(ice.State);
            GameHost.Run(0.5f);
            Assert.False(restored.GetComponent<BoxCollider>().enabled);
            Assert.True(restored.GetComponentInChildren<Animator>().GetBool("IsBroken"));
        }

        /// <summary>The ice round the sword, with its saved state set (if any) before it starts, as a load does.</summary>
        private static Icecold Icecold(ObjectState saved)
        {
            var block = Scenery.Inactive("Icecold");
            var animator = Scenery.Child(block.transform, "Ice").AddComponent<Animator>();
            // Replace swaps the single Idle state written by Flags for the two states Icecold_1
            // and Icecold_3, and keeps the IsBroken parameter.
            animator.runtimeAnimatorController = Scenery.Controller(Flags("IsBroken").Replace(@"{ ""name"": ""Idle"" }", @"{ ""name"": ""Icecold_1"" }, { ""name"": ""Icecold_3"" }"));
            var ice = block.AddComponent<Icecold>();
            Scenery.Set(ice, "_iceAnimator", animator);
            Scenery.Set(ice, "_lockSword", block.AddComponent<BoxCollider>());
            block.SetActive(true);
            // State is set after activation but before any GameHost.Run, so no frame has passed
            // yet.
            if (saved != null)
            {
                ice.State = saved;
            }
            return ice;
        }

        /// <summary>
        /// Here the apple carries the colour effect, red with a 2 s cooldown. Half a second after
        /// the drop into the mouth the head's _TintColor must be red, and 2.5 s after the drop,
        /// past the cooldown, it must be white again.
        /// </summary>
        [Fact]
        public void SweetsInTheMouthTintTheCharacterForAWhile()
        {
            Scenery.GoToLocation();
            var candy = Item("Apple");
            var effect = candy.gameObject.AddComponent<DRARITEC.ChangeCharacterColorSpecialEffect>();
            Scenery.Set(effect, "_color", Color.red);
            Scenery.Set(effect, "_cooldown", 2f);
            var bear = Character(Vector3.zero);
            // The head material is fetched before the drop, and both asserts then read their tint
            // from this same instance.
            var head = bear.Head.material;
            var apple = Scenery.Spawner(candy).Spawn("Apple", new Vector3(-2, 0, 1));
            GameHost.Run(0.5f);

            // The apple is dropped on the bear's Mouth slot, which Character places at (0, 1.4,
            // 0.3).
            Scenery.DragItem(apple, bear.transform.Find("Mouth").position);
            GameHost.Run(0.5f);
            Assert.Equal(Color.red, head.GetColor("_TintColor"));
            GameHost.Run(2);
            Assert.Equal(Color.white, head.GetColor("_TintColor"));
        }

        [Fact]
        public void TiltingTheDeviceTurnsTheParallaxLayerAndBack()
        {
            Scenery.GoToLocation();
            var layer = Scenery.Inactive("Mountains");
            Scenery.Set(layer.AddComponent<DRARITEC.Paralax.ParalaxController>(), "_deltaValue", 10f);
            layer.SetActive(true);

            // A sideways acceleration of 0.25 is held for a second, with _deltaValue 10.
            EngineHost.SetAcceleration(new Vector3(0.25f, 0, 0));
            GameHost.Run(1);
            // DeltaAngle folds the Euler y angle, which reads between 0 and 360, into -180 to 180.
            // For example, 355.5 reads as -4.5, inside the expected -5 to -4 range.
            Assert.InRange(Mathf.DeltaAngle(0, layer.transform.localEulerAngles.y), -5.01f, -3.99f);
            EngineHost.SetAcceleration(Vector3.zero);
            GameHost.Run(1);
            // With the tilt gone the layer must turn back to within about a degree of 0.
            Assert.InRange(Mathf.DeltaAngle(0, layer.transform.localEulerAngles.y), -1.01f, 1.01f);
        }

        [Fact]
        public void TheInterfaceKeepsToTheSafeAreaAsItChanges()
        {
            Scenery.GoToLocation();
            var root = Scenery.Inactive("SafeRoot");
            var rect = root.AddComponent<RectTransform>();
            Scenery.Set(root.AddComponent<DRARITEC.SafeArea.SafeArea>(), "_uiRoot", rect);
            float w = Screen.width, h = Screen.height;
            // The safe area runs from y = 100 with height h - 200, so it leaves 100 pixels at the
            // bottom and 100 at the top.
            EngineHost.SetSafeArea(new Rect(0, 100, w, h - 200));
            root.SetActive(true);
            // The anchors are fractions of the screen and are read with no frame run, so SafeArea
            // must apply on activation. For example, with h = 720, 100 / 720 is about 0.139 and
            // 620 / 720 about 0.861.
            Assert.Equal(new Vector2(0, 100 / h), rect.anchorMin);
            Assert.Equal(new Vector2(1, (h - 100) / h), rect.anchorMax);

            // The new area starts at x = 50 and is w - 50 wide, so its right edge is the screen's.
            // Only the left anchor moves, to 50 / w, and a 0.1 s run lets SafeArea notice the
            // change.
            EngineHost.SetSafeArea(new Rect(50, 0, w - 50, h));
            GameHost.Run(0.1f);
            Assert.Equal(new Vector2(50 / w, 0), rect.anchorMin);
            Assert.Equal(Vector2.one, rect.anchorMax);
        }

        [Fact]
        public void TheBackgroundCoversTheWholeScreenBeyondTheSafeArea()
        {
            Scenery.GoToLocation();
            // The safe area, 1200 by 700 from x = 80, is smaller than the screen. The background's
            // parent SafeRoot is fitted to it, yet the background must still cover the whole
            // screen.
            EngineHost.SetSafeArea(new Rect(80, 0, 1200, 700));
            // The ref entry points SafeArea's _uiRoot at the SafeRoot object that holds it.
            var canvas = EngineHost.CreateFromJson(@"{ ""name"": ""Canvas"", ""anchorMin"": [0, 0], ""components"": [ { ""type"": ""UnityEngine.Canvas"" } ],
                ""children"": [ { ""name"": ""SafeRoot"", ""sizeDelta"": [0, 0], ""components"": [
                    { ""type"": ""DRARITEC.SafeArea.SafeArea"", ""fields"": { ""_uiRoot"": { ""ref"": ""SafeRoot"" } } } ],
                    ""children"": [ { ""name"": ""Background"", ""anchorMin"": [0, 0], ""anchorMax"": [1, 1], ""sizeDelta"": [0, 0],
                        ""components"": [ { ""type"": ""DRARITEC.SafeArea.FullScreenBackground"" } ] } ] } ] }");
            GameHost.Run(0.1f);

            var corners = new Vector3[4];
            ((RectTransform)canvas.transform.Find("SafeRoot/Background")).GetWorldCorners(corners);
            // GetWorldCorners gives bottom left, top left, top right, bottom right, so corners 0
            // and 2 are the opposite corners, expected at the screen's 1280 by 720.
            Assert.Equal(new Vector3(0, 0, 0), corners[0]);
            Assert.Equal(new Vector3(1280, 720, 0), corners[2]);
        }

        [Fact]
        public void EffectsAndTimedObjectsEndOrAppearOnTheirOwn()
        {
            Scenery.GoToLocation();
            var burst = Scenery.Inactive("Burst");
            // The burst lasts 1 s and AutoDestroyParticles waits 0.5 s more, so it should be
            // destroyed 1.5 s in.
            Scenery.Set(burst.AddComponent<ParticleSystem>(), "_duration", 1f);
            Scenery.Set(burst.AddComponent<DRARITEC.Crafties.AutoDestroyParticles>(), "_additionalDelay", 0.5f);
            burst.SetActive(true);
            var smoke = new GameObject("Smoke");
            var puff = Scenery.Child(smoke.transform, "Puff").AddComponent<ParticleSystem>();
            var delay = smoke.AddComponent<DRARITEC.Crafties.DelayDisableParticles>();
            Scenery.Set(delay, "_delay", 1f);
            bool called = false;
            // The callback only records that DelayDisableParticles called it once its 1 s delay
            // ran out.
            delay.Callback = () => called = true;
            var flash = Scenery.Inactive("Flash");
            flash.AddComponent<Animator>().runtimeAnimatorController = Scenery.Controller(PlayOnce);
            flash.AddComponent<DRARITEC.Crafties.AutoDestroyAnimator>();
            flash.SetActive(true);
            var sign = Scenery.Inactive("Sign");
            var timer = Scenery.Inactive("Timer");
            var setActive = timer.AddComponent<DRARITEC.Helpers.SetActiveDelay>();
            Scenery.Set(setActive, "_go", sign);
            Scenery.Set(setActive, "_active", true);
            // SetActiveDelay should switch the inactive Sign on after its interval of 1.
            Scenery.Set(setActive, "_interval", 1);
            timer.SetActive(true);
            // A dragged lid whose animator enters a state goes back to its hinge.
            var lid = Scenery.Child(smoke.transform, "Lid");
            lid.SetActive(false);
            // Replace fills Done's empty behaviours list, the only "[]" in PlayOnce, with
            // DragStateMashineBehaviour, so the lid meets it once Play has run out.
            lid.AddComponent<Animator>().runtimeAnimatorController = Scenery.Controller(PlayOnce.Replace("[]", "[\"DragStateMashineBehaviour\"]"));
            lid.SetActive(true);
            // The lid is moved 1 unit off its local origin, and the last assert expects the
            // behaviour to put it back at zero.
            lid.transform.localPosition = new Vector3(1, 0, 0);

            // The puff starts inactive, and EnableParticles is what turns it on.
            Assert.False(puff.gameObject.activeSelf);
            delay.EnableParticles();
            GameHost.Run(0.8f);
            // At 0.8 s nothing has timed out yet. The != null checks use Unity's equality, which
            // reports a destroyed object as null.
            Assert.True(burst != null && puff.gameObject.activeSelf && flash != null && !sign.activeSelf);
            GameHost.Run(1);
            // At 1.8 s the burst, past 1.5 s, and the flash are destroyed. The puff is off again
            // with its callback called, and the sign is shown.
            Assert.True(burst == null && !puff.gameObject.activeSelf && called && flash == null && sign.activeSelf);
            Assert.Equal(Vector3.zero, lid.transform.localPosition);
        }

        /// <summary>
        /// The plane offers Sit and LieOnBack. Dragging the bear, grabbed a unit above its feet,
        /// onto the plane at (2, 0, 0) must leave it in a pose other than Stand. Dragging it back
        /// to (-2, 0, 0) and waiting 2 s must restore Stand.
        /// </summary>
        [Fact]
        public void ACharacterOnTheARPlaneChangesPoseUntilTakenOff()
        {
            Scenery.GoToLocation();
            var plane = Scenery.Inactive("ARPlane");
            plane.transform.position = new Vector3(2, 0, 0);
            var bounds = plane.AddComponent<DRARITEC.Manipulation.Surface.ARPlane>();
            Scenery.Set(bounds, "_cube", new DRARITEC.Bears3.Location.Cube(new Vector3(2, 4, 2), new Vector3(0, 2, 0)));
            Scenery.Set(bounds, "_parent", plane.transform);
            plane.AddComponent<DRARITEC.Manipulation.Surface.SurfaceAnimationController>().states = new[] { CharacterBodyState.Sit, CharacterBodyState.LieOnBack };
            plane.SetActive(true);
            GameObject.Find("STATIC").AddComponent<DRARITEC.Bears3.Location.StaticObjectReference>();
            var bear = Character(new Vector3(-2, 0, 0));
            var controller = bear.GetComponent<CharacterAnimationController>();
            GameHost.Run(0.5f);

            GameHost.Drag(bear.transform.position + Vector3.up, plane.transform.position);
            Assert.NotEqual(CharacterBodyState.Stand, controller.BodyState);
            GameHost.Drag(bear.transform.position + Vector3.up * 0.5f, new Vector3(-2, 0, 0));
            GameHost.Run(2);
            Assert.Equal(CharacterBodyState.Stand, controller.BodyState);
        }

        /// <summary>
        /// The apple dropped into the packer's Wrapper slot must end packed inside a PresentBox,
        /// with its graphics hidden. Unpack, given 3 s, must show its graphics and collision again,
        /// put it back under the packer and destroy the box.
        /// </summary>
        [Fact]
        public void APresentPackedAtThePackerOpensWithItsContent()
        {
            Scenery.GoToLocation();
            var boxPrefab = Item("GiftBox");
            var present = boxPrefab.gameObject.AddComponent<PresentBox>();
            Scenery.Set(present, "_slot", Scenery.Slot<SlotDropDetector>(boxPrefab.transform, "Inside", new Vector3(0, 0.2f, 0)));
            Scenery.Set(present, "_unpackingFX", Scenery.Child(Scenery.Prefabs, "Confetti"));
            var spawner = Scenery.Spawner(Item("Apple"), boxPrefab);
            var packer = Scenery.Inactive("Packer");
            var slot = Scenery.Slot<PresentPackerSlot>(packer.transform, "Wrapper", new Vector3(-1, 0.2f, 0));
            Scenery.Set(slot, "_boxPrefabs", new[] { boxPrefab.gameObject });
            Scenery.Set(slot, "_presentPosition", Scenery.Child(packer.transform, "Spot").transform);
            Scenery.Set(slot, "_presentMovingSlot", Scenery.Child(packer.transform, "Belt"));
            packer.SetActive(true);
            var apple = spawner.Spawn("Apple", new Vector3(-2, 0, 1));
            GameHost.Run(0.5f);

            Scenery.DragItem(apple, slot.transform.position);
            GameHost.Run(2);
            // FindObjectOfType only finds active objects, so this is the box the packer set up,
            // not the GiftBox prefab.
            var box = Object.FindObjectOfType<PresentBox>();
            Assert.True(apple.IsPacked && !apple.Graphics.GameObject.activeSelf);

            box.Unpack();
            GameHost.Run(3);
            Assert.False(apple.IsPacked);
            Assert.True(apple.Graphics.GameObject.activeSelf && apple.Collision.GameObject.activeSelf);
            Assert.Same(packer.transform, apple.transform.parent);
            Assert.True(box == null);
        }

        [Fact]
        public void TheLaserSwordTakesTheBladeColourOfTheCrystalItTouches()
        {
            Scenery.GoToLocation();
            var prefab = Scenery.Prefab<LaserSword>("LaserSword", new Vector3(0.2f, 0.2f, 1));
            // The blade starts with BladeBlue. The only ColorBlade entry pairs BladeRed with red.
            var red = new Material((Shader)null) { name = "BladeRed" };
            var blade = prefab.gameObject.AddComponent<MeshRenderer>();
            blade.sharedMaterial = new Material((Shader)null) { name = "BladeBlue" };
            var beam = prefab.gameObject.AddComponent<LineRenderer>();
            Scenery.Set(prefab, "_meshRenderer", blade);
            Scenery.Set(prefab, "_lineRenderer", beam);
            Scenery.Set(prefab, "_colorBlade", new List<ColorBlade> { new ColorBlade { material = red, color = Color.red } });
            var spawner = Scenery.Spawner(prefab, Item("Crystal"));
            var sword = (LaserSword)spawner.Spawn("LaserSword", new Vector3(-2, 0, 1));
            var crystal = spawner.Spawn("Crystal", new Vector3(1, 0, 0));
            GameHost.Run(0.5f);

            // The sword is dragged onto the crystal, 0.15 above the crystal's origin. The mesh
            // material, the line's start colour and the saved ColorBlade state must all switch to
            // red.
            GameHost.Drag(sword.transform.position + Vector3.up * 0.1f, crystal.transform.position + Vector3.up * 0.15f);
            Assert.Equal("BladeRed", sword.GetComponent<MeshRenderer>().sharedMaterial.name);
            Assert.Equal(Color.red, sword.GetComponent<LineRenderer>().startColor);
            Assert.Equal("BladeRed", sword.State["ColorBlade"]);
        }

        [Fact]
        public void ASmoothSoundFadesOutWhenItsStopTimeComes()
        {
            Scenery.GoToLocation();
            var machine = Scenery.Inactive("Machine");
            machine.AddComponent<Animator>().runtimeAnimatorController = Scenery.Controller(OpenClose);
            var controller = machine.AddComponent<BaseAnimationController>();
            controller.AnimationEvents = new List<IAnimationEvent>
            {
                new SoundEvent { AnimationName = "Base Layer.Opened", TimeToPlay = 0, TimeToStop = 0.3f, Sound = Sound.Present_Open, IsSmooth = true, Smooth = 0.4f, TargetGameObject = machine }
            };
            machine.SetActive(true);
            GameHost.Run(0.5f);

            controller.Handler["IsOpened"] = true;
            GameHost.Run(0.5f);
            // The AudioSource is looked for under the machine, the event's TargetGameObject.
            var source = machine.GetComponentInChildren<AudioSource>();
            Assert.True(source != null && source.isPlaying && source.volume < 1);
            GameHost.Run(0.4f);
            Assert.False(Sound.Present_Open.IsPlaying());
        }

        [Fact]
        public void AStatesHandlersRunOncePerUpdateThoughTheStateLoopsOrTheyRemoveThemselves()
        {
            Scenery.GoToLocation();
            var wheel = Scenery.Inactive("Wheel");
            wheel.AddComponent<Animator>().runtimeAnimatorController = Scenery.Controller(Spin);
            var controller = wheel.AddComponent<BaseAnimationController>();
            wheel.SetActive(true);
            var handler = controller.Handler;
            int entered = 0, once = 0, ticks = 0;
            // The handlers are declared null first so that each lambda can refer to itself and
            // remove itself.
            System.Action firstEnter = null, atHalf = null;
            firstEnter = () => handler.RemoveEnterHandler("Base Layer.Spin", firstEnter);
            atHalf = () => { once++; handler.RemoveHandler("Base Layer.Spin", atHalf); };
            handler.AddEnterHandler("Base Layer.Spin", firstEnter);
            handler.AddEnterHandler("Base Layer.Spin", () => entered++);
            handler.AddHandler("Base Layer.Spin", atHalf, 0.5f);
            // The every-tick handler counts the updates, one per frame.
            handler.AddHandlerEveryTick("Base Layer.Spin", () => ticks++);

            // Stepping the engine by exactly one FrameTime per frame makes 30 frames give 30
            // ticks.
            for (int frame = 0; frame < 30; frame++)
            {
                EngineHost.Step(GameHost.FrameTime);
            }
            // The looping state is entered once, so each enter handler runs once. The count of 1
            // for entered also shows that firstEnter removing itself, while the enter handlers
            // run, does not skip the handler added after it. The half-way handler removes itself
            // after its first call.
            Assert.Equal(new[] { 1, 1, 30 }, new[] { entered, once, ticks });
        }

        [Fact]
        public void ALoopingStatesSpeedCurveIsReadWithinEachCycle()
        {
            Scenery.GoToLocation();
            var animator = new GameObject("Wheel").AddComponent<Animator>();
            // Spin's length of 0.1 becomes 1, so one cycle lasts a second. The curve rises from
            // speed 1 at time 0 to 3 at time 1, and holds 3 past the end.
            animator.runtimeAnimatorController = Scenery.Controller(Spin.Replace("0.1", "1"));
            var curve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 3));
            var handler = new AnimatorStateHandler(animator, new List<SpeedCurveParameters> { new SpeedCurveParameters("Base Layer.Spin", curve) });

            // The loop stops once normalizedTime reaches 1, where the first cycle ends, or after
            // 90 frames.
            for (int frame = 0; frame < 90 && animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1; frame++)
            {
                EngineHost.Step(GameHost.FrameTime);
                handler.Update();
            }
            // A speed of 1 to 1.5 means the curve was read near the start of the new cycle.
            // Reading it at a normalizedTime of 1 or more would give 3.
            Assert.InRange(animator.speed, 1, 1.5f);
        }

        [Fact]
        public void ShoesPutOnComeOffOnceHoweverOftenTheCharacterIsDragged()
        {
            Scenery.GoToLocation();
            Scenery.Spawner(Item("Shoe"));
            var bear = Character(Vector3.zero);
            var controller = bear.GetComponent<CharacterAnimationController>();
            Scenery.Set(controller, "_leftFoot", Scenery.Slot<SlotDropDetector>(bear.transform, "LeftFoot", new Vector3(-0.3f, 0.1f, 0.3f)));
            Scenery.Set(controller, "_rightFoot", Scenery.Slot<SlotDropDetector>(bear.transform, "RightFoot", new Vector3(0.3f, 0.1f, 0.3f)));
            GameHost.Run(0.5f);
            // The shoes are put on after the bear has started. The 1.5 s run lets both appear
            // before they are counted.
            controller.PutOnShoes("Shoe");
            GameHost.Run(1.5f);
            var indexer = Object.FindObjectOfType<ObjectIndexer>();
            // The indexer counts two Shoe extras, as many as the foot slots set above.
            Assert.Equal(2, indexer.CountOfExtraElement("Shoe"));

            // Two short drags, the second while the shoes still shrink away.
            Vector2 body = Camera.main.WorldToScreenPoint(bear.transform.position + Vector3.up);
            // Each drag is a touch down on the body, three moves of 20 more pixels to the right
            // and a touch up, each followed by one frame.
            for (int drag = 0; drag < 2; drag++)
            {
                EngineHost.TouchDown(0, body);
                EngineHost.Step(GameHost.FrameTime);
                for (int i = 1; i <= 3; i++)
                {
                    EngineHost.TouchMove(0, body + Vector2.right * 20 * i);
                    EngineHost.Step(GameHost.FrameTime);
                }
                EngineHost.TouchUp(0);
                EngineHost.Step(GameHost.FrameTime);
            }
            GameHost.Run(2);
            // Both shoes must be gone after the repeated drags, counted 0 and not below.
            Assert.Equal(0, indexer.CountOfExtraElement("Shoe"));
        }

        [Fact]
        public void ABackupOfTheEventsRestoresThemForEveryStateUnderTheirsAndTheirMountPoints()
        {
            Scenery.GoToLocation();
            var bear = new GameObject("Bear");
            var paw = Scenery.Child(bear.transform, "Paw Left");
            var container = bear.AddComponent<FXContainer>();
            var controller = bear.AddComponent<BaseAnimationController>();
            controller.AnimationEvents = new List<IAnimationEvent>
            {
                new SoundEvent { AnimationName = "Base Layer.Sit", Sound = Sound.Present_Open, TargetGameObject = bear },
                new CompositeFXEvent { AnimationName = "Base Layer.Sit.Eat", FXName = "New Entry", MountPoint = paw, FXContainer = container },
                new CompositeFXEvent { AnimationName = "Base Layer.Sit.Idle", FXName = "New Entry", FXContainer = container }
            };
            // The state tree passed to the proxy has Sit with the two children Idle and Eat.
            var states = new List<AnimationStateInfo> { new AnimationStateInfo { FullName = "Base Layer.Sit", Child = new List<AnimationStateInfo>
            {
                new AnimationStateInfo { FullName = "Base Layer.Sit.Idle" }, new AnimationStateInfo { FullName = "Base Layer.Sit.Eat" }
            } } };

            XmlUtils.SaveFile(Application.persistentDataPath, "Bear", new CharacterAnimationControllerXmlProxy("Bear", controller, states));
            // LoadSettings takes the controller by ref. restored starts as the same object, and
            // the asserts read controller, so the loaded events are expected on that instance.
            BaseAnimationController restored = controller;
            XmlUtils.LoadFile<CharacterAnimationControllerXmlProxy>(Application.persistentDataPath, "Bear").LoadSettings(ref restored);
            // The sound set on Sit comes back once for each child state, in the order of the
            // children, Idle then Eat.
            Assert.Equal(new[] { "Base Layer.Sit.Idle", "Base Layer.Sit.Eat" }, controller.AnimationEvents.OfType<SoundEvent>().Select(e => e.AnimationName));
            // The effects keep their own mount points: paw for Eat and none for Idle.
            Assert.Equal(new[] { paw, null }, controller.AnimationEvents.OfType<CompositeFXEvent>().Select(e => e.MountPoint));
        }

        private static CharacterMovableObject Character(Vector3 position)
        {
            var bear = Scenery.Inactive("CHA_Bear");
            bear.transform.position = position;
            // A 1.6 tall box centred 0.8 up runs from the bear's feet at y = 0 to 1.6.
            var box = Scenery.Child(bear.transform, "Collision").AddComponent<BoxCollider>();
            box.size = new Vector3(0.8f, 1.6f, 0.6f);
            box.center = new Vector3(0, 0.8f, 0);
            var skin = Scenery.Child(bear.transform, "Graphics").AddComponent<SkinnedMeshRenderer>();
            skin.sharedMaterial = new Material((Shader)null);
            Scenery.Slot<MouthSlotDropDetector>(bear.transform, "Mouth", new Vector3(0, 1.4f, 0.3f));
            var left = Scenery.Slot<HandSlotDropDetector>(bear.transform, "LeftHand", new Vector3(-0.7f, 1, 0.3f));
            var right = Scenery.Slot<HandSlotDropDetector>(bear.transform, "RightHand", new Vector3(0.7f, 1, 0.3f));
            // Each hand names the other as _otherHand, and each is told which hand it is.
            Scenery.Set(left, "_otherHand", right);
            Scenery.Set(left, "_hand", HandState.LeftHand);
            Scenery.Set(right, "_otherHand", left);
            Scenery.Set(right, "_hand", HandState.RightHand);
            // The animator has only the hand flags as Bool parameters, on a single Idle state.
            bear.AddComponent<Animator>().runtimeAnimatorController = Scenery.Controller(Flags("LeftHandUp", "RightHandUp", "ItemInLeftHand", "ItemInRightHand", "TwoHandedItem"));
            bear.AddComponent<Rigidbody>();
            bear.AddComponent<HandleProvider>();
            var character = bear.AddComponent<CharacterMovableObject>();
            character.Head = skin;
            character.Ears = new[] { skin };
            var controller = bear.AddComponent<CharacterAnimationController>();
            Scenery.Set(controller, "_leftHand", left);
            Scenery.Set(controller, "_rightHand", right);
            // Every field is set while the bear is inactive, and it is activated last.
            bear.SetActive(true);
            return character;
        }

        /// <summary>
        /// Closed is the default state. IsOpened true (If) moves it to Opened, and IsOpened false
        /// (IfNot) moves it back.
        /// </summary>
        private const string OpenClose = @"{ ""parameters"": [ { ""name"": ""IsOpened"", ""type"": ""Bool"" } ],
            ""layers"": [ { ""defaultState"": ""Closed"", ""states"": [
                { ""name"": ""Closed"", ""transitions"": [ { ""to"": ""Opened"", ""conditions"": [ { ""parameter"": ""IsOpened"", ""mode"": ""If"" } ] } ] },
                { ""name"": ""Opened"", ""transitions"": [ { ""to"": ""Closed"", ""conditions"": [ { ""parameter"": ""IsOpened"", ""mode"": ""IfNot"" } ] } ] } ] } ] }";

        private static MovableObject Item(string name)
        {
            // Spawn looks the prefab up by this name. Each item is a 0.3 unit cube with a
            // Rigidbody added.
            var item = Scenery.Prefab<MovableObject>(name, new Vector3(0.3f, 0.3f, 0.3f));
            item.gameObject.AddComponent<Rigidbody>();
            return item;
        }

        private static string Flags(params string[] names)
        {
            // Writes one Bool parameter per name and a single layer with one Idle state. For
            // example, Flags("IsBroken") gives the parameter list [ { "name": "IsBroken", "type":
            // "Bool" } ].
            return "{ \"parameters\": [" + string.Join(",", names.Select(n => "{ \"name\": \"" + n + "\", \"type\": \"Bool\" }")) + "], \"layers\": [ { \"states\": [ { \"name\": \"Idle\" } ] } ] }";
        }

        /// <summary>
        /// One looping state of length 0.1 with no parameters.
        /// </summary>
        private const string Spin = @"{ ""layers"": [ { ""states"": [ { ""name"": ""Spin"", ""length"": 0.1, ""loop"": true } ] } ] }";

        /// <summary>
        /// Play moves to Done at exit time 1, after one full pass of Play.
        /// </summary>
        private const string PlayOnce = @"{ ""layers"": [ { ""states"": [
            { ""name"": ""Play"", ""transitions"": [ { ""to"": ""Done"", ""hasExitTime"": true, ""exitTime"": 1 } ] },
            { ""name"": ""Done"", ""behaviours"": [] } ] } ] }";




    }
}
