/*
 * Each test builds its own scene content right after Scenery.GoToLocation, registers prefabs with
 * Scenery.Spawner and works on the spawned copies, not on the prefabs. The tests act only through
 * GameHost's simulated touches and frame runs, then check where items ended up: which slot holds
 * them, what parent they have, or how far they are from a point. Components that read serialized
 * fields are set up on an inactive object with EngineHost.SetSerializedField and switched on
 * afterwards. No state is shared between tests, and each one starts by going to the location
 * again.
 */
using System.Linq;
using DRARITEC;
using DRARITEC.Bears3.Location;
using DRARITEC.Manipulation;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Drop;
using DRARITEC.Manipulation.Generators;
using DRARITEC.Manipulation.Surface;
using DRARITEC.Spawn;
using QuabeVia;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Dressing, special slots, landing on water and generators, played with touches in a location
    /// of the booted game on items built here.
    /// </summary>
    public class DressingAndDropTests
    {
        /// <summary>
        /// A bear with a mouth and a head slot starts out wearing a cap. It is dragged into a zone
        /// whose equipper names the helmet, then dragged back out. The assertions show that the
        /// helmet replaces the cap inside the zone and that the same cap returns on leaving. Once
        /// the cap has been taken off, a second visit leaves the head empty.
        /// </summary>
        [Fact]
        public void HatZoneGivesItsHatAndPutsTheOldOneBackOnlyOnce()
        {
            Scenery.GoToLocation();
            var zone = new GameObject("Zone");
            // The zone stays inactive while its bounds and equipper get their serialized fields,
            // so both read their values only when SetActive(true) enables them.
            zone.SetActive(false);
            zone.transform.position = new Vector3(2, 0, 0);
            var bounds = zone.AddComponent<BoundParentCollider>();
            EngineHost.SetSerializedField(bounds, "_cube", new Cube(new Vector3(2, 4, 2), new Vector3(0, 2, 0)));
            // The bounds' parent field points back at the zone object itself.
            EngineHost.SetSerializedField(bounds, "_parent", zone.transform);
            // "Helmet" matches the name of the helmet prefab registered with the spawner below,
            // and the first assertion compares the attached hat by that name.
            EngineHost.SetSerializedField(zone.AddComponent<CharacterEquipper>(), "_hatName", "Helmet");
            zone.SetActive(true);
            new GameObject("STATIC").AddComponent<StaticObjectReference>();

            // The bear prefab gets a mouth slot 1.5 above its origin and a hat slot at 2.2.
            // Spawned bears carry both, and the test looks up the head on the spawned copy.
            var bearPrefab = Scenery.Prefab<CharacterMovableObject>("CHA_Bear", new Vector3(1, 2, 1));
            Scenery.Slot<MouthSlotDropDetector>(bearPrefab.transform, "Mouth", new Vector3(0, 1.5f, 0));
            Scenery.Slot<HatDropDetector>(bearPrefab.transform, "Head", new Vector3(0, 2.2f, 0));
            var spawner = Scenery.Spawner(bearPrefab, Scenery.Prefab<HatMovableObject>("Cap", new Vector3(0.6f, 0.3f, 0.6f)),
                Scenery.Prefab<HatMovableObject>("Helmet", new Vector3(0.6f, 0.3f, 0.6f)));
            var bear = spawner.Spawn("CHA_Bear", new Vector3(-2, 0, 0));
            var head = bear.GetComponentInChildren<HatDropDetector>();
            // The cap is spawned at the head and attached by a code accept, so the bear is wearing
            // it before any drag.
            var cap = spawner.Spawn("Cap", head.transform.position);
            head.Accept(cap, out _, new AcceptInfo { AcceptType = AcceptType.CodeAccept });

            // The bear is grabbed one unit above its origin and dropped at the zone's centre,
            // inside its bounds.
            GameHost.Drag(bear.transform.position + Vector3.up, zone.transform.position);
            Assert.Equal("Helmet", head.AttachedMovableObject.name);
            // Dragging the bear back to its spawn point takes it out of the zone. The same cap
            // object, not a new copy, must then be on the head again.
            GameHost.Drag(bear.transform.position + Vector3.up, new Vector3(-2, 0, 0));
            Assert.Same(cap, head.AttachedMovableObject);

            // The cap is taken off; the next visit gives the helmet and takes it back, nothing more.
            GameHost.Drag(cap.transform.position + Vector3.up * 0.15f, new Vector3(-2, 0, -2));
            GameHost.Drag(bear.transform.position + Vector3.up, zone.transform.position);
            GameHost.Drag(bear.transform.position + Vector3.up, new Vector3(-2, 0, 0));
            // With no cap to give back, leaving the zone removes the helmet and leaves the head
            // empty, and the cap is not attached to anything.
            Assert.Null(head.AttachedMovableObject);
            Assert.False(cap.IsAttached);
        }

        /// <summary>
        /// The eyes slot hangs off a bare object named CHA_Bear that has no character component, at
        /// (2, 1.5, 0). The glasses are moved there with Scenery.DragItem rather than a screen
        /// drag.
        /// </summary>
        [Fact]
        public void GlassesDroppedOnTheEyesAreWorn()
        {
            Scenery.GoToLocation();
            var eyes = Scenery.Slot<GlassesDropDetector>(new GameObject("CHA_Bear").transform, "Eyes", new Vector3(2, 1.5f, 0));
            var glasses = Scenery.Spawner(Scenery.Prefab<MovableObject>("Glasses", new Vector3(0.5f, 0.2f, 0.2f))).Spawn("Glasses", new Vector3(-2, 0, 0));
            // One second of frames runs before the glasses are picked up.
            GameHost.Run(1);

            Scenery.DragItem(glasses, eyes.transform.position);
            Assert.Same(glasses, eyes.AttachedMovableObject);
        }

        /// <summary>
        /// The paint is built from JSON as a movable body whose collision box spans y 0 to 0.6
        /// (centre 0.3, size 0.6). On top of it sits a Source child whose trigger spans y 0.6 to
        /// 0.8 (centre 0.7, size 0.2) and which carries a colors controller and a roller drop
        /// detector.
        /// </summary>
        [Fact]
        public void PaintSourceLetsAnItemThatIsNoRollerLandBesideIt()
        {
            Scenery.GoToLocation();
            var paint = EngineHost.CreateFromJson(@"{ ""name"": ""Paint"", ""position"": [3, 0, -2],
                ""components"": [ { ""type"": ""DRARITEC.Manipulation.Controllers.MovableObject"" } ],
                ""children"": [
                    { ""name"": ""Collision"", ""components"": [ { ""type"": ""UnityEngine.BoxCollider"", ""fields"": { ""_size"": [0.6, 0.6, 0.6], ""_center"": [0, 0.3, 0] } } ] },
                    { ""name"": ""Graphics"" },
                    { ""name"": ""Source"", ""components"": [
                        { ""type"": ""UnityEngine.BoxCollider"", ""fields"": { ""_isTrigger"": true, ""_size"": [0.6, 0.2, 0.6], ""_center"": [0, 0.7, 0] } },
                        { ""type"": ""DRARITEC.Manipulation.ColorsController"" },
                        { ""type"": ""DRARITEC.Manipulation.Drop.RollerDropDetector"" } ] } ] }");
            // The JSON gives the Source child no layer, so its trigger is moved to the Drop layer
            // by hand.
            paint.transform.Find("Source").gameObject.layer = Layers.Drop.LayerIndex;
            var apple = Scenery.Spawner(Scenery.Prefab<MovableObject>("Apple", new Vector3(0.4f, 0.4f, 0.4f))).Spawn("Apple", new Vector3(-2, 0, -1));
            GameHost.Run(0.5f);

            // The 0.4-sized apple is grabbed 0.2 above its origin and released at the height of
            // the source trigger's centre, 0.7 above the paint.
            GameHost.Drag(apple.transform.position + Vector3.up * 0.2f, paint.transform.position + Vector3.up * 0.7f);
            // The apple is no roller, so it is not parented to the source. It only has to land
            // within 2 units of the paint and stay at the scene root.
            Assert.InRange(Vector3.Distance(apple.transform.position, paint.transform.position), 0, 2);
            Assert.Null(apple.transform.parent);
        }

        /// <summary>
        /// Two water-layer boxes, both with their top at y 0.2 (centre -0.05, height 0.5). The pond
        /// spans x -3 to 3 and z -6 to -2 and has a SurfaceId. The puddle spans x -5 to -3 and z -3
        /// to -1 and has none.
        /// </summary>
        [Fact]
        public void FloatingItemDroppedOnWaterFloatsWhereItWasDropped()
        {
            Scenery.GoToLocation();
            var water = new GameObject("Pond");
            water.layer = Layers.Water.LayerIndex;
            var box = water.AddComponent<BoxCollider>();
            box.center = new Vector3(0, -0.05f, -4);
            box.size = new Vector3(6, 0.5f, 4);
            water.AddComponent<SurfaceId>();
            var puddle = new GameObject("Puddle");
            puddle.layer = Layers.Water.LayerIndex;
            var shallow = puddle.AddComponent<BoxCollider>();
            shallow.center = new Vector3(-4, -0.05f, -2);
            shallow.size = new Vector3(2, 0.5f, 2);
            var spawner = Scenery.Spawner(Scenery.Prefab<MovableObject>("Apple", new Vector3(0.4f, 0.4f, 0.4f)), Scenery.Prefab<MovableObject>("Stone", new Vector3(0.3f, 0.3f, 0.3f)));
            // The spawner is given a FloatingEffect prefab whose FloatSlot child has a slot
            // animator. It also gets a bob curve that rises to 0.2 halfway through and returns to
            // 0.
            var floating = Scenery.Child(Scenery.Prefabs, "FloatingEffect");
            Scenery.Child(floating.transform, "FloatSlot").AddComponent<FloatingSlotAnimator>();
            spawner.ForestFloatingEffectPrefab = floating;
            spawner.FloatAnimation = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 0.2f), new Keyframe(1, 0));
            var apple = spawner.Spawn("Apple", new Vector3(-2, 0, 0));
            var stone = spawner.Spawn("Stone", new Vector3(-4, 0, 0));
            GameHost.Run(0.5f);

            // The apple is released at (1, 0.2, -4), inside the pond and level with its top. It
            // must be in water and stay within 1 unit of that point.
            GameHost.Drag(apple.transform.position + Vector3.up * 0.2f, new Vector3(1, 0.2f, -4));
            Assert.True(apple.InWater);
            Assert.InRange(Vector3.Distance(apple.transform.position, new Vector3(1, 0.2f, -4)), 0, 1);

            // A stone stays where it sinks: its float slot does not bob.
            GameHost.Drag(stone.transform.position + Vector3.up * 0.15f, new Vector3(-4, 0.2f, -2));
            // The stone is released at (-4, 0.2, -2), the centre of the puddle's top, and must
            // count as in water there.
            Assert.True(stone.InWater);
            GameHost.Run(0.3f);
            Assert.Equal(Vector3.zero, stone.transform.parent.localPosition);
        }

        /// <summary>
        /// The tree is built inactive so the generator gets its item name, two spots 2 units apart,
        /// generate-on-start and its _seconds value before it starts.
        /// </summary>
        [Fact]
        public void GeneratorFillsEachSpotAndRefillsTheOneAnItemIsTakenFrom()
        {
            Scenery.GoToLocation();
            // The spawner is created with the apple prefab, whose name matches the generator's
            // _item.
            Scenery.Spawner(Scenery.Prefab<MovableObject>("Apple", new Vector3(0.4f, 0.4f, 0.4f)));
            var tree = new GameObject("AppleTree");
            tree.SetActive(false);
            tree.transform.position = new Vector3(-3, 0, -2);
            var spots = new[] { Scenery.Child(tree.transform, "Spot1").transform, Scenery.Child(tree.transform, "Spot2").transform };
            spots[1].localPosition = new Vector3(2, 0, 0);
            var generator = tree.AddComponent<MultiGeneratorV2>();
            EngineHost.SetSerializedField(generator, "_item", "Apple");
            EngineHost.SetSerializedField(generator, "_transforms", spots);
            EngineHost.SetSerializedField(generator, "_generateOnStart", true);
            EngineHost.SetSerializedField(generator, "_seconds", 0.5f);
            tree.SetActive(true);
            // After half a second of frames, matching the _seconds value, each spot must hold an
            // apple as a child.
            GameHost.Run(0.5f);
            Assert.All(spots, spot => Assert.NotNull(spot.GetComponentInChildren<MovableObject>()));

            var taken = spots[0].GetComponentInChildren<MovableObject>();
            // The apple in the first spot is dragged away to (0, 0, -2). It must leave the spot's
            // hierarchy, and after the drag's settling second the same spot must hold a new apple.
            GameHost.Drag(taken.transform.position + Vector3.up * 0.2f, new Vector3(0, 0, -2));
            Assert.Null(taken.transform.parent);
            Assert.NotNull(spots[0].GetComponentInChildren<MovableObject>());
        }

        /// <summary>
        /// The basket's two slots, at x -1 and 1, take only food and start empty. The generator,
        /// given the apple prefab, must fill each slot with an apple and then make no more.
        /// </summary>
        [Fact]
        public void BallsGeneratorFillsItsEmptySlotsOnStartAndStops()
        {
            Scenery.GoToLocation();
            var apple = Scenery.Prefab<MovableObject>("Apple", new Vector3(0.3f, 0.3f, 0.3f));
            Scenery.Spawner(apple);
            // Scenery.Inactive yields an inactive basket, so its slots and generator are
            // configured before SetActive(true).
            var basket = Scenery.Inactive("Basket");
            var slots = new[] { new Vector3(-1, 0, 0), new Vector3(1, 0, 0) }.Select((at, i) =>
            {
                var slot = Scenery.Slot<SlotDropDetector>(basket.transform, "Slot" + i, at);
                slot.AcceptedFlags = DRARITEC.Config.ItemType.Food;
                return slot;
            }).ToList();
            var generator = basket.AddComponent<BallsGenerator>();
            EngineHost.SetSerializedField(generator, "_itemsToGenerate", new System.Collections.Generic.List<GameObject> { apple.gameObject });
            EngineHost.SetSerializedField(generator, "_generateOnStart", true);
            basket.SetActive(true);
            GameHost.Run(0.5f);

            Assert.All(slots, slot => Assert.Equal("Apple", slot.AttachedMovableObject?.name));
            // Exactly two apples named Apple are found, one per slot, so nothing beyond the two
            // slots was generated.
            Assert.Equal(2, Object.FindObjectsOfType<MovableObject>().Count(mo => mo.name == "Apple"));
        }
    }
}
