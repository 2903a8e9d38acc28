/*
 * Builds location objects by hand in a booted location and drives them through frames and touches
 * to check their behaviour: the race track and its light, a fire and extinguisher, the alien
 * wreck, the black hole, a static hint, expiring space objects, hot dog machines and return zones.
 * Scenery supplies the hierarchy pieces and prefabs, writes private serialized fields through
 * Scenery.Set, and spawns items. Objects are mostly kept inactive until every field is set, so
 * their startup code sees a complete setup. Saved state is handed over the way a load gives it,
 * through a JSON round trip in Restored, before the object starts. The helpers at the end make
 * draggable parts, a bear prefab with a mouth slot, hot dog machines, return zones and a two-state
 * animator whose current state shows whether its Play trigger fired.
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
using DRARITEC.Manipulation.FreeSpace;
using FluffyUnderware.Curvy.Controllers;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>The locations' own objects, built in a location of the booted game as its scene holds them.</summary>
    public class LocationObjectsTests
    {
        [Fact]
        public void TheFinishedRaceCarDrivesTheTrackAndLosesAPartAtTheEnd()
        {
            Scenery.GoToLocation();
            // The names match the four slots below by index: Wheel to Chassis_Front, CarBody to
            // Body, Motor to EngineBay and Driver to Seat.
            var names = new[] { "Wheel", "CarBody", "Motor", "Driver" };
            var spawner = Scenery.Spawner(names.Select(Part).ToArray());
            // The track stays inactive until the Track component is added and filled.
            var track = Scenery.Inactive("Track");
            var car = Scenery.Child(track.transform, "Car");
            var path = Scenery.Child(track.transform, "Path").transform;
            // Start and Finish are children of the path handed to the spline; the car must end
            // exactly at Finish's position.
            Scenery.Child(path, "Start").transform.position = new Vector3(-2, 0, -1);
            Scenery.Child(path, "Finish").transform.position = new Vector3(6, 0, -1);
            var spline = car.AddComponent<SplineController>();
            Scenery.Set(spline, "_spline", path);
            Scenery.Set(spline, "_speed", 8f);
            Scenery.Set(Scenery.Child(car.transform, "Engine").AddComponent<EngineSound>(), "_sound", Sound.engine_working);
            var slots = new[] { "Chassis_Front", "Body", "EngineBay", "Seat" }.Select((slotName, i) =>
            {
                var slot = Scenery.Slot<SlotDropDetector>(car.transform, slotName, new Vector3(-1.5f + i, 0.3f, 0));
                // Each slot's force accept list holds only its own part's name.
                Scenery.Set(slot, "_forceAcceptList", new List<string> { names[i] });
                return slot;
            }).ToArray();
            var light = Scenery.Child(track.transform, "Light");
            var stats = Scenery.Child(track.transform, "Stats").AddComponent<TrackStats>();
            // The stats watch one wheel slot and the body, engine and seat slots. The light is the
            // barrier element's on state, which must turn active only once all four slots are
            // filled.
            Scenery.Set(stats, "_wheel", new List<Element> { new Element { obj = slots[0] } });
            Scenery.Set(stats, "_body", new Element { obj = slots[1] });
            Scenery.Set(stats, "_engine", new Element { obj = slots[2] });
            Scenery.Set(stats, "_char", new Element { obj = slots[3] });
            Scenery.Set(stats, "_lightBarrier", new Element { stateOn = light });
            Scenery.Set(stats, "_lightStats", new Element());
            Scenery.Set(stats, "_iconTable", new Element());
            // Arm and barrier get the two-state animator so that Played can tell which of them was
            // triggered.
            var arm = Triggered(Scenery.Child(track.transform, "Arm"));
            var barrier = Triggered(Scenery.Child(track.transform, "Barrier"));
            var pit = Scenery.Child(track.transform, "Pit");
            // The pit's spot and MostFreeTrigger are where the final assert expects the wheel to
            // land.
            var spot = Scenery.Child(pit.transform, "Spot").AddComponent<SpaceCounter>();
            pit.AddComponent<MostFreeTrigger>();
            var race = track.AddComponent<Track>();
            Scenery.Set(race, "_track", spline);
            Scenery.Set(race, "_car", car);
            Scenery.Set(race, "_arm", arm);
            Scenery.Set(race, "_barrier", barrier);
            Scenery.Set(race, "stats", stats);
            track.SetActive(true);
            car.transform.position = new Vector3(-2, 0, -1);
            // Three parts are fitted, as a restored scene has them; the driver stands by.
            var parts = names.Select((name, i) => spawner.Spawn(name, i < 3 ? slots[i].transform.position : new Vector3(-2, 0, 1.5f))).ToArray();
            for (int i = 0; i < 3; i++)
            {
                // CodeAccept places each part as code does, not as a drop by hand.
                slots[i].Accept(parts[i], out _, new AcceptInfo { AcceptType = AcceptType.CodeAccept });
            }
            GameHost.Run(0.5f);

            // With the driver missing, the arm plays but the barrier does not, the light stays off
            // and the spline has not moved.
            race.StartMoveCar();
            GameHost.Run(1.5f);
            Assert.True(Played(arm) && !Played(barrier) && !light.activeSelf);
            Assert.Equal(0, spline.AbsolutePosition);

            // Dragging the driver in completes the stats, which turns the light on.
            Scenery.DragItem(parts[3], slots[3].transform.position);
            Assert.True(light.activeSelf);
            race.StartMoveCar();
            // After 1.3 seconds the barrier has played, input is blocked by the disabled
            // EventSystem, the car has moved along the spline, and the engine sound plays.
            GameHost.Run(1.3f);
            Assert.True(Played(barrier) && !Object.FindObjectOfType<EventSystem>().enabled);
            Assert.True(spline.AbsolutePosition > 0);
            Assert.True(Sound.engine_working.IsPlaying());
            // 1.5 seconds later the car stands exactly at Finish, input is enabled again, and the
            // wheel has been taken off into the pit's spot.
            GameHost.Run(1.5f);
            Assert.Equal(new Vector3(6, 0, -1), car.transform.position);
            Assert.True(Object.FindObjectOfType<EventSystem>().enabled);
            Assert.Same(spot.transform, parts[0].transform.parent);
        }

        [Fact]
        public void TheTracksLightStaysOffWhileNoWheelSlotIsListed()
        {
            Scenery.GoToLocation();
            var names = new[] { "CarBody", "Motor", "Driver" };
            var spawner = Scenery.Spawner(names.Select(Part).ToArray());
            var car = Scenery.Inactive("Car");
            var slots = names.Select((name, i) =>
            {
                var slot = Scenery.Slot<SlotDropDetector>(car.transform, name + "Slot", new Vector3(-1.5f + i, 0.3f, 0));
                Scenery.Set(slot, "_forceAcceptList", new List<string> { name });
                return slot;
            }).ToArray();
            var light = Scenery.Child(car.transform, "Light");
            var stats = car.AddComponent<TrackStats>();
            // No wheel element is listed, so even with body, engine and driver in place the stats
            // must not all be true and the light stays off.
            Scenery.Set(stats, "_wheel", new List<Element>());
            Scenery.Set(stats, "_body", new Element { obj = slots[0] });
            Scenery.Set(stats, "_engine", new Element { obj = slots[1] });
            Scenery.Set(stats, "_char", new Element { obj = slots[2] });
            Scenery.Set(stats, "_lightBarrier", new Element { stateOn = light });
            Scenery.Set(stats, "_lightStats", new Element());
            Scenery.Set(stats, "_iconTable", new Element());
            car.SetActive(true);
            for (int i = 0; i < 3; i++)
            {
                slots[i].Accept(spawner.Spawn(names[i], slots[i].transform.position), out _, new AcceptInfo { AcceptType = AcceptType.CodeAccept });
            }
            GameHost.Run(0.5f);

            Assert.False(stats.StatsTrueAll());
            Assert.False(light.activeSelf);
        }

        [Fact]
        public void FoamSwayedOverTheFireShrinksItUntilItGoesOut()
        {
            Scenery.GoToLocation();
            // The fire template lives under the prefab root, with a unit-size collider on the drag
            // layer; FireController is given it as the object to place at the hearth.
            var fire = Scenery.Child(Scenery.Prefabs, "Fire");
            fire.layer = QuabeVia.Layers.Drag.LayerIndex;
            fire.AddComponent<BoxCollider>().size = Vector3.one;
            fire.AddComponent<ParticleSystem>();
            var flame = fire.AddComponent<Fire>();
            // Min and Max are both 0.3, so the fire's starting size has no random range.
            Scenery.Set(flame, "_sizeFire", new MinMaxParams { Min = 0.3f, Max = 0.3f });
            Scenery.Set(flame, "_deltaSizeFire", 0.02f);
            // Only an item named FireExtinguisher counts as foam.
            Scenery.Set(flame, "_foamAcceptList", new List<string> { "FireExtinguisher" });
            var hearth = Scenery.Child(null, "Hearth");
            hearth.transform.position = new Vector3(1, 0.5f, -1);
            var controller = Scenery.Inactive("FireController");
            var fires = controller.AddComponent<FireController>();
            Scenery.Set(fires, "_fireGo", fire);
            Scenery.Set(fires, "_positionFire", new[] { hearth });
            controller.SetActive(true);
            var prefab = Part("FireExtinguisher");
            // The foam's particle system must not start on its own; it is expected to play only
            // while the extinguisher is over the fire.
            Scenery.Set(Scenery.Child(prefab.transform, "Foam").AddComponent<ParticleSystem>(), "_playOnAwake", false);
            var extinguisher = Scenery.Spawner(prefab).Spawn("FireExtinguisher", new Vector3(-2, 0, 1));
            GameHost.Run(0.5f);

            // The hint manager lights the fire for its hint.
            fires.CreateObject(30);
            // The lit fire is the instance under the hearth, not the template.
            var burning = hearth.GetComponentInChildren<Fire>();
            int deaths = 0;
            // deaths counts EventDieFire raises, and exactly one is expected over the whole test.
            burning.EventDieFire += () => deaths++;
            var foam = extinguisher.GetComponentInChildren<ParticleSystem>();
            // The finger takes the extinguisher to the fire and sways it there.
            Vector2 from = Camera.main.WorldToScreenPoint(extinguisher.transform.position + Vector3.up * 0.15f);
            Vector2 to = Camera.main.WorldToScreenPoint(hearth.transform.position);
            EngineHost.TouchDown(0, from);
            // Moves 0 to 10 carry the finger to the fire; moves 11 to 25 alternate between the
            // fire's point and 6 pixels to its right, one frame each. At move 12 the foam must be
            // playing with the fire still alive.
            for (int i = 0; i <= 25; i++)
            {
                EngineHost.TouchMove(0, i <= 10 ? Vector2.Lerp(from, to, i / 10f) : to + Vector2.right * (i % 2 * 6));
                EngineHost.Step(GameHost.FrameTime);
                if (i == 12)
                {
                    Assert.True(foam.isPlaying && deaths == 0);
                }
            }
            EngineHost.TouchUp(0);
            GameHost.Run(0.5f);
            Assert.True(deaths == 1 && !foam.isPlaying);
            // After being put out, the fire is parked at (-1000, -1000, -1000).
            Assert.Equal(new Vector3(-1000, -1000, -1000), burning.transform.position);
            // Put out, it does not die again when its life time is over.
            GameHost.Run(30);
            Assert.Equal(1, deaths);
        }

        [Fact]
        public void ARepairedWreckTakesTheAsteroidOutToSpaceOnLoad()
        {
            Scenery.GoToLocation();
            var spawner = Scenery.Spawner(Part("Wreck"), Part("Asteroid"));
            var ship = new GameObject("AlienShip");
            // Three slots stand side by side at x = -2, 0 and 2. Zip pairs only the first two with
            // the wreck and the asteroid, leaving Orbit empty.
            var slots = new[] { "Body", "Crater", "Orbit" }.Select((name, i) => Scenery.Slot<SlotDropDetector>(ship.transform, name, new Vector3(-2 + 2 * i, 0.3f, -1))).ToArray();
            // As a restored scene has it: the wreck and the asteroid lie in their slots.
            foreach (var (slot, name) in slots.Zip(new[] { "Wreck", "Asteroid" }))
            {
                slot.Accept(spawner.Spawn(name, slot.transform.position), out _, new AcceptInfo { AcceptType = AcceptType.CodeAccept });
            }
            var asteroid = slots[1].AttachedMovableObject;
            // The fields are set right after AddComponent, and the move is checked after frames
            // have run. By then Start has run, and the asteroid must have moved from the crater to
            // the orbit slot.
            var wreck = ship.AddComponent<AleinsShip>();
            Scenery.Set(wreck, "_slotForWreckBody", slots[0]);
            Scenery.Set(wreck, "_slotForAsteroid", slots[1]);
            Scenery.Set(wreck, "_slotCosmoAsteroid", slots[2]);
            GameHost.Run(0.5f);

            Assert.Null(slots[1].AttachedMovableObject);
            Assert.Same(asteroid, slots[2].AttachedMovableObject);
        }

        [Fact]
        public void TheBlackHoleSendsACharacterBackToThePanelAndSwallowsAnythingElse()
        {
            Scenery.GoToLocation();
            var spawner = Scenery.Spawner(Bear(), Part("Apple"));
            // The hole hangs in space between the camera and the floor, where a dragged item passes.
            var hole = new GameObject("BlackHole");
            // A ray from the camera through the screen point of (2, 0, -1). The hole is put 6
            // units along it and turned along it, so an item dragged toward that point passes
            // through.
            var ray = Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(new Vector3(2, 0, -1)));
            hole.transform.position = ray.GetPoint(6);
            hole.transform.rotation = Quaternion.LookRotation(ray.direction);
            var box = hole.AddComponent<BoxCollider>();
            box.isTrigger = true;
            // The trigger box is 2 by 2 across and 8 deep along the ray.
            box.size = new Vector3(2, 2, 8);
            hole.AddComponent<BlackHole>();
            var bear = spawner.Spawn("CHA_Bear", new Vector3(-2, 0, 0));
            var apple = spawner.Spawn("Apple", new Vector3(-1, 0, 1.5f));
            GameHost.Run(0.5f);

            // GameHost.Drag takes the bear by a point one unit above its origin.
            GameHost.Drag(bear.transform.position + Vector3.up, new Vector3(2, 0, -1));
            Assert.True(bear.WasDroppedToPanel);
            Assert.False(bear.Graphics.GameObject.activeInHierarchy);
            Scenery.DragItem(apple, new Vector3(2, 0, -1));
            // The apple is not a character, so it is destroyed, and Unity's == reports it as null.
            Assert.True(apple == null);
        }

        [Fact]
        public void TheBatteryHintShowsOverTheEmptyAsteroidUntilTheBatteryIsIn()
        {
            Scenery.GoToLocation();
            var battery = Scenery.Spawner(Part("Battery")).Spawn("Battery", new Vector3(-2, 0, 1));
            // The hint template gets a RectTransform and an Image icon; the shown copy is looked
            // up under the gameplay interface.
            var hintPrefab = Scenery.Child(Scenery.Prefabs, "Hint");
            hintPrefab.layer = 5;
            hintPrefab.AddComponent<RectTransform>();
            var hint = hintPrefab.AddComponent<DRARITEC.Hint.Hint>();
            var icon = Scenery.Child(hint.transform, "Icon");
            icon.AddComponent<RectTransform>();
            Scenery.Set(hint, "_icon", icon.AddComponent<UnityEngine.UI.Image>());
            var rock = Scenery.Inactive("Asteroid");
            rock.transform.position = new Vector3(1, 0, -1);
            var slot = Scenery.Slot<BatterySlotDropDetector>(rock.transform, "Battery", new Vector3(0, 0.3f, 0));
            Scenery.Set(slot, "_forceAcceptList", new List<string> { "Battery" });
            var staticHint = Scenery.Child(rock.transform, "StaticHint").AddComponent<DRARITEC.Hint.StaticHint>();
            Scenery.Set(staticHint, "_hintPrefab", hint);
            Scenery.Set(staticHint, "_targetGO", rock);
            // The shown hint is expected at the asteroid's screen point plus this 50-pixel offset.
            Scenery.Set(staticHint, "_offsetHintPos", new Vector2(0, 50));
            Scenery.Set(rock.AddComponent<Asteroids>(), "_staticHint", staticHint);
            // The rock is activated only after the static hint and Asteroids are wired, so both
            // start with their references set.
            rock.SetActive(true);
            GameHost.Run(0.5f);

            var shown = Object.FindObjectOfType<DRARITEC.UI.GameplayInterface>().GetComponentInChildren<DRARITEC.Hint.Hint>();
            Assert.True(shown.IsVisible);
            Assert.Equal((Vector2)Camera.main.WorldToScreenPoint(rock.transform.position) + new Vector2(0, 50), (Vector2)shown.transform.position);
            Scenery.DragItem(battery, slot.transform.position);
            // Putting the battery in destroys the shown hint and sets the static hint's saved
            // IndexHint to -1.
            Assert.True(shown == null);
            Assert.Equal(-1, staticHint.State["IndexHint"]);
        }

        [Fact]
        public void AnExpiredSpaceObjectIsSwappedAndItsRidersGoBackToThePanel()
        {
            Scenery.GoToLocation();
            var bear = Scenery.Spawner(Bear()).Spawn("CHA_Bear", new Vector3(0, 0, -2));
            var space = Scenery.Inactive("EventSpace");
            var objects = new[] { "Comet", "Ufo" }.Select(name =>
            {
                var spaceObject = Scenery.Child(space.transform, name).AddComponent<EventSpaceObject>();
                // Each object gets a visible and a hidden position, and only the current one
                // should stand at the visible one.
                Scenery.Set(spaceObject, "_visiblePos", new Vector3(0, 0, -2));
                Scenery.Set(spaceObject, "_hidePos", new Vector3(0, -50, 0));
                return spaceObject;
            }).ToList();
            var seat = Scenery.Child(objects[0].transform, "Seat").AddComponent<BoundParentCollider>();
            Scenery.Set(seat, "_cube", new Cube(new Vector3(2, 4, 2), new Vector3(0, 2, 0)));
            // The Comet's seat restores the bear's id as attached, and the bear is parented to the
            // seat to match.
            seat.State = Restored(new DRARITEC.State.ObjectState { { "AttachedMO", JsonConvert.SerializeObject(new[] { bear.UniqueId.Guid }) } });
            bear.transform.SetParent(seat.transform, true);
            var eventSpace = space.AddComponent<EventSpace>();
            Scenery.Set(eventSpace, "_eventSpaceObjects", objects);
            // The restored state names the Comet as current, with an expiry one minute in the
            // past, so it has already expired when the space starts.
            eventSpace.State = Restored(new DRARITEC.State.ObjectState
            {
                { "SpaceObjectName", "Comet" }, { "Position", new DRARITEC.State.SerializedVector3(new Vector3(0, 0, -2)) },
                { "DieEventSpaceObject", System.DateTime.UtcNow.AddMinutes(-1) }
            });
            space.SetActive(true);
            GameHost.Run(0.5f);

            // The expired Comet is replaced by the Ufo: the Ufo moves to the visible position, the
            // Comet to the hidden one, and its rider goes back to the panel.
            Assert.Same(objects[1], eventSpace.CurrentSpaceObject);
            Assert.Equal(new Vector3(0, 0, -2), objects[1].transform.position);
            Assert.Equal(new Vector3(0, -50, 0), objects[0].transform.position);
            Assert.True(bear.WasDroppedToPanel);

            // A space whose only object has expired shows that object again, with a new expiry.
            var lone = Scenery.Inactive("LoneSpace");
            var moon = Scenery.Child(lone.transform, "Moon").AddComponent<EventSpaceObject>();
            Scenery.Set(moon, "_visiblePos", new Vector3(3, 0, -2));
            var loneSpace = lone.AddComponent<EventSpace>();
            Scenery.Set(loneSpace, "_eventSpaceObjects", new List<EventSpaceObject> { moon });
            loneSpace.State = Restored(new DRARITEC.State.ObjectState
            {
                { "SpaceObjectName", "Moon" }, { "Position", new DRARITEC.State.SerializedVector3(new Vector3(3, 0, -2)) },
                { "DieEventSpaceObject", System.DateTime.UtcNow.AddMinutes(-1) }
            });
            lone.SetActive(true);
            GameHost.Run(0.5f);
            Assert.Same(moon, loneSpace.CurrentSpaceObject);
            // The reshown moon gets an expiry later than now.
            Assert.True(moon.DieEventSpaceObject > System.DateTime.UtcNow);
        }

        [Fact]
        public void TheHotDogMachinePlaysAsItMakesAHotDog()
        {
            Scenery.GoToLocation();
            // Only registers the HotDog prefab under the prefab root; the returned spawner is not
            // needed.
            Scenery.Spawner(Part("HotDog"));
            var machine = Scenery.Inactive("HotDogMachine");
            var tray = Scenery.Child(machine.transform, "Tray");
            tray.transform.position = new Vector3(1, 0.5f, -1);
            var generator = tray.AddComponent<DRARITEC.Manipulation.Generators.ItemsGenerator>();
            // The generator takes GameObjects, found by name under the prefab root.
            Scenery.Set(generator, "_itemsToGenerate", new List<GameObject> { Scenery.Prefabs.Find("HotDog").gameObject });
            Scenery.Set(generator, "_delay", 0.5f);
            tray.AddComponent<MostFreeTrigger>();
            Scenery.Child(tray.transform, "Spot").AddComponent<SpaceCounter>();
            var hotDogs = machine.AddComponent<HotDogMachine>();
            Scenery.Set(hotDogs, "_generator", generator);
            // Triggered puts the animator on the machine itself, which Played checks after the
            // press.
            Scenery.Set(hotDogs, "_animator", Triggered(machine));
            machine.SetActive(true);
            GameHost.Run(0.5f);

            hotDogs.GenerateHotDog();
            GameHost.Run(1);
            Assert.True(Played(machine.GetComponent<Animator>()));
            Assert.Equal("HotDog", tray.GetComponentInChildren<MovableObject>().name);
        }

        [Fact]
        public void TheHotDogMachineKeepsToTheItemLimitsWhileAnItemIsOnItsWay()
        {
            Scenery.GoToLocation();
            var spawner = Scenery.Spawner(Part("Apple"), Part("Banana"), Part("Key"));
            // Four apples lie in the scene from the start, at x = -2, -1, 0 and 1.
            var apples = Enumerable.Range(0, 4).Select(i => spawner.Spawn("Apple", new Vector3(i - 2, 0, 2))).ToList();
            var bananaOrApple = Machine(new Vector3(-2, 0.5f, -1), out var firstTray, "Banana", "Apple");
            var apple = Machine(new Vector3(0, 0.5f, -1), out var secondTray, "Apple");
            var key = Machine(new Vector3(2, 0.5f, -1), out var thirdTray, "Key");
            GameHost.Run(0.5f);

            // The apple is rolled, then the fifth apple appears before it is made: the banana comes instead.
            Random.InitState(2);
            // The fifth apple is spawned right after the press, within the generator's half-second
            // delay, so it already exists when the item is due.
            bananaOrApple.GenerateHotDog();
            apples.Add(spawner.Spawn("Apple", new Vector3(2, 0, 2)));
            GameHost.Run(1);
            Assert.Equal("Banana", firstTray.GetComponentInChildren<MovableObject>()?.name);

            // A second press while the apple is on its way makes no sixth apple.
            spawner.Despawn(apples[0], DG.Tweening.Ease.Unset);
            apple.GenerateHotDog();
            spawner.Spawn("Apple", new Vector3(-2, 0, 2));
            apple.GenerateHotDog();
            GameHost.Run(1);
            Assert.Null(secondTray.GetComponentInChildren<MovableObject>());

            // A key found in the scene when the rolled key is due stops that one; once it is gone the machine makes one.
            key.GenerateHotDog();
            var found = spawner.Spawn("Key", new Vector3(0, 0, 2));
            GameHost.Run(1);
            spawner.Despawn(found, DG.Tweening.Ease.Unset);
            key.GenerateHotDog();
            GameHost.Run(1);
            Assert.Equal("Key", thirdTray.GetComponentInChildren<MovableObject>()?.name);
        }

        /// <summary>A hot dog machine whose tray generates the given items half a second after a press.</summary>
        private static HotDogMachine Machine(Vector3 at, out GameObject tray, params string[] items)
        {
            var machine = Scenery.Inactive("HotDogMachine");
            tray = Scenery.Child(machine.transform, "Tray");
            tray.transform.position = at;
            var generator = tray.AddComponent<DRARITEC.Manipulation.Generators.ItemsGenerator>();
            // Transform.Find returns null for an unknown name, so every item must already be
            // registered under the prefab root; the test builds its spawner before any machine.
            Scenery.Set(generator, "_itemsToGenerate", items.Select(item => Scenery.Prefabs.Find(item).gameObject).ToList());
            Scenery.Set(generator, "_delay", 0.5f);
            tray.AddComponent<MostFreeTrigger>();
            Scenery.Child(tray.transform, "Spot").AddComponent<SpaceCounter>();
            var hotDogs = machine.AddComponent<HotDogMachine>();
            Scenery.Set(hotDogs, "_generator", generator);
            machine.SetActive(true);
            return hotDogs;
        }

        [Fact]
        public void AZoneKeepsTheCharactersDroppedInItARestoredOneOnlyThoseStillInsideAndLeavingSendsThemBack()
        {
            Scenery.GoToLocation();
            var spawner = Scenery.Spawner(Bear(), Part("Apple"));
            var zone = Zone(new Vector3(2, 0, 0));
            new GameObject("StaticReference").AddComponent<StaticObjectReference>();
            var bear = spawner.Spawn("CHA_Bear", new Vector3(-2, 0, 0));
            var apple = spawner.Spawn("Apple", new Vector3(-1, 0, 1.5f));
            GameHost.Run(0.5f);

            // The apple is dropped half a unit right of the zone's centre and the bear onto the
            // centre. Both end up as children of the zone, but only the bear is listed as
            // attached.
            Scenery.DragItem(apple, zone.transform.position + Vector3.right * 0.5f);
            GameHost.Drag(bear.transform.position + Vector3.up, zone.transform.position);
            Assert.Same(zone.transform, bear.transform.parent);
            Assert.Same(zone.transform, apple.transform.parent);
            Assert.Equal(new MovableObject[] { bear }, zone.GetAttachedMovableObjects());

            // A load sets the saved ids before Start; a zone that no longer holds the bear lets it go.
            var saved = Restored(zone.State);
            var same = Zone(new Vector3(2, 0, 0));
            same.State = saved;
            // This zone stands at (-2, 0, -3), away from the bear near (2, 0, 0), so its restored
            // ids must not hold the bear.
            var moved = Zone(new Vector3(-2, 0, -3));
            // Restored again, so the two zones don't share one state object.
            moved.State = Restored(saved);
            GameHost.Run(0.5f);
            Assert.Equal(new MovableObject[] { bear }, same.GetAttachedMovableObjects());
            Assert.Empty(moved.GetAttachedMovableObjects());

            // Leaving the location sends the characters in a zone back to the panel.
            Object.FindObjectOfType<SceneController>().LoadScene("Main", null);
            Assert.True(bear.WasDroppedToPanel);
        }

        private static BoundParentCollider Zone(Vector3 position)
        {
            var zone = Scenery.Inactive("Zone");
            zone.transform.position = position;
            var bounds = zone.AddComponent<BoundParentCollider>();
            Scenery.Set(bounds, "_cube", new Cube(new Vector3(2, 4, 2), new Vector3(0, 2, 0)));
            // The parent is the zone itself, which is why dropped items end up as its children.
            Scenery.Set(bounds, "_parent", zone.transform);
            // ReturnToPanel sits beside the bounds; the zone test's last step shows that leaving
            // the location sends the held bear back.
            zone.AddComponent<ReturnToPanel>();
            zone.SetActive(true);
            return bounds;
        }

        /// <summary>A saved state as a load gives it back: through the save's JSON.</summary>
        private static DRARITEC.State.ObjectState Restored(DRARITEC.State.ObjectState state)
        {
            // Serializing and deserializing gives a separate copy holding only what survives the
            // serializer, so no live object is shared with the source.
            return JsonConvert.DeserializeObject<DRARITEC.State.ObjectState>(JsonConvert.SerializeObject(state));
        }

        private static CharacterMovableObject Bear()
        {
            // Gets a Rigidbody like the parts and a mouth drop slot 1.5 units above its origin.
            var bear = Scenery.Prefab<CharacterMovableObject>("CHA_Bear", new Vector3(1, 2, 1));
            bear.gameObject.AddComponent<Rigidbody>();
            Scenery.Slot<MouthSlotDropDetector>(bear.transform, "Mouth", new Vector3(0, 1.5f, 0));
            return bear;
        }

        private static MovableObject Part(string name)
        {
            // Every part gets the same 0.3 extent and a Rigidbody; only the name tells parts
            // apart.
            var part = Scenery.Prefab<MovableObject>(name, new Vector3(0.3f, 0.3f, 0.3f));
            part.gameObject.AddComponent<Rigidbody>();
            return part;
        }

        /// <summary>An animator that goes from Idle to Played on its "Play" trigger.</summary>
        private static Animator Triggered(GameObject owner)
        {
            var animator = owner.AddComponent<Animator>();
            var controller = new RuntimeAnimatorController();
            // PopulateObject writes the JSON members into the new controller. Played has no
            // transitions out, so once the trigger fires the animator stays there and Played can
            // be checked at any later time.
            JsonConvert.PopulateObject(@"{ ""parameters"": [ { ""name"": ""Play"", ""type"": ""Trigger"" } ], ""layers"": [ { ""states"": [
                { ""name"": ""Idle"", ""transitions"": [ { ""to"": ""Played"", ""conditions"": [ { ""parameter"": ""Play"", ""mode"": ""If"" } ] } ] },
                { ""name"": ""Played"" } ] } ] }", controller);
            animator.runtimeAnimatorController = controller;
            return animator;
        }

        private static bool Played(Animator animator)
        {
            // Layer 0 is the controller's only layer, and IsName compares against the current
            // state's name.
            return animator.GetCurrentAnimatorStateInfo(0).IsName("Played");
        }



    }
}
