using DRARITEC;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Drop;
using DRARITEC.Manipulation.Handles;
using DRARITEC.Spawn;
using DRARITEC.State;
using DRARITEC.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class InterfaceTests
    {
        [Fact]
        public void TheItemTrayFilledAgainHoldsTheFreshIcons()
        {
            GameHost.Setup();
            GameHost.BootToMain();
            LoadLocation("LOC_Pirates");
            var indexer = Object.FindObjectOfType<ObjectIndexer>();
            EngineHost.SetSerializedField(indexer, "_charsInfo", new[] { new ObjectInfo { Name = "CHA_Bear", OriginalScene = "LOC_Panel" } });
            var bear = Character("CHA_Bear");
            indexer.OnSpawn(bear, SpawnReason.StateLoaderOtherScene);
            var tray = Tray();

            tray.Init();
            GameHost.Run(1);
            tray.Init();
            GameHost.Run(1);

            var icon = Assert.Single(tray.GetComponentsInChildren<PanelIcon>(true));
            Assert.Same(bear, icon.MovableObject);
        }

        [Fact]
        public void ARotationTweenTurnsAboutItsOwnAxis()
        {
            GameHost.Setup();
            var wheel = new GameObject("Wheel").AddComponent<TweenRotation>();
            EngineHost.SetSerializedField(wheel, "_angle", 90f);
            var lever = new GameObject("Lever").AddComponent<TweenRotation>();
            lever.transform.localEulerAngles = new Vector3(30, 0, 0);
            EngineHost.SetSerializedField(lever, "_axis", TweenRotation.Axis.y);
            EngineHost.SetSerializedField(lever, "_angle", 90f);

            wheel.Activate();
            lever.Play();
            GameHost.Run(1);

            Assert.True(Quaternion.Angle(Quaternion.Euler(0, 0, 90), wheel.transform.localRotation) < 0.5f);
            Assert.True(Quaternion.Angle(Quaternion.Euler(30, 0, 0) * Quaternion.Euler(0, 90, 0), lever.transform.localRotation) < 0.5f);
        }

        private static void LoadLocation(string scene)
        {
            Object.FindObjectOfType<SceneController>().LoadScene(scene, "from_main");
            GameHost.RunUntil(() => SceneManager.GetActiveScene().name == scene, 10);
            GameHost.Run(2);
        }

        /// <summary>A character as a location holds it, under the scene's "CHARACTERS" root.</summary>
        private static CharacterMovableObject Character(string name)
        {
            var root = GameObject.Find("CHARACTERS") ?? new GameObject("CHARACTERS");
            var go = new GameObject(name);
            go.SetActive(false);
            go.transform.SetParent(root.transform, false);
            go.AddComponent<Rigidbody>();
            go.AddComponent<HandleProvider>();
            foreach (var part in new[] { "Collision", "Graphics", "Mouth" })
            {
                new GameObject(part).transform.SetParent(go.transform, false);
            }
            go.transform.Find("Mouth").gameObject.AddComponent<MouthSlotDropDetector>();
            var character = go.AddComponent<CharacterMovableObject>();
            go.SetActive(true);
            return character;
        }

        /// <summary>The HUD's character strip: a layout group and the icon it copies.</summary>
        private static CharacterPanel Tray()
        {
            var hud = new GameObject("HUD");
            hud.AddComponent<RectTransform>();
            hud.AddComponent<Canvas>();
            var strip = new GameObject("CharacterPanel");
            strip.SetActive(false);
            strip.AddComponent<RectTransform>().SetParent(hud.transform, false);
            var panel = strip.AddComponent<CharacterPanel>();
            var group = new GameObject("Group");
            group.AddComponent<RectTransform>().SetParent(strip.transform, false);
            var icon = new GameObject("Icon");
            icon.SetActive(false);
            icon.AddComponent<RectTransform>();
            icon.AddComponent<Image>();
            icon.AddComponent<Button>();
            icon.AddComponent<PanelIcon>();
            EngineHost.SetSerializedField(panel, "_group", group.AddComponent<HorizontalLayoutGroup>());
            EngineHost.SetSerializedField(panel, "_iconPrefab", icon);
            strip.SetActive(true);
            return panel;
        }
    }
}
