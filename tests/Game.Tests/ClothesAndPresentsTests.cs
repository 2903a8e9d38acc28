using System.Linq;
using DRARITEC;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Drop;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Dressing a character from the wardrobe and wrapping a present, with a fed finger in a location
    /// of the booted game.
    /// </summary>
    public class ClothesAndPresentsTests
    {
        [Fact]
        public void TheWardrobesShirtPutOnTheBearIsWornOverItsBodyAndHidesTheTail()
        {
            Scenery.GoToLocation();
            var shirt = Scenery.Prefab<ClothMovableObject>("CLOTH_Shirt", new Vector3(0.6f, 0.6f, 0.2f));
            shirt.Body = Scenery.Child(shirt.transform, "Body");
            Scenery.Child(shirt.Body.transform, "ShirtMesh").AddComponent<SkinnedMeshRenderer>();
            EngineHost.SetSerializedField(shirt, "_isHide", true);
            var bearPrefab = Scenery.Prefab<CharacterMovableObject>("CHA_Bear", new Vector3(0.8f, 1, 0.8f));
            Scenery.Slot<MouthSlotDropDetector>(bearPrefab.transform, "Mouth", new Vector3(0, 0.8f, 0));
            var body = Scenery.Child(bearPrefab.transform.Find("Graphics"), "Body").AddComponent<SkinnedMeshRenderer>();
            body.sharedMaterials = new[] { new Material((Shader)null) { name = "Bear_FullBody" } };
            var dress = Scenery.Slot<ClothDropDetector>(bearPrefab.transform, "Dress", new Vector3(0, 0.5f, 0));
            dress.GetComponent<BoxCollider>().size = Vector3.one;
            var head = new Material((Shader)null) { name = "Bear_Head" };
            EngineHost.SetSerializedField(dress, "_body", body);
            EngineHost.SetSerializedField(dress, "_materialHead", head);
            EngineHost.SetSerializedField(dress, "_tail", Scenery.Child(bearPrefab.transform, "Tail"));
            var bear = Scenery.Spawner(bearPrefab, shirt).Spawn("CHA_Bear", new Vector3(2, 0, 0));
            var wardrobe = Scenery.Slot<WardrobSlot>(new GameObject("Wardrobe").transform, "Hanger", new Vector3(-2, 1, 0));
            EngineHost.SetSerializedField(wardrobe, "_acceptedFlags", DRARITEC.Config.ItemType.Cloth);
            EngineHost.SetSerializedField(wardrobe, "_predinstalledCloth", shirt);
            GameHost.Run(1);
            shirt = (ClothMovableObject)wardrobe.AttachedMovableObject;
            Assert.Equal("CLOTH_Shirt", shirt.name);

            GameHost.Drag(shirt.transform.position + Vector3.up * 0.3f, bear.transform.position + Vector3.up * 0.5f);

            Assert.Same(shirt, bear.GetComponentInChildren<ClothDropDetector>().AttachedMovableObject);
            Assert.False(shirt.Graphics.GameObject.activeSelf);
            Assert.NotNull(bear.transform.Find("Graphics/ShirtMesh"));
            Assert.Same(head, bear.transform.Find("Graphics/Body").GetComponent<SkinnedMeshRenderer>().sharedMaterials[0]);
            Assert.False(bear.transform.Find("Tail").gameObject.activeSelf);
        }

        [Fact]
        public void AnItemGivenToThePackerIsWrappedInABoxThatMovesToThePresentsPlace()
        {
            Scenery.GoToLocation();
            var boxPrefab = Scenery.Prefab<MovableObject>("PresentBox", Vector3.one * 0.6f);
            var inside = Scenery.Slot<SlotDropDetector>(boxPrefab.transform, "Inside", new Vector3(0, 0.3f, 0));
            EngineHost.SetSerializedField(boxPrefab.gameObject.AddComponent<PresentBox>(), "_slot", inside);
            var spawner = Scenery.Spawner(boxPrefab, Scenery.Prefab<MovableObject>("Apple", Vector3.one * 0.4f));
            var table = new GameObject("Table").transform;
            var packer = Scenery.Slot<PresentPackerSlot>(table, "Packer", new Vector3(2, 1, 0));
            var place = Scenery.Child(table, "PresentPlace").transform;
            place.position = new Vector3(3, 0, -2);
            var start = Scenery.Child(table, "BoxStart");
            start.transform.position = new Vector3(4, 1, 0);
            EngineHost.SetSerializedField(packer, "_boxPrefabs", new[] { boxPrefab.gameObject });
            EngineHost.SetSerializedField(packer, "_presentPosition", place);
            EngineHost.SetSerializedField(packer, "_presentMovingSlot", start);
            var apple = spawner.Spawn("Apple", new Vector3(-2, 0, -1));
            GameHost.Run(1);

            GameHost.Drag(apple.transform.position + Vector3.up * 0.2f, packer.transform.position);
            GameHost.Run(2);

            var box = Object.FindObjectsOfType<PresentBox>().Single();
            Assert.True(apple.IsPacked);
            Assert.Same(apple, box.GetComponentInChildren<SlotDropDetector>().AttachedMovableObject);
            Assert.Equal(apple.UniqueId.Guid, box.PackedMovableObject);
            Assert.Equal(place.position, box.transform.position);
            Assert.False(box.GetComponent<Rigidbody>().isKinematic);
        }
    }
}
