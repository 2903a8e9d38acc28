/*
 * Drag-and-drop tests in a booted location. Each test calls GoToLocation, builds prefabs and slots
 * with Scenery, spawns objects and runs a second of frames. It then moves the objects with
 * GameHost.Drag between world points, or with raw touches. Assertions check which slot holds an
 * object, its parent and local pose, a character's body state, and the layers of its graphics.
 * Apple, Bear, Hand and Pose are the shared builders, and Bear sets each hand's _otherHand to the
 * other hand.
 */
using System.Linq;
using DRARITEC;
using DRARITEC.Animation;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Drop;
using DRARITEC.Manipulation.Handles;
using DRARITEC.Spawn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Items and characters dragged with a fed finger in a location of the booted game, onto slots,
    /// hands and seats built here.
    /// </summary>
    public class DragAndDropTests
    {
        [Fact]
        public void AnItemDroppedOnASlotSnapsIntoItAndDraggedOutComesLooseOnTheFloor()
        {
            Scenery.GoToLocation();
            var shelf = Scenery.Slot<SlotDropDetector>(new GameObject("Shelf").transform, "Slot", new Vector3(2, 1, 0));
            var apple = Scenery.Spawner(Apple()).Spawn("Apple", new Vector3(-2, 0, 0));
            GameHost.Run(1);

            // The touch is taken 0.2 above the apple's origin. Dropped on the slot, the apple must
            // become the slot's attached object and its child, and sit exactly at the slot's
            // position.
            GameHost.Drag(apple.transform.position + Vector3.up * 0.2f, shelf.transform.position);
            Assert.Same(apple, shelf.AttachedMovableObject);
            Assert.Same(shelf.transform, apple.transform.parent);
            Assert.Equal(shelf.transform.position, apple.transform.position);

            // Dragged out onto the floor, it must leave the slot, lose its parent and land within
            // 0.3 of the drop point.
            GameHost.Drag(apple.transform.position, new Vector3(-1, 0, -1));
            Assert.Null(shelf.AttachedMovableObject);
            Assert.Null(apple.transform.parent);
            Assert.InRange(Vector3.Distance(apple.transform.position, new Vector3(-1, 0, -1)), 0, 0.3f);
        }

        [Fact]
        public void AnItemDroppedWhereNoSurfaceIsGoesBackToTheFloorSpotOrTheSlotItCameFrom()
        {
            Scenery.GoToLocation();
            var shelf = Scenery.Slot<SlotDropDetector>(new GameObject("Shelf").transform, "Slot", new Vector3(2, 1, 0));
            var spawner = Scenery.Spawner(Apple());
            var loose = spawner.Spawn("Apple", new Vector3(-2, 0, 0));
            var held = spawner.Spawn("Apple", shelf.transform.position);
            // CodeAccept puts the second apple straight into the slot before any drag.
            shelf.Accept(held, out _, new AcceptInfo { AcceptType = AcceptType.CodeAccept });
            GameHost.Run(1);

            // Far off at the top of the screen, beyond the floor's edge.
            GameHost.Drag(loose.transform.position + Vector3.up * 0.2f, new Vector3(0, 5.5f, -40));
            GameHost.Drag(held.transform.position, new Vector3(0, 5.5f, -40));

            // The loose apple must be back within 0.01 of its spawn point, and the held one must
            // be back in the shelf at the slot's exact position.
            Assert.InRange(Vector3.Distance(loose.transform.position, new Vector3(-2, 0, 0)), 0, 0.01f);
            Assert.Same(held, shelf.AttachedMovableObject);
            Assert.Equal(shelf.transform.position, held.transform.position);
        }

        [Fact]
        public void AnItemInASlotTakesThePoseItsHandleGivesForThatSlotOfThatCharacter()
        {
            Scenery.GoToLocation();
            var apple = Apple();
            // The prefab gets two handles before the spawner sees it: one keyed by the bare slot
            // name LeftHand and one keyed by CHA_Bear/LeftHand. Both spawned apples therefore
            // carry both handles.
            EngineHost.SetSerializedField(apple.GetComponent<HandleProvider>(), "_handles", new System.Collections.Generic.List<Handle>
            {
                new Handle { SlotName = "LeftHand", SlotTransform = Pose(new Vector3(0, 0.1f, 0), 0) },
                new Handle { SlotName = "CHA_Bear/LeftHand", SlotTransform = Pose(new Vector3(0.2f, 0, 0), 90) }
            });
            var spawner = Scenery.Spawner(apple, Bear());
            var bear = spawner.Spawn("CHA_Bear", new Vector3(2, 0, 0));
            // The shelf's slot is also named LeftHand but belongs to no character, so only the
            // bare-name handle can match it.
            var shelf = Scenery.Slot<SlotDropDetector>(new GameObject("Shelf").transform, "LeftHand", new Vector3(-2, 1, 0));
            var first = spawner.Spawn("Apple", new Vector3(0, 0, -1));
            var second = spawner.Spawn("Apple", new Vector3(1, 0, -2));
            GameHost.Run(1);

            GameHost.Drag(first.transform.position + Vector3.up * 0.2f, shelf.transform.position);
            GameHost.Drag(second.transform.position + Vector3.up * 0.2f, Hand(bear, "LeftHand").transform.position);

            // The first apple takes the bare-name pose (0, 0.1, 0). The second, in the bear's left
            // hand, takes the CHA_Bear-qualified pose, shifted 0.2 in x and turned 90 degrees
            // about y.
            Assert.Equal(new Vector3(0, 0.1f, 0), first.transform.localPosition);
            Assert.Equal(new Vector3(0.2f, 0, 0), second.transform.localPosition);
            Assert.Equal(90, second.transform.localEulerAngles.y, 2);
        }

        [Fact]
        public void ATwoHandedItemGivenToTheOtherHandIsHeldInItsOwnAndLeavesNoRoomForAnother()
        {
            Scenery.GoToLocation();
            var spawner = Scenery.Spawner(Bear(), Apple(), Scenery.Prefab<MovableObject>("Guitar", new Vector3(0.3f, 0.6f, 0.3f)));
            var bear = spawner.Spawn("CHA_Bear", Vector3.zero);
            var guitar = spawner.Spawn("Guitar", new Vector3(2, 0, -1));
            var apple = spawner.Spawn("Apple", new Vector3(-2, 0, -1));
            GameHost.Run(1);

            // The guitar is aimed at the left hand yet must end in the right one. The apple then
            // aimed at that same left hand must stay empty-handed and unparented.
            GameHost.Drag(guitar.transform.position + Vector3.up * 0.3f, Hand(bear, "LeftHand").transform.position);
            GameHost.Drag(apple.transform.position + Vector3.up * 0.2f, Hand(bear, "LeftHand").transform.position);

            Assert.Same(guitar, Hand(bear, "RightHand").AttachedMovableObject);
            Assert.Null(Hand(bear, "LeftHand").AttachedMovableObject);
            Assert.Null(apple.transform.parent);
        }

        [Fact]
        public void ACharacterSeatedInACarSitsAndHidesWhatItHoldsUntilItIsTakenOut()
        {
            Scenery.GoToLocation();
            var bearPrefab = Bear();
            // Animator and HandLessCharAnimationController go on the prefab, so the spawned bear
            // has a body state to check.
            bearPrefab.gameObject.AddComponent<Animator>();
            bearPrefab.gameObject.AddComponent<HandLessCharAnimationController>();
            var spawner = Scenery.Spawner(bearPrefab, Apple());
            var bear = spawner.Spawn("CHA_Bear", new Vector3(-2, 0, 0));
            var apple = spawner.Spawn("Apple", Vector3.zero);
            // The bear starts with the apple in its left hand, placed there by code.
            Hand(bear, "LeftHand").Accept(apple, out _, new AcceptInfo { AcceptType = AcceptType.CodeAccept });
            var car = new GameObject("Car");
            car.transform.position = new Vector3(2, 0, 0);
            var seat = Scenery.Slot<CarCharacterSlotDropDetector>(car.transform, "Seat", new Vector3(0, 0.5f, 0));
            // A one-unit box makes the seat a large drop target.
            seat.GetComponent<BoxCollider>().size = Vector3.one;
            GameHost.Run(1);
            var body = bear.GetComponent<HandLessCharAnimationController>();

            GameHost.Drag(bear.transform.position + Vector3.up * 0.5f, seat.transform.position);
            Assert.Same(bear, seat.AttachedMovableObject);
            // Seated, the bear's body state is SitInCar and the apple's graphics object is
            // switched off. Dragged out to the floor, the bear stands again and the apple shows.
            Assert.Equal(CharacterBodyState.SitInCar, body.BodyState);
            Assert.False(apple.Graphics.GameObject.activeSelf);

            GameHost.Drag(bear.transform.position + Vector3.up * 0.5f, new Vector3(0, 0, -2));
            Assert.Null(seat.AttachedMovableObject);
            Assert.Equal(CharacterBodyState.Stand, body.BodyState);
            Assert.True(apple.Graphics.GameObject.activeSelf);
        }

        [Fact]
        public void TheRollerCoasterSeatTakesNoOneWhileTheCarRunsAndLaysARiderDownWhenItStops()
        {
            Scenery.GoToLocation();
            var bearPrefab = Bear();
            bearPrefab.gameObject.AddComponent<Animator>();
            bearPrefab.gameObject.AddComponent<HandLessCharAnimationController>();
            var bear = Scenery.Spawner(bearPrefab).Spawn("CHA_Bear", new Vector3(-2, 0, 0));
            var ride = new GameObject("Coaster");
            // The ride is built inactive so its spline controller and seats start only once
            // configured. The rail runs half a unit along -z at speed 0.1.
            ride.SetActive(false);
            var rail = Scenery.Child(ride.transform, "Rail").transform;
            Scenery.Child(rail, "From").transform.position = new Vector3(2, 0, 0);
            Scenery.Child(rail, "To").transform.position = new Vector3(2, 0, -0.5f);
            var cart = Scenery.Child(ride.transform, "Cart");
            var roller = cart.AddComponent<FluffyUnderware.Curvy.Controllers.SplineController>();
            EngineHost.SetSerializedField(roller, "_spline", rail);
            EngineHost.SetSerializedField(roller, "_speed", 0.1f);
            var seat = Scenery.Slot<RailSlotDropDetector>(cart.transform, "Seat", new Vector3(0, 0.5f, 0));
            seat.GetComponent<BoxCollider>().size = Vector3.one;
            EngineHost.SetSerializedField(seat, "_roller", roller);
            // The front seat sets its rider's body state to LieOnBack.
            EngineHost.SetSerializedField(seat, "_state", CharacterBodyState.LieOnBack);
            ride.SetActive(true);
            // Prepare and then Play set the cart running before the first frame is run.
            roller.Prepare();
            roller.Play();
            GameHost.Run(1);

            // A rider saved in the back seat is seated again when the ride loads running.
            var backSeat = Scenery.Slot<RailSlotDropDetector>(cart.transform, "BackSeat", new Vector3(1.5f, 0.5f, 0));
            EngineHost.SetSerializedField(backSeat, "_roller", roller);
            var rider = Scenery.Spawner(bearPrefab).Spawn("CHA_Bear", new Vector3(4, 0, 0));
            // The saved state holds the rider's Guid under "Attached". ManualStart, sent after
            // State is set, must parent that rider to the back seat and mark it attached.
            var saved = new DRARITEC.State.ObjectState();
            saved.Add("Attached", rider.UniqueId.Guid);
            backSeat.State = saved;
            backSeat.SendMessage("ManualStart");
            Assert.Same(backSeat.transform, rider.transform.parent);
            Assert.True(rider.IsAttached);

            // While the cart runs, the drop is refused. Three seconds later the same drag seats
            // the bear and leaves it in LieOnBack.
            GameHost.Drag(bear.transform.position + Vector3.up * 0.5f, seat.transform.position);
            Assert.Null(seat.AttachedMovableObject);
            GameHost.Run(3);
            GameHost.Drag(bear.transform.position + Vector3.up * 0.5f, seat.transform.position);
            Assert.Same(bear, seat.AttachedMovableObject);
            Assert.Equal(CharacterBodyState.LieOnBack, bear.GetComponent<HandLessCharAnimationController>().BodyState);
        }

        [Fact]
        public void AnItemWhoseGraphicsAreReplacedTakesTheNewOnesOutOfTheRaysWhileDragged()
        {
            Scenery.GoToLocation();
            var apple = Scenery.Spawner(Apple()).Spawn("Apple", new Vector3(-2, 0, 0));
            // Gift is a child of the prefabs root with a box collider raised half a unit, and it
            // serves as the apple's replacement graphics.
            var gift = Scenery.Child(Scenery.Prefabs, "Gift");
            gift.AddComponent<BoxCollider>().center = new Vector3(0, 0.5f, 0);
            GameHost.Run(1);
            apple.Graphics.ChangeGraphics(gift);
            // The box collider whose name starts with Gift is taken as the copy of the new
            // graphics under the apple.
            var shown = apple.GetComponentsInChildren<BoxCollider>().Single(box => box.name.StartsWith("Gift")).gameObject;

            // A raw touch, 40 pixels of movement and one frame start the drag, and the new
            // graphics must then be on IgnoreRaycast. After the lift and a second of frames they
            // must be back on layer 0.
            Vector2 from = Camera.main.WorldToScreenPoint(apple.transform.position + Vector3.up * 0.5f);
            EngineHost.TouchDown(0, from);
            EngineHost.Step(GameHost.FrameTime);
            EngineHost.TouchMove(0, from + new Vector2(40, 0));
            EngineHost.Step(GameHost.FrameTime);
            Assert.Equal(QuabeVia.Layers.IgnoreRaycast.LayerIndex, shown.layer);
            EngineHost.TouchUp(0);
            GameHost.Run(1);
            Assert.Equal(0, shown.layer);
        }

        private static MovableObject Apple()
        {
            return Scenery.Prefab<MovableObject>("Apple", Vector3.one * 0.4f);
        }

        /// <summary>A bear with a mouth and two hands, each hand the other's pair.</summary>
        private static CharacterMovableObject Bear()
        {
            // The bear prefab is built with size (0.8, 1, 0.8), a mouth slot above, and hands at
            // -0.7 and 0.7 in x.
            var bear = Scenery.Prefab<CharacterMovableObject>("CHA_Bear", new Vector3(0.8f, 1, 0.8f));
            Scenery.Slot<MouthSlotDropDetector>(bear.transform, "Mouth", new Vector3(0, 0.8f, 0));
            var left = Scenery.Slot<HandSlotDropDetector>(bear.transform, "LeftHand", new Vector3(-0.7f, 0.6f, 0));
            var right = Scenery.Slot<HandSlotDropDetector>(bear.transform, "RightHand", new Vector3(0.7f, 0.6f, 0));
            // Each hand is given its side and the other hand as its _otherHand.
            EngineHost.SetSerializedField(left, "_hand", DRARITEC.Config.HandState.LeftHand);
            EngineHost.SetSerializedField(left, "_otherHand", right);
            EngineHost.SetSerializedField(right, "_hand", DRARITEC.Config.HandState.RightHand);
            EngineHost.SetSerializedField(right, "_otherHand", left);
            return bear;
        }

        private static HandSlotDropDetector Hand(MovableObject bear, string name)
        {
            // Finds the child with that name on the object and returns its HandSlotDropDetector.
            return bear.transform.Find(name).GetComponent<HandSlotDropDetector>();
        }

        private static MiniTransform Pose(Vector3 position, float yaw)
        {
            // The pose comes from a new GameObject's transform, set to the local position and a
            // yaw about y, then wrapped in a MiniTransform.
            var pose = new GameObject("Pose").transform;
            pose.localPosition = position;
            pose.localEulerAngles = new Vector3(0, yaw, 0);
            return new MiniTransform(pose);
        }
    }
}
