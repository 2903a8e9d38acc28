using System.Collections.Generic;
using System.Linq;
using DRARITEC.Audio;
using DRARITEC.Bears3;
using DRARITEC.Bears3.Location;
using DRARITEC.Manipulation;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Drop;
using DRARITEC.Manipulation.FreeSpace;
using FluffyUnderware.Curvy.Controllers;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>
    /// The locations' own objects (race track, fire, space objects, drop zones, hints), built in a
    /// location of the booted game as its scene holds them.
    /// </summary>
    public class LocationObjectsTests
    {
        [Fact]
        public void TheFinishedRaceCarDrivesTheTrackAndLosesAPartAtTheEnd()
        {
            Scenery.GoToLocation();
            var names = new[] { "Wheel", "CarBody", "Motor", "Driver" };
            var spawner = Scenery.Spawner(names.Select(Part).ToArray());
            var track = new GameObject("Track");
            track.SetActive(false);
            var car = Scenery.Child(track.transform, "Car");
            var path = Scenery.Child(track.transform, "Path").transform;
            Scenery.Child(path, "Start").transform.position = new Vector3(-2, 0, -1);
            Scenery.Child(path, "Finish").transform.position = new Vector3(6, 0, -1);
            var spline = car.AddComponent<SplineController>();
            EngineHost.SetSerializedField(spline, "_spline", path);
            EngineHost.SetSerializedField(spline, "_speed", 8f);
            EngineHost.SetSerializedField(Scenery.Child(car.transform, "Engine").AddComponent<EngineSound>(), "_sound", Sound.engine_working);
            var slots = new[] { "Chassis_Front", "Body", "EngineBay", "Seat" }.Select((slotName, i) =>
            {
                var slot = Scenery.Slot<SlotDropDetector>(car.transform, slotName, new Vector3(-1.5f + i, 0.3f, 0));
                EngineHost.SetSerializedField(slot, "_forceAcceptList", new List<string> { names[i] });
                return slot;
            }).ToArray();
            var light = Scenery.Child(track.transform, "Light");
            var stats = Scenery.Child(track.transform, "Stats").AddComponent<TrackStats>();
            EngineHost.SetSerializedField(stats, "_wheel", new List<Element> { new Element { obj = slots[0] } });
            EngineHost.SetSerializedField(stats, "_body", new Element { obj = slots[1] });
            EngineHost.SetSerializedField(stats, "_engine", new Element { obj = slots[2] });
            EngineHost.SetSerializedField(stats, "_char", new Element { obj = slots[3] });
            EngineHost.SetSerializedField(stats, "_lightBarrier", new Element { stateOn = light });
            EngineHost.SetSerializedField(stats, "_lightStats", new Element());
            EngineHost.SetSerializedField(stats, "_iconTable", new Element());
            var arm = Triggered(Scenery.Child(track.transform, "Arm"));
            var barrier = Triggered(Scenery.Child(track.transform, "Barrier"));
            var pit = Scenery.Child(track.transform, "Pit");
            var spot = Scenery.Child(pit.transform, "Spot").AddComponent<SpaceCounter>();
            pit.AddComponent<MostFreeTrigger>();
            var race = track.AddComponent<Track>();
            EngineHost.SetSerializedField(race, "_track", spline);
            EngineHost.SetSerializedField(race, "_car", car);
            EngineHost.SetSerializedField(race, "_arm", arm);
            EngineHost.SetSerializedField(race, "_barrier", barrier);
            EngineHost.SetSerializedField(race, "stats", stats);
            track.SetActive(true);
            car.transform.position = new Vector3(-2, 0, -1);
            // Three parts are fitted, as a restored scene has them; the driver stands by.
            var parts = names.Select((name, i) => spawner.Spawn(name, i < 3 ? slots[i].transform.position : new Vector3(-2, 0, 1.5f))).ToArray();
            for (int i = 0; i < 3; i++)
            {
                slots[i].Accept(parts[i], out _, new AcceptInfo { AcceptType = AcceptType.CodeAccept });
            }
            GameHost.Run(0.5f);

            race.StartMoveCar();
            GameHost.Run(1.5f);
            Assert.True(Played(arm) && !Played(barrier) && !light.activeSelf);
            Assert.Equal(0, spline.AbsolutePosition);

            GameHost.Drag(parts[3].transform.position + Vector3.up * 0.15f, slots[3].transform.position);
            Assert.True(light.activeSelf);
            race.StartMoveCar();
            GameHost.Run(1.3f);
            Assert.True(Played(barrier) && !Object.FindObjectOfType<EventSystem>().enabled);
            Assert.True(spline.AbsolutePosition > 0);
            Assert.True(Sound.engine_working.IsPlaying());
            GameHost.Run(1.5f);
            Assert.Equal(new Vector3(6, 0, -1), car.transform.position);
            Assert.True(Object.FindObjectOfType<EventSystem>().enabled);
            Assert.Same(spot.transform, parts[0].transform.parent);
            Assert.Null(slots[0].AttachedMovableObject);
        }

        private static MovableObject Part(string name)
        {
            var part = Scenery.Prefab<MovableObject>(name, new Vector3(0.3f, 0.3f, 0.3f));
            part.gameObject.AddComponent<Rigidbody>();
            return part;
        }

        /// <summary>An animator that goes from Idle to Played on its "Play" trigger.</summary>
        private static Animator Triggered(GameObject owner)
        {
            var animator = owner.AddComponent<Animator>();
            var controller = new RuntimeAnimatorController();
            JsonConvert.PopulateObject(@"{ ""parameters"": [ { ""name"": ""Play"", ""type"": ""Trigger"" } ], ""layers"": [ { ""states"": [
                { ""name"": ""Idle"", ""transitions"": [ { ""to"": ""Played"", ""conditions"": [ { ""parameter"": ""Play"", ""mode"": ""If"" } ] } ] },
                { ""name"": ""Played"" } ] } ] }", controller);
            animator.runtimeAnimatorController = controller;
            return animator;
        }

        private static bool Played(Animator animator)
        {
            return animator.GetCurrentAnimatorStateInfo(0).IsName("Played");
        }
    }
}
