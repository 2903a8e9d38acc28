using System.Collections.Generic;
using DRARITEC.Animation;
using DRARITEC.Audio;
using DRARITEC.Config;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Drop;
using DRARITEC.Manipulation.Handles;
using DRARITEC.State;
using UnityDI.SceneObjectBinding;
using DRARITEC.Unity;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>
    /// Animation-driven sounds and effects, characters' hands and creatures, built in a location of
    /// the booted game as a scene holds them.
    /// </summary>
    public class AnimationTests
    {
        [Fact]
        public void AnEnteredStatePlaysItsSoundAndItsPooledEffectUntilItIsLeft()
        {
            Scenery.GoToLocation();
            var machine = new GameObject("Machine");
            machine.SetActive(false);
            machine.AddComponent<Animator>().runtimeAnimatorController = Controller(OpenClose);
            var nozzle = Scenery.Child(machine.transform, "Nozzle");
            var sparks = Scenery.Child(Scenery.Prefabs, "Sparks");
            EngineHost.SetSerializedField(sparks.AddComponent<ParticleSystem>(), "_playOnAwake", false);
            var container = machine.AddComponent<FXContainer>();
            EngineHost.SetSerializedField(container, "_containerEntries", new List<FXContainerEntry>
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
            GameHost.Run(0.5f);
            Assert.False(Sound.Present_Open.IsPlaying());

            controller.Handler["IsOpened"] = true;
            GameHost.Run(0.2f);
            Assert.True(Sound.Present_Open.IsPlaying());
            var effect = nozzle.GetComponentInChildren<ParticleSystem>();
            Assert.True(effect.isPlaying);

            controller.Handler["IsOpened"] = false;
            GameHost.Run(0.2f);
            Assert.False(Sound.Present_Open.IsPlaying());
            Assert.False(effect.gameObject.activeSelf);

            controller.Handler["IsOpened"] = true;
            GameHost.Run(0.2f);
            Assert.Same(effect, nozzle.GetComponentInChildren<ParticleSystem>());
            Assert.True(effect.isPlaying);
        }

        [Fact]
        public void AnItemInAHandRaisesItAndARestoredHandIsRaisedAgainOnManualStart()
        {
            Scenery.GoToLocation();
            var spawner = Scenery.Spawner(Scenery.Prefab<MovableObject>("Apple", new Vector3(0.3f, 0.3f, 0.3f)));
            var bear = Character(Vector3.zero);
            var apple = spawner.Spawn("Apple", new Vector3(-2, 0, 1));
            GameHost.Run(0.5f);
            var hands = bear.GetComponent<CharacterAnimationController>();

            GameHost.Drag(apple.transform.position + Vector3.up * 0.15f, hands.LeftHand.transform.position);
            Assert.Same(apple, hands.LeftHand.AttachedMovableObject);
            Assert.True(bear.Animator.GetBool("LeftHandUp") && bear.Animator.GetBool("ItemInLeftHand"));
            var saved = new ObjectState { { "ItemInLeftHand", hands.State["ItemInLeftHand"] } };
            GameHost.Drag(apple.transform.position + Vector3.up * 0.15f, new Vector3(2, 0, 1));
            Assert.False(bear.Animator.GetBool("LeftHandUp") || bear.Animator.GetBool("ItemInLeftHand"));

            // As a load has it: the apple lies under the hand of the restored bear, whose state is
            // set before every scene object gets ManualStart.
            var restored = Character(new Vector3(3, 0, -2));
            var restoredHands = restored.GetComponent<CharacterAnimationController>();
            apple.transform.SetParent(restoredHands.LeftHand.transform, false);
            restoredHands.State = saved;
            foreach (var sceneObject in Object.FindObjectsOfType<SceneObject>())
            {
                sceneObject.SendMessage("ManualStart", SendMessageOptions.DontRequireReceiver);
            }
            GameHost.Run(0.2f);
            Assert.True(restored.Animator.GetBool("LeftHandUp") && restored.Animator.GetBool("ItemInLeftHand"));
        }

        private static CharacterMovableObject Character(Vector3 position)
        {
            var bear = new GameObject("CHA_Bear");
            bear.SetActive(false);
            bear.transform.position = position;
            var box = Scenery.Child(bear.transform, "Collision").AddComponent<BoxCollider>();
            box.size = new Vector3(0.8f, 1.6f, 0.6f);
            box.center = new Vector3(0, 0.8f, 0);
            Scenery.Child(bear.transform, "Graphics");
            Scenery.Slot<MouthSlotDropDetector>(bear.transform, "Mouth", new Vector3(0, 1.4f, 0.3f));
            var left = Scenery.Slot<HandSlotDropDetector>(bear.transform, "LeftHand", new Vector3(-0.7f, 1, 0.3f));
            var right = Scenery.Slot<HandSlotDropDetector>(bear.transform, "RightHand", new Vector3(0.7f, 1, 0.3f));
            EngineHost.SetSerializedField(left, "_otherHand", right);
            EngineHost.SetSerializedField(left, "_hand", HandState.LeftHand);
            EngineHost.SetSerializedField(right, "_otherHand", left);
            EngineHost.SetSerializedField(right, "_hand", HandState.RightHand);
            bear.AddComponent<Animator>().runtimeAnimatorController = Controller(Hands);
            bear.AddComponent<Rigidbody>();
            bear.AddComponent<HandleProvider>();
            var character = bear.AddComponent<CharacterMovableObject>();
            var controller = bear.AddComponent<CharacterAnimationController>();
            EngineHost.SetSerializedField(controller, "_leftHand", left);
            EngineHost.SetSerializedField(controller, "_rightHand", right);
            var detector = AddGameComponent(left.gameObject, "DRARITEC.Manipulation.Drag.DragDetector");
            EngineHost.SetSerializedField(controller, "_leftHandDragDetector", detector);
            bear.SetActive(true);
            return character;
        }

        private const string Hands = @"{ ""parameters"": [ { ""name"": ""LeftHandUp"", ""type"": ""Bool"" }, { ""name"": ""RightHandUp"", ""type"": ""Bool"" },
            { ""name"": ""ItemInLeftHand"", ""type"": ""Bool"" }, { ""name"": ""ItemInRightHand"", ""type"": ""Bool"" }, { ""name"": ""TwoHandedItem"", ""type"": ""Bool"" }, { ""name"": ""BodyState"", ""type"": ""Int"" } ],
            ""layers"": [ { ""states"": [ { ""name"": ""Stand"" } ] } ] }";

        private const string OpenClose = @"{ ""parameters"": [ { ""name"": ""IsOpened"", ""type"": ""Bool"" } ],
            ""layers"": [ { ""defaultState"": ""Closed"", ""states"": [
                { ""name"": ""Closed"", ""transitions"": [ { ""to"": ""Opened"", ""conditions"": [ { ""parameter"": ""IsOpened"", ""mode"": ""If"" } ] } ] },
                { ""name"": ""Opened"", ""transitions"": [ { ""to"": ""Closed"", ""conditions"": [ { ""parameter"": ""IsOpened"", ""mode"": ""IfNot"" } ] } ] } ] } ] }";

        /// <summary>Adds a component of a game type the tests can't name (an internal class), as a scene file does.</summary>
        private static Component AddGameComponent(GameObject gameObject, string typeName)
        {
            var type = typeof(MovableObject).Assembly.GetType(typeName);
            return (Component)typeof(GameObject).GetMethod("AddComponent", System.Type.EmptyTypes).MakeGenericMethod(type).Invoke(gameObject, null);
        }

        private static RuntimeAnimatorController Controller(string json)
        {
            var controller = new RuntimeAnimatorController();
            JsonConvert.PopulateObject(json, controller);
            return controller;
        }
    }
}
