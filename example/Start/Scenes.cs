/*
 * Builds the content of each build scene. Register maps the Preload scene, the _start scene and
 * every other value of the scene enum to a builder method. Preload gets a permission object that
 * names _start as the next scene. _start gets GameMain first, then input, scene control, the UI
 * canvas, banners, market, location objects and a video player. Private serialized fields are
 * wired by name through EngineHost.SetSerializedField. Every other scene gets a camera, spawner,
 * settings and permission object, and scenes named with the LOC_ prefix also get a gameplay camera
 * pose and object roots.
 */
using System;
using DRARITEC;
using DRARITEC.Bears3;
using DRARITEC.Bears3.Stats;
using DRARITEC.Config;
using DRARITEC.InApp;
using DRARITEC.Manipulation;
using DRARITEC.Market;
using DRARITEC.Paralax;
using DRARITEC.Permissions;
using DRARITEC.Spawn;
using DRARITEC.State;
using DRARITEC.UI;
using DRARITEC.Audio;
using QuabeVia;
using QuabeVia.UserInput;
using QuaroLor;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Start
{
    /// <summary>
    /// The content of the build's scenes, as the engine would load it: the start scene carries the
    /// objects that GameMain registers by name, each with the game's components; the other scenes
    /// carry only the bare objects the code looks up in them.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Unity's built-in UI layer; every object in the canvas tree is put on it.
        /// </summary>
        private const int UiLayer = 5;

        public static void Register()
        {
            EngineHost.RegisterScene(Boot.FirstScene, BuildPreload);
            EngineHost.RegisterScene(DRARITEC.Bears3.Scenes._start.ToString(), BuildStart);
            foreach (DRARITEC.Bears3.Scenes scene in Enum.GetValues(typeof(DRARITEC.Bears3.Scenes)))
            {
                // _start already has its own builder above, so the loop leaves it out rather than
                // registering it again as a location.
                if (scene != DRARITEC.Bears3.Scenes._start)
                {
                    // The flag is computed once per scene before the closure is made, so each
                    // builder keeps its own value. A name beginning LOC_ gives true, and any other
                    // name gives false.
                    bool gameplay = scene.ToString().StartsWith("LOC_");
                    EngineHost.RegisterScene(scene.ToString(), () => BuildLocation(gameplay));
                }
            }
        }

        private static void BuildPreload()
        {
            // Preload only needs the permission object; its private fields are filled by name
            // because they are serialized and not public.
            var preload = Make<PreloadPermission>("PreloadPermission");
            var permission = new Permission
            {
                PermissionType = AndroidPermission.WRITE_EXTERNAL_STORAGE,
                TextEng = "The game saves your pictures to the gallery.",
                TextRu = "Игра сохраняет ваши рисунки в галерею.",
                TextEngAlways = "Without this permission pictures can't be saved. Allow it in the settings.",
                TextRuAlways = "Без этого разрешения рисунки не сохранить. Разрешите его в настройках."
            };
            // The scene to load after permissions is given as the enum's name, the same string
            // _start was registered under.
            EngineHost.SetSerializedField(preload, "_sceneToLoad", DRARITEC.Bears3.Scenes._start.ToString());
            EngineHost.SetSerializedField(preload, "_permissions", new[] { permission });
        }

        private static void BuildStart()
        {
            // GameMain first: its Awake builds the container the other scene objects are injected from.
            var gameMain = new GameObject("GameMain");
            // The rest of the game-wide services sit on the same object as GameMain.
            gameMain.AddComponent<GameMain>();
            gameMain.AddComponent<AndroidPermissionHelper>();
            gameMain.AddComponent<ConfigManipulation>();
            gameMain.AddComponent<MusicController>();
            gameMain.AddComponent<InAppPurchaseManager>();
            gameMain.AddComponent<ParalaxValueController>();

            var eventSystemObject = new GameObject("EventSystem");
            var eventSystem = eventSystemObject.AddComponent<EventSystem>();
            var inputModule = eventSystemObject.AddComponent<StandaloneInputModuleCustom>();
            // TouchController's private references point to the EventSystem and input module that
            // share its object.
            eventSystemObject.AddComponent<InputController>();
            var touchController = eventSystemObject.AddComponent<TouchController>();
            EngineHost.SetSerializedField(touchController, "_eventSystem", eventSystem);
            EngineHost.SetSerializedField(touchController, "_standaloneInputModuleCustom", inputModule);
            eventSystemObject.AddComponent<AnimatedZoomHelper>();

            var sceneController = new GameObject("SceneController");
            sceneController.AddComponent<SceneController>();
            sceneController.AddComponent<PlayerPrefsStateSerializer>();
            sceneController.AddComponent<ObjectIndexer>();

            // The canvas tree is built after the scene controller and before the banner objects.
            BuildUiController();

            var banner = new GameObject("BannerController");
            banner.AddComponent<BannerController>();
            var quaroLor = banner.AddComponent<QuaroLorMain>();
            // The banner view prefab comes from Resources "UI/BannerWindow" at build time.
            EngineHost.SetSerializedField(quaroLor, "_bannerViewPrefab", Resources.Load<GameObject>("UI/BannerWindow"));
            banner.AddComponent<AppodealAdapter>();
            banner.AddComponent<FlurryInitializer>();

            Make<MarketController>("MarketController");
            // The start scene also gets the camera, spawner, settings and permission objects, but
            // not the gameplay extras; the returned camera is not used here.
            BuildLocationObjects();

            var fullScreen = Make<MediaPlayerFullScreenCtrl>("FullScreen");
            var video = new GameObject("Video");
            // Video is a child of FullScreen and is handed to it through its public m_objVideo
            // field.
            video.transform.SetParent(fullScreen.transform, false);
            video.AddComponent<MediaPlayerCtrl>();
            fullScreen.m_objVideo = video;
        }

        /// <summary>
        /// The objects each scene has under these names: the camera, the spawner, the scene's settings;
        /// a location also has the roots its objects are kept under and a (still) scroll controller.
        /// </summary>
        private static void BuildLocation(bool gameplay)
        {
            var camera = BuildLocationObjects();
            if (gameplay)
            {
                // This moves the camera from the default (0, 3, -10) to above and behind the
                // origin. The 30° pitch tilts it down, and the 180° yaw makes it look along -Z,
                // back toward the origin.
                camera.transform.position = new Vector3(0, 6, 8);
                camera.transform.rotation = Quaternion.Euler(30, 180, 0);
                camera.gameObject.AddComponent<MockScrollController>();
                // Four empty top-level objects, one for each root name.
                foreach (string root in new[] { "CHARACTERS", "CLOTHES", "PROPS", "STATIC" })
                {
                    new GameObject(root);
                }
            }
        }

        private static Camera BuildLocationObjects()
        {
            var camera = Make<Camera>("Main Camera");
            // The MainCamera tag is what Camera.main looks up.
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0, 3, -10);
            Make<MovableObjectSpawner>("MovableObjectSpawner");
            Make<SceneConfig>("SCENE_SETTINGS");
            Make<UniAndroidPermission>("UniAndroidPermission");
            return camera;
        }

        /// <summary>The root canvas with the interface root, the fader, the loading circle and the HUD menu.</summary>
        private static void BuildUiController()
        {
            var ui = new GameObject("UIController");
            ui.layer = UiLayer;
            ui.AddComponent<RectTransform>();
            ui.AddComponent<Canvas>();
            var controller = ui.AddComponent<UIController>();

            var root = UiChild("Root", ui.transform);

            var faderObject = UiChild("Fader", ui.transform);
            // The fader starts inactive, so it hides nothing until it is turned on.
            faderObject.gameObject.SetActive(false);
            var canvasGroup = faderObject.gameObject.AddComponent<CanvasGroup>();
            var fader = faderObject.gameObject.AddComponent<Fader>();
            var context = UiChild("Context", faderObject);
            // Every fader reference points into its own subtree. Context holds the four target
            // children, and Solid carries the image drawn in black.
            EngineHost.SetSerializedField(fader, "_canvasGroup", canvasGroup);
            EngineHost.SetSerializedField(fader, "_faderContext", context.gameObject);
            EngineHost.SetSerializedField(fader, "_targetShip", UiChild("Ship", context).gameObject);
            EngineHost.SetSerializedField(fader, "_targetTrack", UiChild("Track", context).gameObject);
            EngineHost.SetSerializedField(fader, "_targetPirates", UiChild("Pirates", context).gameObject);
            EngineHost.SetSerializedField(fader, "_targetAR", UiChild("AR", context).gameObject);
            var solid = UiChild("Solid", faderObject).gameObject.AddComponent<Image>();
            EngineHost.SetSerializedField(fader, "_faderImageSolid", solid);
            EngineHost.SetSerializedField(fader, "_faderImageColor", Color.black);

            // A small spinner in the middle of the screen.
            var loadingCircle = UiChild("LoadingCircle", ui.transform);
            // Both anchors sit at the centre, so sizeDelta is the circle's real size: 100 by 100,
            // whatever the canvas size.
            loadingCircle.anchorMin = loadingCircle.anchorMax = new Vector2(0.5f, 0.5f);
            loadingCircle.sizeDelta = new Vector2(100, 100);
            loadingCircle.gameObject.AddComponent<Image>();
            loadingCircle.gameObject.AddComponent<UnityEngine.Animation>();

            // The controller gets the stretched Root, the fader, the spinner and a stretched
            // HudMenu.
            EngineHost.SetSerializedField(controller, "_root", root);
            EngineHost.SetSerializedField(controller, "_fader", fader);
            EngineHost.SetSerializedField(controller, "_loadingCircle", loadingCircle.gameObject);
            EngineHost.SetSerializedField(controller, "_hudMenu", UiChild("HudMenu", ui.transform).gameObject);
        }

        private static T Make<T>(string name) where T : Component
        {
            // Each call makes a new object named name with only this component, besides its
            // Transform.
            return new GameObject(name).AddComponent<T>();
        }

        /// <summary>A UI child stretched over its parent.</summary>
        private static RectTransform UiChild(string name, Transform parent)
        {
            var child = new GameObject(name);
            child.layer = UiLayer;
            var rect = child.AddComponent<RectTransform>();
            // SetParent with false keeps the local values, so the anchors below are relative to
            // parent.
            rect.SetParent(parent, false);
            // Anchors from 0 to 1 with zero offsets make the rect cover its parent exactly.
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.offsetMin = rect.offsetMax = Vector2.zero;
            return rect;
        }
    }
}
