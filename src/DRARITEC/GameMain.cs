/*
 * Sets up the game on Awake: it records whether this is the first launch, builds the dependency
 * container, initializes in-app purchases and registers the statistics sender. The container must
 * be filled before InAppPurchaseManager is resolved, so SetupContainer runs first. Start marks the
 * object to survive scene loads, so this setup persists for the rest of the run.
 */
using DRARITEC.Bears3;
using DRARITEC.Bears3.Stats;
using DRARITEC.Extensions;
using DRARITEC.Permissions;
using DRARITEC.UI;
using UnityEngine;
using UnityDI;
using QuabeVia;
using QuabeVia.UserInput;
using DRARITEC.Audio;
using DRARITEC.Config;
using DRARITEC.InApp;
using DRARITEC.Manipulation;
using DRARITEC.Manipulation.Surface;
using DRARITEC.Market;
using DRARITEC.Spawn;
using DRARITEC.State;
using DRARITEC.Paralax;
using UnityDI.SceneObjectBinding;

namespace DRARITEC
{
    public class GameMain : MonoBehaviour
    {
        public const int IndexSave = 0;

        public static bool FirstRun { get; set; }

        private const string FirstRunKey = "first_run";

        private SceneObjectBuilder _container;

        private IInputController _inputController;

        public void Awake()
        {
            // FirstRun is true only when the key has never been written. Writing and saving the
            // key straight away makes every later launch see false.
            FirstRun = !PlayerPrefs.HasKey(FirstRunKey);
            PlayerPrefs.SetInt(FirstRunKey, 1);
            PlayerPrefs.Save();

            SetupContainer();
            _container.Resolve<InAppPurchaseManager>().Init();
            SetupStatSenders();
        }

        public void Start()
        {
            DontDestroyOnLoad(gameObject);
        }

        private void SetupContainer()
        {
            // Scene objects are bound by GameObject name, so renaming "GameMain", "EventSystem" or
            // "SceneController" in the scene breaks resolution. Several components share each of
            // those objects.
            _container = new SceneObjectBuilder();

            _container.RegisterSceneObject<Camera>("Main Camera");

            // The builder is registered under Container, so anything resolved with a Container
            // dependency receives this same instance.
            _container.RegisterInstance<Container>(_container);

            _container.RegisterSingleton<IItemsConfig, ItemsConfig>();

            _container.RegisterSceneObject<MediaPlayerFullScreenCtrl>("FullScreen");
            _container.RegisterSceneObject<UniAndroidPermission>("UniAndroidPermission");
            _container.RegisterSceneObject<AndroidPermissionHelper>("GameMain");

            _container.RegisterSceneObject<TouchController>("EventSystem");
            _container.RegisterSceneObject<AnimatedZoomHelper>("EventSystem");

            _container.RegisterSceneObject<UIController>("UIController");
            _container.RegisterType<ISurfaceFinder, SurfaceFinder>();

            _container.RegisterSceneObject<ConfigManipulation>("GameMain");
            _container.RegisterSceneObject<MusicController>("GameMain");
            _container.RegisterSceneObject<ParalaxValueController>("GameMain");
            _container.RegisterSingleton<Audio.AudioSettings>();
            _container.RegisterSceneObject<MovableObjectSpawner>("MovableObjectSpawner");

            _container.RegisterSceneObject<BannerController>("BannerController");

            _container.RegisterSceneObject<SceneController>("SceneController");
            _container.RegisterSceneObject<SceneConfig>("SCENE_SETTINGS");
            // The serializer is bound through its interface to a component on the SceneController
            // object.
            _container.RegisterSceneObject<IStateSerializer>("SceneController");
            _container.RegisterSceneObject<ObjectIndexer>("SceneController");
            _container.RegisterSceneObject<InAppPurchaseManager>("GameMain");
            _container.RegisterSceneObject<MarketController>("MarketController");
        }

        private void SetupStatSenders()
        {
            // Statistics go through the shared StatSender instance, and Awake adds this sender
            // after purchase initialization.
            StatSender.Instance.Add(new AppMetricaSender());
        }

        public void OnLevelWasLoaded(int unused)
        {
        }

        public void OnApplicationQuit()
        {
        }
    }
}
