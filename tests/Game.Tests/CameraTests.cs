/*
 * Tests for the location camera's scrolling. Each test calls LocationWithScrolling, which swaps
 * the camera's scroll controller for a ScrollController over new CameraBounds. The test then
 * drives the camera with touches fed through Slide, or with a car run along a spline, stepping the
 * engine frame by frame. Assertions read the camera transform's x, or use EdgeX to get the world x
 * where the view's left edge meets the z = 0 plane.
 */
using System.Collections.Generic;
using System.Linq;
using DRARITEC.Bears3.Location;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Drop;
using DRARITEC.Manipulation.FreeSpace;
using QuabeVia.Controller.Camera;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The location's camera on a real scroll controller with bounds, moved by a fed finger.
    /// </summary>
    public class CameraTests
    {
        [Fact]
        public void OneFingerScrollsTheCameraWithInertiaAndTheViewStopsAtTheBounds()
        {
            // The bounds' side offsets given either way round, the second as the defaults have them.
            foreach (float left in new[] { 15f, -15f })
            {
                // The bounds' right offset is set to the negative of left, so the two passes get
                // the offsets 15 and -15 in opposite order.
                var camera = LocationWithScrolling(out var bounds, left);

                // A 30 pixel slide, moved 3 pixels a frame and lifted while still moving. The
                // camera must be past x 0.1 at the lift, then keep going by more than another 0.1
                // over the next second, which is the inertia.
                Slide(new Vector2(640, 400), new Vector2(670, 400));
                float atLift = camera.position.x;
                GameHost.Run(1);
                Assert.True(atLift > 0.1f);
                Assert.True(camera.position.x > atLift + 0.1f);

                // Five 700 pixel flings in a row push the camera well past any point inside the
                // bounds, so only the clamp can stop it.
                for (int i = 0; i < 5; i++)
                {
                    Slide(new Vector2(300, 400), new Vector2(1000, 400));
                }
                GameHost.Run(1);
                // The left screen edge must sit at world x 10 or more, yet no farther than the
                // bounds' xMax plus 0.01. So the view reached the bound and was held there.
                Assert.InRange(EdgeX(0), 10, bounds.Bounds.xMax + 0.01f);
            }
        }

        [Fact]
        public void AFingerOnTheTrayOrOnACharacterLeavesTheCameraWhereItIs()
        {
            var camera = LocationWithScrolling(out _);
            // A bear two units along x, given a mouth slot next, gives the second slide a
            // character to land on.
            var bear = Scenery.Spawner(Scenery.Prefab<CharacterMovableObject>("CHA_Bear", new Vector3(0.8f, 1, 0.8f))).Spawn("CHA_Bear", new Vector3(2, 0, 0));
            Scenery.Slot<DRARITEC.Manipulation.Drop.MouthSlotDropDetector>(bear.transform, "Mouth", new Vector3(0, 0.8f, 0));
            GameHost.Run(1);

            // Screen row 90 lies near the bottom of the view, where the test name puts the tray. A
            // 300 pixel slide there must not scroll.
            Slide(new Vector2(640, 90), new Vector2(940, 90));
            // The point half a unit above the bear's origin, projected to the screen, so the touch
            // lands on its body.
            Vector2 onBear = Camera.main.WorldToScreenPoint(bear.transform.position + Vector3.up * 0.5f);
            Slide(onBear, onBear + new Vector2(300, 0));
            GameHost.Run(1);

            // The camera's x must still be 0 to three decimals after both slides, while the bear's
            // x dropping from 2 to below 0 shows the second slide did drag it.
            Assert.Equal(0, camera.position.x, 3);
            Assert.True(bear.transform.position.x < 0);
        }

        [Fact]
        public void TheCarRaceTakesTheCameraAlongWithTheCarAndThenBackWhereItWas()
        {
            var camera = LocationWithScrolling(out _);
            var spawner = Scenery.Spawner(Scenery.Prefab<MovableObject>("Log", Vector3.one * 0.4f));
            var track = new GameObject("Track");
            // Components added to an inactive GameObject get no Awake or OnEnable until it is
            // activated, so the track stays off until every serialized field below is set.
            track.SetActive(false);
            var car = Scenery.Child(track.transform, "Car");
            car.transform.position = new Vector3(-4, 0, -3);
            Scenery.Child(car.transform, "Engine").AddComponent<DRARITEC.Bears3.EngineSound>();
            var spline = Scenery.Child(track.transform, "Spline").transform;
            // Start and End make a straight path 14 units long along x at z = -3, and the car
            // begins at the Start point.
            Scenery.Child(spline, "Start").transform.position = new Vector3(-4, 0, -3);
            Scenery.Child(spline, "End").transform.position = new Vector3(10, 0, -3);
            var follower = car.AddComponent<FluffyUnderware.Curvy.Controllers.SplineController>();
            EngineHost.SetSerializedField(follower, "_spline", spline);
            EngineHost.SetSerializedField(follower, "_speed", 7f);
            var free = Scenery.Child(track.transform, "Free");
            free.AddComponent<MostFreeTrigger>();
            Scenery.Child(free.transform, "Spot").AddComponent<SpaceCounter>();
            // Four slots on the car, one for each TrackStats entry, each filled with a Log by code
            // before the race.
            var slots = new[] { "Chassis_Wheel", "Chassis_Body", "Chassis_Engine", "Chassis_Seat" }
                .Select(name => Scenery.Slot<SlotDropDetector>(car.transform, name, Vector3.zero)).ToList();
            var stats = track.AddComponent<TrackStats>();
            EngineHost.SetSerializedField(stats, "_wheel", new List<Element> { new Element { obj = slots[0] } });
            EngineHost.SetSerializedField(stats, "_body", new Element { obj = slots[1] });
            EngineHost.SetSerializedField(stats, "_engine", new Element { obj = slots[2] });
            EngineHost.SetSerializedField(stats, "_char", new Element { obj = slots[3] });
            var race = track.AddComponent<Track>();
            EngineHost.SetSerializedField(race, "_track", follower);
            EngineHost.SetSerializedField(race, "_car", car);
            EngineHost.SetSerializedField(race, "_barrier", track.AddComponent<Animator>());
            EngineHost.SetSerializedField(race, "_arm", car.AddComponent<Animator>());
            EngineHost.SetSerializedField(race, "stats", stats);
            track.SetActive(true);
            // Every slot accepts a freshly spawned Log through CodeAccept, with no drag involved.
            slots.ForEach(slot => slot.Accept(spawner.Spawn("Log", Vector3.zero), out _, new AcceptInfo { AcceptType = AcceptType.CodeAccept }));
            GameHost.Run(1);

            race.StartMoveCar();
            float farthest = 0;
            // Six seconds of fixed frames, keeping the largest camera x seen, since the end
            // position alone cannot show that the camera moved.
            for (float t = 0; t < 6; t += GameHost.FrameTime)
            {
                EngineHost.Step(GameHost.FrameTime);
                farthest = Mathf.Max(farthest, camera.position.x);
            }

            // At its farthest the camera must have followed the car to between x 5 and 6, and when
            // the six seconds end it must be within 0.01 of (0, 6, 8).
            Assert.InRange(farthest, 5, 6);
            Assert.InRange(Vector3.Distance(new Vector3(0, 6, 8), camera.position), 0, 0.01f);
        }

        /// <summary>
        /// A location whose camera scrolls over bounds 30 wide, its rotation axis far ahead, in place
        /// of the start's still controller.
        /// </summary>
        private static Transform LocationWithScrolling(out CameraBounds bounds, float left = 15f)
        {
            Scenery.GoToLocation();
            var camera = Camera.main.gameObject;
            // DestroyImmediate removes the old controller at once, whereas Destroy would leave it
            // in place until the end of the frame while the new one starts.
            Object.DestroyImmediate(camera.GetComponent<BaseScrollController>());
            bounds = new GameObject("Bounds").AddComponent<CameraBounds>();
            EngineHost.SetSerializedField(bounds, "_left", left);
            // Right mirrors left, so the pair of offsets spans 30 units whichever sign left has.
            EngineHost.SetSerializedField(bounds, "_right", -left);
            EngineHost.SetSerializedField(bounds, "_up", 4.76f);
            EngineHost.SetSerializedField(bounds, "_down", -2f);
            EngineHost.SetSerializedField(bounds, "_axisOfRotation", new Vector2(0, -1000));
            var scroll = camera.AddComponent<ScrollController>();
            EngineHost.SetSerializedField(scroll, "_bounds", bounds);
            // Half a second of frames lets the new controller and bounds start before the test
            // moves anything.
            GameHost.Run(0.5f);
            return camera.transform;
        }

        /// <summary>Where the screen's middle row at x meets the floor's height... the bounds' plane.</summary>
        private static float EdgeX(float screenX)
        {
            // Screen y 360 is used as the middle row. The plane through the origin with normal
            // Vector3.forward is z = 0, and the ray's distance to it gives the world point under
            // that pixel.
            var ray = Camera.main.ScreenPointToRay(new Vector2(screenX, 360));
            new Plane(Vector3.forward, Vector3.zero).Raycast(ray, out float distance);
            return ray.GetPoint(distance).x;
        }

        private static void Slide(Vector2 from, Vector2 to)
        {
            // One frame with the finger held still, then ten frames that each move a tenth of the
            // way: 640 to 670 goes in steps of 3 pixels. The lift happens in the same frame as the
            // last move, so the finger leaves with speed.
            EngineHost.TouchDown(0, from);
            EngineHost.Step(GameHost.FrameTime);
            for (int i = 1; i <= 10; i++)
            {
                EngineHost.TouchMove(0, Vector2.Lerp(from, to, i / 10f));
                if (i == 10)
                {
                    // Lifted while still moving, as a fling.
                    EngineHost.TouchUp(0);
                }
                EngineHost.Step(GameHost.FrameTime);
            }
        }
    }
}
