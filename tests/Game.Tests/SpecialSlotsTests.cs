using DRARITEC.Animation;
using DRARITEC.Bears3.Location;
using DRARITEC.Config;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Drop;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Slots that do more than hold an item and a dance zone, played with a fed finger in a location
    /// of the booted game.
    /// </summary>
    public class SpecialSlotsTests
    {
        [Fact]
        public void TheRobotStaysPutUntilABatteryGoesInsideItThenFollowsTheFinger()
        {
            Scenery.GoToLocation();
            var robotPrefab = Scenery.Prefab<RobotMovableObject>("CHA_Robot", new Vector3(0.8f, 1, 0.8f));
            Scenery.Slot<MouthSlotDropDetector>(robotPrefab.transform, "Mouth", new Vector3(0, 0.8f, 0));
            // The battery slot sits at local (0.7, 0.5, 0), so with the robot at the origin the
            // battery is later dropped at world (0.7, 0.5, 0).
            EngineHost.SetSerializedField(robotPrefab, "_batterySlot", Scenery.Slot<BatterySlotDropDetector>(robotPrefab.transform, "Battery", new Vector3(0.7f, 0.5f, 0)));
            var spawner = Scenery.Spawner(robotPrefab, Scenery.Prefab<MovableObject>("Battery", Vector3.one * 0.3f));
            var robot = spawner.Spawn("CHA_Robot", Vector3.zero);
            var battery = spawner.Spawn("Battery", new Vector3(-2, 0, -1));
            GameHost.Run(1);

            GameHost.Drag(robot.transform.position + Vector3.up * 0.5f, new Vector3(2, 0, -2));
            // Exact equality: without a battery the robot must not move at all.
            Assert.Equal(Vector3.zero, robot.transform.position);

            // +0.15 is the middle of the battery's 0.3 box.
            GameHost.Drag(battery.transform.position + Vector3.up * 0.15f, robot.transform.Find("Battery").position);
            Assert.False(battery.Graphics.GameObject.activeSelf);
            GameHost.Drag(robot.transform.position + Vector3.up * 0.5f, new Vector3(2, 0, -2));
            // With the battery in, the robot follows to within 0.3 of (2, 0, -2).
            Assert.InRange(Vector3.Distance(robot.transform.position, new Vector3(2, 0, -2)), 0, 0.3f);
        }

        [Fact]
        public void TheBluffSlotShowsItsStandInAndTheGearSlotSetsTheItemOnTheGearAndPlaysIt()
        {
            Scenery.GoToLocation();
            var log = Scenery.Prefab<MovableObject>("Log", Vector3.one * 0.4f);
            Scenery.Child(log.transform, "Wheel").AddComponent<Animator>();
            var spawner = Scenery.Spawner(Scenery.Prefab<MovableObject>("Apple", Vector3.one * 0.4f), log);
            var shelf = new GameObject("Shelf").transform;
            var bluff = Scenery.Slot<BluffSlotDropDetector>(shelf, "Bluff", new Vector3(-2, 1, 0));
            bluff._bluff = Scenery.Child(shelf, "StandIn");
            bluff._bluff.SetActive(false);
            var gear = Scenery.Slot<ApplyGearSlot>(shelf, "Gear", new Vector3(2, 1, 0));
            var axle = Scenery.Child(shelf, "Axle").transform;
            axle.position = new Vector3(2, 0.5f, -0.5f);
            // The axle at (2, 0.5, -0.5) is where the gear slot must put the log, checked by exact
            // position.
            EngineHost.SetSerializedField(gear, "_gearPosition", axle);
            var apple = spawner.Spawn("Apple", new Vector3(-1, 0, -2));
            // log now holds the spawned copy, not the prefab; its Wheel child's animator must get
            // Play set.
            log = spawner.Spawn("Log", new Vector3(1, 0, -2));
            GameHost.Run(1);

            GameHost.Drag(apple.transform.position + Vector3.up * 0.2f, bluff.transform.position);
            GameHost.Drag(log.transform.position + Vector3.up * 0.2f, gear.transform.position);

            Assert.Same(apple, bluff.AttachedMovableObject);
            Assert.True(bluff._bluff.activeSelf);
            Assert.False(apple.Graphics.GameObject.activeSelf);
            Assert.Equal(axle.position, log.transform.position);
            Assert.True(log.GetComponentInChildren<Animator>().GetBool("Play"));
        }

        [Fact]
        public void ABearDroppedOnTheDanceFloorDancesUntilItIsTakenOff()
        {
            Scenery.GoToLocation();
            var bearPrefab = Scenery.Prefab<CharacterMovableObject>("CHA_Bear", new Vector3(0.8f, 1, 0.8f));
            Scenery.Slot<MouthSlotDropDetector>(bearPrefab.transform, "Mouth", new Vector3(0, 0.8f, 0));
            bearPrefab.gameObject.AddComponent<Animator>();
            bearPrefab.gameObject.AddComponent<CharacterAnimationController>();
            var bear = Scenery.Spawner(bearPrefab).Spawn("CHA_Bear", new Vector3(-2, 0, 0));
            var zone = new GameObject("DanceFloor");
            // Built inactive so the zone controller wakes with _slot already set; the floor slot
            // sits at world (2, 0.5, 0) with a 1-unit box and takes characters only.
            zone.SetActive(false);
            zone.transform.position = new Vector3(2, 0, 0);
            var floor = Scenery.Slot<SlotDropDetector>(zone.transform, "Floor", new Vector3(0, 0.5f, 0));
            floor.GetComponent<BoxCollider>().size = Vector3.one;
            floor.AcceptedFlags = ItemType.Character;
            var type = typeof(MovableObject).Assembly.GetType("DRARITEC.Manipulation.Controllers.AnimatedZoneController");
            // Same reflection as Scenery.AddGameComponent, written inline: the controller type is
            // internal.
            EngineHost.SetSerializedField((Component)typeof(GameObject).GetMethod("AddComponent", System.Type.EmptyTypes).MakeGenericMethod(type).Invoke(zone, null), "_slot", floor);
            zone.SetActive(true);
            GameHost.Run(1);
            var animator = bear.GetComponent<Animator>();

            GameHost.Drag(bear.transform.position + Vector3.up * 0.5f, floor.transform.position);
            Assert.True(animator.GetBool("Dance"));
            GameHost.Drag(bear.transform.position + Vector3.up * 0.5f, new Vector3(0, 0, -2));
            Assert.False(animator.GetBool("Dance"));
        }

        [Fact]
        public void ABearInTheShrinkingRayIsTinyUntilItIsTakenOut()
        {
            Scenery.GoToLocation();
            var bearPrefab = Scenery.Prefab<CharacterMovableObject>("CHA_Bear", new Vector3(0.8f, 1, 0.8f));
            Scenery.Slot<MouthSlotDropDetector>(bearPrefab.transform, "Mouth", new Vector3(0, 0.8f, 0));
            var bear = Scenery.Spawner(bearPrefab).Spawn("CHA_Bear", new Vector3(-2, 0, 0));
            var ray = Scenery.Slot<SlotDropDetector>(new GameObject("Ray").transform, "Spot", new Vector3(2, 0.5f, 0));
            ray.GetComponent<BoxCollider>().size = Vector3.one;
            ray.AcceptedFlags = ItemType.Character;
            // The ray shrinks a second after the bear is seated in it (its accepted actions' delay).
            EngineHost.SetSerializedField(ray, "Delay", 1);
            ray.gameObject.AddComponent<DRARITEC.Manipulation.CharacterScaler>();
            GameHost.Run(1);

            GameHost.Drag(bear.transform.position + Vector3.up * 0.5f, ray.transform.position);
            GameHost.Run(0.5f);
            // Scale is compared exactly to 0.05 on every axis.
            Assert.Equal(new Vector3(0.05f, 0.05f, 0.05f), bear.transform.localScale);
            // Grabbed 0.02 above the pivot because the shrunk box is 0.05 high (1 × 0.05) with its
            // middle at 0.025; the earlier +0.5 would miss it.
            GameHost.Drag(bear.transform.position + Vector3.up * 0.02f, new Vector3(0, 0, -2));
            Assert.Equal(Vector3.one, bear.transform.localScale);
        }

        [Fact]
        public void AGoodFuseInTheFuseBoxLightsTheLampUntilItIsTakenOutAndABurntOneDoesNot()
        {
            Scenery.GoToLocation();
            var fuse = Scenery.Prefab<MovableObject>("Fuse", Vector3.one * 0.3f);
            var container = fuse.gameObject.AddComponent<DRARITEC.Manipulation.FuseContainer>();
            EngineHost.SetSerializedField(container, "_activeObject", Scenery.Child(fuse.transform, "Whole"));
            // Wires the container's two children, Whole and Burnt; both fuses come from this
            // prefab, so only Deactivate sets the burnt one apart.
            EngineHost.SetSerializedField(container, "_inavtiveObject", Scenery.Child(fuse.transform, "Burnt"));
            var spawner = Scenery.Spawner(fuse);
            var good = spawner.Spawn("Fuse", new Vector3(-2, 0, -1));
            var burnt = spawner.Spawn("Fuse", new Vector3(0, 0, -2));
            burnt.GetComponent<DRARITEC.Manipulation.FuseContainer>().Deactivate();
            var box = new GameObject("FuseBox");
            box.SetActive(false);
            var socket = Scenery.Slot<SlotDropDetector>(box.transform, "Socket", new Vector3(2, 1, 0));
            var lamp = Scenery.Child(box.transform, "Lamp");
            lamp.AddComponent<DRARITEC.Manipulation.Activatable>();
            lamp.SetActive(false);
            var switcher = socket.gameObject.AddComponent<DRARITEC.Events.ObjectActivateController>();
            switcher.Objects = new[] { lamp };
            // The socket's controller switches the lamp for an item named "Fuse", which both fuses
            // are.
            switcher.Activators = new[] { "Fuse" };
            box.SetActive(true);
            GameHost.Run(1);

            GameHost.Drag(burnt.transform.position + Vector3.up * 0.15f, socket.transform.position);
            Assert.Same(burnt, socket.AttachedMovableObject);
            Assert.False(lamp.activeSelf);
            // Dragged from its pivot while seated and moved back to (0, 0, -2) to free the socket
            // for the good fuse.
            GameHost.Drag(burnt.transform.position, new Vector3(0, 0, -2));
            GameHost.Drag(good.transform.position + Vector3.up * 0.15f, socket.transform.position);
            Assert.True(lamp.activeSelf);
            GameHost.Drag(good.transform.position, new Vector3(-2, 0, -1));
            Assert.False(lamp.activeSelf);
        }
    }
}
