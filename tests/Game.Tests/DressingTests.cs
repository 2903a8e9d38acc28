/*
 * A shirt is built with a separate Body part and a hide flag, alongside a bear whose dress slot
 * knows its body renderer, head material and tail. The wardrobe hanger spawns its preinstalled
 * shirt, and that spawned shirt is dragged onto the bear. The checks cover the bear's hierarchy,
 * its materials and the tail's active state.
 */
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Drop;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Dressing a character from the wardrobe with a fed finger in a location of the booted game.</summary>
    public class DressingTests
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
            // The bear's body renderer starts with a single material named Bear_FullBody. After
            // dressing, its first material must be the head material handed to the dress slot.
            var body = Scenery.Child(bearPrefab.transform.Find("Graphics"), "Body").AddComponent<SkinnedMeshRenderer>();
            body.sharedMaterials = new[] { new Material((Shader)null) { name = "Bear_FullBody" } };
            // The dress trigger is resized to a cube of side 1 centred 0.5 above the bear, so it
            // spans y 0 to 1.
            var dress = Scenery.Slot<ClothDropDetector>(bearPrefab.transform, "Dress", new Vector3(0, 0.5f, 0));
            dress.GetComponent<BoxCollider>().size = Vector3.one;
            var head = new Material((Shader)null) { name = "Bear_Head" };
            EngineHost.SetSerializedField(dress, "_body", body);
            EngineHost.SetSerializedField(dress, "_materialHead", head);
            EngineHost.SetSerializedField(dress, "_tail", Scenery.Child(bearPrefab.transform, "Tail"));
            var bear = Scenery.Spawner(bearPrefab, shirt).Spawn("CHA_Bear", new Vector3(2, 0, 0));
            var wardrobe = Scenery.Slot<WardrobSlot>(new GameObject("Wardrobe").transform, "Hanger", new Vector3(-2, 1, 0));
            EngineHost.SetSerializedField(wardrobe, "_acceptedFlags", DRARITEC.Config.ItemType.Cloth);
            // The hanger is given the shirt prefab. After a second of frames it holds a spawned
            // copy, and the test switches to that copy for the drag and all later checks.
            EngineHost.SetSerializedField(wardrobe, "_predinstalledCloth", shirt);
            GameHost.Run(1);
            shirt = (ClothMovableObject)wardrobe.AttachedMovableObject;
            Assert.Equal("CLOTH_Shirt", shirt.name);

            // The shirt is grabbed 0.3 above its origin and dropped at half the bear's height,
            // inside the dress trigger.
            GameHost.Drag(shirt.transform.position + Vector3.up * 0.3f, bear.transform.position + Vector3.up * 0.5f);

            Assert.Same(shirt, bear.GetComponentInChildren<ClothDropDetector>().AttachedMovableObject);
            // The shirt's own graphics are switched off, and ShirtMesh, which was a child of the
            // shirt's Body, is now found directly under the bear's Graphics.
            Assert.False(shirt.Graphics.GameObject.activeSelf);
            Assert.NotNull(bear.transform.Find("Graphics/ShirtMesh"));
            Assert.Same(head, bear.transform.Find("Graphics/Body").GetComponent<SkinnedMeshRenderer>().sharedMaterials[0]);
            Assert.False(bear.transform.Find("Tail").gameObject.activeSelf);
        }
    }
}
