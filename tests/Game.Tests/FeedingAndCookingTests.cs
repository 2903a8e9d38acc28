/*
 * The Item and Bear helpers build prefabs that are registered with Scenery.Spawner, and the tests
 * drag the spawned copies onto mouths, bins, pans, jars and plates. States attaches a
 * LiquidContainer with named states, so a test can read the current state or emptiness by name
 * after a drop. The checks cover which objects were destroyed, what a slot holds and which state
 * an item is in.
 */
using System.Collections.Generic;
using System.Linq;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Drop;
using DRARITEC.Manipulation.StatesContainers;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Feeding, combining and cooking in a location of the booted game: items dropped with a fed
    /// finger on mouths, pans, jars and each other, with the recipes of Config/MainConfig.
    /// </summary>
    public class FeedingAndCookingTests
    {
        /// <summary>
        /// The apple leaves nothing in the mouth, while the banana is replaced there by a Peel.
        /// This depends on the Peel prefab being registered with the spawner.
        /// </summary>
        [Fact]
        public void TheBearEatsAnAppleAndIsLeftWithThePeelOfABanana()
        {
            Scenery.GoToLocation();
            var spawner = Scenery.Spawner(Bear(), Item("Apple"), Item("Banana"), Item("Peel"));
            var mouth = spawner.Spawn("CHA_Bear", Vector3.zero).GetComponentInChildren<MouthSlotDropDetector>();
            var apple = spawner.Spawn("Apple", new Vector3(-2, 0, -1));
            var banana = spawner.Spawn("Banana", new Vector3(2, 0, -1));
            GameHost.Run(1);

            GameHost.Drag(apple.transform.position + Vector3.up * 0.2f, mouth.transform.position);
            GameHost.Run(1);
            // Unity's overloaded == treats a destroyed object as equal to null, which a plain
            // reference check such as Assert.Null would not see.
            Assert.True(apple == null);
            Assert.Null(mouth.AttachedMovableObject);

            GameHost.Drag(banana.transform.position + Vector3.up * 0.2f, mouth.transform.position);
            GameHost.Run(1);
            Assert.True(banana == null);
            Assert.Equal("Peel", mouth.AttachedMovableObject.name);
        }

        /// <summary>
        /// The plate carries a Dirty state whose container type is CanBeClear, and the bin only
        /// accepts garbage.
        /// </summary>
        [Fact]
        public void TheBinSwallowsGarbageAndWashesADirtyPlateItGivesBack()
        {
            Scenery.GoToLocation();
            var plate = Item("Plate");
            var dirt = States(plate.gameObject, "Dirty");
            EngineHost.SetSerializedField(dirt, "_containerType", DRARITEC.Config.StatesContainerType.CanBeClear);
            var spawner = Scenery.Spawner(plate, Item("Peel"));
            var bin = Scenery.Slot<GarbageSlotDropDetector>(new GameObject("Bin").transform, "Slot", new Vector3(2, 0.5f, 0));
            EngineHost.SetSerializedField(bin, "_acceptedFlags", DRARITEC.Config.ItemType.Garbage);
            var peel = spawner.Spawn("Peel", new Vector3(-2, 0, -1));
            plate = spawner.Spawn("Plate", new Vector3(-2, 0, 1));
            GameHost.Run(1);

            GameHost.Drag(peel.transform.position + Vector3.up * 0.2f, bin.transform.position);
            GameHost.Drag(plate.transform.position + Vector3.up * 0.2f, bin.transform.position);
            GameHost.Run(1);

            // The peel is destroyed, but the plate survives, is not kept by the bin and ends with
            // no state set, so it was cleaned and handed back rather than swallowed.
            Assert.True(peel == null);
            Assert.NotNull(plate);
            Assert.Null(bin.AttachedMovableObject);
            Assert.False(plate.GetComponent<StatesContainer>().IsAnyState);
        }

        /// <summary>
        /// The magic box is built inactive with a hole slot that accepts garbage and a generator
        /// child. The child holds the key prefab, a MostFreeTrigger, a SpaceCounter spot and a gift
        /// slot.
        /// </summary>
        [Fact]
        public void TheMagicBoxSwallowsGarbageGivesAKeyInItsPlaceAndCloses()
        {
            Scenery.GoToLocation();
            var key = Item("Key");
            var spawner = Scenery.Spawner(Item("Peel"), key);
            var box = new GameObject("MagicBox");
            box.SetActive(false);
            box.transform.position = new Vector3(2, 0, 0);
            var magic = Scenery.Slot<MagicBoxSlotDropDetector>(box.transform, "Hole", new Vector3(0, 1, 0));
            magic.AcceptedFlags = DRARITEC.Config.ItemType.Garbage;
            var generatorObject = Scenery.Child(box.transform, "Generator");
            var generator = generatorObject.AddComponent<DRARITEC.Manipulation.Generators.ItemsGenerator>();
            EngineHost.SetSerializedField(generator, "_itemsToGenerate", new List<GameObject> { key.gameObject });
            generatorObject.AddComponent<DRARITEC.Manipulation.FreeSpace.MostFreeTrigger>();
            Scenery.Child(generatorObject.transform, "Spot").AddComponent<DRARITEC.Manipulation.FreeSpace.SpaceCounter>();
            var gift = Scenery.Slot<SlotDropDetector>(generatorObject.transform, "Gift", new Vector3(0, 0.5f, -0.5f));
            // The hole's OnAcceptedActions event calls the generator's Generate, so swallowing an
            // item is what makes the key.
            var swallowed = new UnityEngine.Events.UnityEvent();
            swallowed.AddListener(generator.Generate);
            EngineHost.SetSerializedField(magic, "OnAcceptedActions", swallowed);
            // The box starts opened, and the final assertion expects it closed after the peel is
            // swallowed.
            EngineHost.SetSerializedField(box.AddComponent<OpenCloseController>(), "_isOpened", true);
            box.SetActive(true);
            var peel = spawner.Spawn("Peel", new Vector3(-2, 0, -1));
            GameHost.Run(1);

            GameHost.Drag(peel.transform.position + Vector3.up * 0.2f, magic.transform.position);
            GameHost.Run(1);

            Assert.True(peel == null);
            // The generated key must end up attached to the gift slot.
            Assert.Equal("Key", gift.AttachedMovableObject?.name);
            Assert.False(box.GetComponent<OpenCloseController>().IsOpened);
        }

        /// <summary>
        /// Dropping the saw on the log removes the log, and the saw itself remains. Two Planks must
        /// appear within 0.2 of the log's spot at (2, 0, 0).
        /// </summary>
        [Fact]
        public void ASawDroppedOnALogCutsItIntoTwoPlanksAndStaysWhole()
        {
            Scenery.GoToLocation();
            var spawner = Scenery.Spawner(Item("Saw"), Item("Log"), Item("Planks"));
            var saw = spawner.Spawn("Saw", new Vector3(-2, 0, -1));
            var log = spawner.Spawn("Log", new Vector3(2, 0, 0));
            GameHost.Run(1);

            GameHost.Drag(saw.transform.position + Vector3.up * 0.2f, log.transform.position + Vector3.up * 0.2f);

            Assert.True(log == null);
            Assert.NotNull(saw);
            // The planks are found by name among all MovableObjects, since the test holds no
            // reference to them.
            var planks = Object.FindObjectsOfType<MovableObject>().Where(mo => mo.name == "Planks").ToList();
            Assert.Equal(2, planks.Count);
            Assert.All(planks, plank => Assert.InRange(Vector3.Distance(plank.transform.position, new Vector3(2, 0, 0)), 0, 0.2f));
        }

        /// <summary>
        /// The pan prefab carries a consume slot 0.3 above it, and the sausage starts in its Raw
        /// state.
        /// </summary>
        [Fact]
        public void ARawSausagePutInThePanIsFriedThere()
        {
            Scenery.GoToLocation();
            var sausage = Item("Sausage");
            States(sausage.gameObject, "Raw", "Fried");
            var pan = Item("Pan");
            Scenery.Slot<ConsumeSlotDropDetector>(pan.transform, "Pan", new Vector3(0, 0.3f, 0));
            var spawner = Scenery.Spawner(sausage, pan);
            var inPan = spawner.Spawn("Pan", new Vector3(2, 0, 0)).GetComponentInChildren<ConsumeSlotDropDetector>();
            sausage = spawner.Spawn("Sausage", new Vector3(-2, 0, -1));
            GameHost.Run(1);

            GameHost.Drag(sausage.transform.position + Vector3.up * 0.2f, inPan.transform.position);

            Assert.Same(sausage, inPan.AttachedMovableObject);
            // After the drag's settling second, the same sausage sits in the pan and has moved on
            // to Fried.
            Assert.Equal("Fried", sausage.GetComponent<StatesContainer>().CurrentState);
        }

        [Fact]
        public void ALemonTurnsTheJarsWaterToLemonadeAndTheBearDrinksItAndEatsFromThePlate()
        {
            Scenery.GoToLocation();
            var jar = Item("Jar");
            var liquid = States(jar.gameObject, "Water", "Lemonade");
            var plate = Item("Plate");
            // The plate gets a DishController and the jar a JarController, each pointed at its own
            // slot 0.3 above the item. The jar's controller also reads the Water/Lemonade
            // container.
            var dish = plate.gameObject.AddComponent<DishController>();
            EngineHost.SetSerializedField(dish, "_slot", Scenery.Slot<SlotDropDetector>(plate.transform, "Slot", new Vector3(0, 0.3f, 0)));
            var jarController = jar.gameObject.AddComponent<JarController>();
            EngineHost.SetSerializedField(jarController, "_liquidContainer", liquid);
            EngineHost.SetSerializedField(jarController, "_slot", Scenery.Slot<SlotDropDetector>(jar.transform, "Slot", new Vector3(0, 0.3f, 0)));
            var spawner = Scenery.Spawner(Bear(), jar, plate, Item("Lemon"), Item("Apple"));
            var mouth = spawner.Spawn("CHA_Bear", Vector3.zero).GetComponentInChildren<MouthSlotDropDetector>();
            jar = spawner.Spawn("Jar", new Vector3(2, 0, 0));
            plate = spawner.Spawn("Plate", new Vector3(-2, 0, 0));
            var lemon = spawner.Spawn("Lemon", new Vector3(2, 0, -2));
            var apple = spawner.Spawn("Apple", new Vector3(-2, 0, -2));
            GameHost.Run(1);

            // The lemon is released at the jar's slot height and the apple at the plate's. The
            // lemon is used up, and the jar turns to Lemonade.
            GameHost.Drag(lemon.transform.position + Vector3.up * 0.2f, jar.transform.position + Vector3.up * 0.3f);
            GameHost.Drag(apple.transform.position + Vector3.up * 0.2f, plate.transform.position + Vector3.up * 0.3f);
            Assert.True(lemon == null);
            Assert.Equal("Lemonade", jar.GetComponent<LiquidContainer>().CurrentState);
            // The apple's parent is the plate's slot and the slot's parent is the plate, so the
            // apple sits on the plate.
            Assert.Same(plate.transform, apple.transform.parent.parent);

            // The jar and then the plate are dragged to the mouth. The jar's liquid is emptied and
            // the apple eaten, while the plate itself stays and the mouth is left holding nothing.
            GameHost.Drag(jar.transform.position + Vector3.up * 0.2f, mouth.transform.position);
            GameHost.Drag(plate.transform.position + Vector3.up * 0.1f, mouth.transform.position);
            GameHost.Run(1);
            Assert.True(jar.GetComponent<LiquidContainer>().IsEmpty);
            Assert.True(apple == null);
            Assert.NotNull(plate);
            Assert.Null(mouth.AttachedMovableObject);
        }

        [Fact]
        public void ASaucepanThatStartsWithSoupIsFoodForAMouthThatTakesOnlyFood()
        {
            Scenery.GoToLocation();
            var saucepan = Item("Saucepan");
            var controller = saucepan.gameObject.AddComponent<SaucepanController>();
            Scenery.Set(controller, "_liquidContainer", States(saucepan.gameObject, "Soup"));
            Scenery.Set(controller, "_boilingEffect", Scenery.Child(saucepan.transform, "Steam"));
            Scenery.Set(controller, "_slot", Scenery.Slot<SlotDropDetector>(saucepan.transform, "Slot", new Vector3(0, 0.3f, 0)));
            var spawner = Scenery.Spawner(Bear(), saucepan);
            var mouth = spawner.Spawn("CHA_Bear", Vector3.zero).GetComponentInChildren<MouthSlotDropDetector>();
            // The flag is changed on the spawned bear's mouth, not on the prefab, so only this
            // bear takes food alone.
            mouth.AcceptedFlags = DRARITEC.Config.ItemType.Food;
            saucepan = spawner.Spawn("Saucepan", new Vector3(2, 0, 0));
            GameHost.Run(1);

            GameHost.Drag(saucepan.transform.position + Vector3.up * 0.2f, mouth.transform.position);
            GameHost.Run(1);
            Assert.True(saucepan.GetComponent<LiquidContainer>().IsEmpty);
        }

        /// <summary>
        /// Every item uses the same 0.4 vector on each axis, and the drags in these tests grab
        /// items 0.2 above their origin.
        /// </summary>
        private static MovableObject Item(string name)
        {
            return Scenery.Prefab<MovableObject>(name, Vector3.one * 0.4f);
        }

        /// <summary>
        /// The bear prefab gets a mouth slot 0.8 above its origin. Tests find that slot on spawned
        /// copies with GetComponentInChildren.
        /// </summary>
        private static CharacterMovableObject Bear()
        {
            var bear = Scenery.Prefab<CharacterMovableObject>("CHA_Bear", new Vector3(0.8f, 1, 0.8f));
            Scenery.Slot<MouthSlotDropDetector>(bear.transform, "Mouth", new Vector3(0, 0.8f, 0));
            return bear;
        }

        /// <summary>The item's state container, starting in its first state.</summary>
        private static LiquidContainer States(GameObject item, params string[] states)
        {
            // states[0] becomes the default state, so an empty array throws
            // IndexOutOfRangeException. Each name becomes a StateView in the listed order; for
            // example, States(x, "Raw", "Fried") starts Raw and lists Fried second. A
            // LiquidContainer is used even for non-liquid states such as the plate's Dirty.
            var container = item.AddComponent<LiquidContainer>();
            EngineHost.SetSerializedField(container, "_defaultState", states[0]);
            EngineHost.SetSerializedField(container, "_states", states.Select(s => new StatesContainer.StateView { State = s }).ToList());
            return container;
        }
    }
}
