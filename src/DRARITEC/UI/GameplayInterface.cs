/*
 * Runs the in-game HUD. It initialises and opens the scroll panels, sets the purchase banner text,
 * routes scene changes, and puts settings behind the parent-control window. Open initialises the
 * character and cloth panels, plus the AR panel only in the AR scene, and registers each one in
 * Panels under its type name. OpenPanel and ChangePanel then work from that dictionary. Instance
 * holds the most recently awakened HUD, and the static Loaded event fires from Start.
 */
using DRARITEC.Audio;
using DRARITEC.Bears;
using UnityEngine;
using DRARITEC.InApp;
using DRARITEC.Bears3;
using DRARITEC.Generic.Extensions;
using QuabeVia.UserInput;
using System.Collections;
using System.Collections.Generic;
using UnityDI;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DRARITEC.UI
{

    public class GameplayInterface : Interface
    {
        [SerializeField] private GameObject _buyScene;
        [SerializeField] private GameObject _notBuyScene;
        [SerializeField] private GameObject _backBtn;
        [SerializeField] private Button _arButton;
        [SerializeField] private Button _screenShotButton;

        /// <summary>
        /// Because the event is static, its listeners persist across scene loads and are notified
        /// every time a HUD starts.
        /// </summary>
        public static UnityEvent Loaded = new UnityEvent();

        [SerializeField] private Text _bannerText;

        private bool _isAgeConfirmed = false;


        public UnityEvent BeforeGoTo = new UnityEvent();
        /// <summary>
        /// Keyed by typeof(T).ToString(), the namespace-qualified name such as
        /// DRARITEC.UI.CharacterPanel. Only InitPanel fills it.
        /// </summary>
        public Dictionary<string, PanelScroll> Panels = new Dictionary<string, PanelScroll>();

        [Dependency]
        public InAppPurchaseManager InAppManager { get; set; }

        [Dependency]
        public TouchController TouchController { get; set; }

        public static GameplayInterface Instance { get; private set; }

        public override void Awake()
        {
            base.Awake();
            Instance = this;
        }

        void Start()
        {
            if (_arButton)
                _arButton.gameObject.SetActive(false);

            Loaded.Invoke();
        }

        public void GoTo(string scene)
        {
            // Ends any drag in progress first. The load then follows after a 0.2 second wait in
            // scaled time, and BeforeGoTo runs only after that wait.
            TouchController.EndDrag();
            StartCoroutine(GoToScene(scene));
        }

        IEnumerator GoToScene(string scene)
        {
            yield return new WaitForSeconds(0.2f);
            BeforeGoTo.Invoke();
            // The AR scene is loaded with the source tag from_HUD_button, and every other scene
            // gets null.
            SceneController.LoadScene(scene, scene == Scenes.LOC_ARKIT.ToString() ? "from_HUD_button" : null, false);
        }

        void SetPanelActive<T>(bool active = true) where T : PanelScroll
        {
            T panel = GetComponentInChildren<T>();
            if (panel)
                panel.gameObject.SetActive(active);
        }

        public T Panel<T>() where T : PanelScroll
        {
            // Throws KeyNotFoundException if InitPanel<T> has not yet run for this type.
            // GetPanel<T> finds a panel without needing registration.
            return (T)Panels[typeof(T).ToString()];
        }

        public T GetPanel<T>() where T : PanelScroll
        {
            return GetComponentInChildren<T>(true);
        }

        T InitPanel<T>() where T : PanelScroll
        {
            T panel = GetComponentInChildren<T>(true);
            if (panel)
                panel.Init();
            // Registers the result even when no panel of type T exists.
            Panels.ModifyOrAdd(typeof(T).ToString(), panel);

            return panel;
        }

        public override void Open()
        {
            base.Open();
            // Strips the LOC_ prefix and upper-cases the rest: LOC_Pirates becomes PIRATES, which
            // gives the offline key INAPP_BUY_PIRATES_NON_INTERNET.
            var sceneName = SceneController.CurrentScene.Replace("LOC_", string.Empty).ToUpper();
            _bannerText.text = UnityUi.Localization.Localization.Get("INAPP_BUY_" + sceneName + "_NON_INTERNET");
            // The offline text stays unless the current scene is unowned and the device is online.
            // In that case the priced text replaces it, with {0} filled by the localized price of
            // the product named by the stripped scene name.
            if (!InAppManager.IsPurchased(SceneController.CurrentScene) && InAppManager.HasInternetConnection())
            {
                var localizedPrice = InAppManager.GetProduct(sceneName).LocalizedPrice;
                _bannerText.text = UnityUi.Localization.Localization.Get("INAPP_BUY_" + sceneName).Replace("{0}", localizedPrice);
            }

            _arButton.gameObject.SetActive(false);
            _screenShotButton.gameObject.SetActive(SceneController.CurrentScene == Scenes.LOC_ARKIT.ToString());
            CharacterPanel characterPanel = InitPanel<CharacterPanel>();
            InitPanel<ClothPanel>();
            if (SceneController.CurrentScene != Scenes.LOC_ARKIT.ToString())
            {                
                GetPanel<ArPanel>().gameObject.SetActive(false);
            }
            else
            {
                InitPanel<ArPanel>();
                GetPanel<ArPanel>().gameObject.SetActive(true);
            }
            if (characterPanel != null)
                StartCoroutine(OpenPanel(characterPanel));


        }

        IEnumerator OpenPanel(PanelScroll panel)
        {
            // Waits for two end-of-frame points, so the panel opens only after two frames have
            // finished rendering.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            panel.OpenPanel();
        }

        public void OpenPanel(string namePanel)
        {
            foreach (var key in Panels.Keys)
            {
                // Uses a substring match on the full type name. OpenPanel("Cloth") opens
                // ClothPanel, and a short name can match several keys, all of which are opened.
                if (key.Contains(namePanel))
                {
                    StartCoroutine(OpenPanel(Panels[key]));
                }
            }
        }

        public void ShowSettings()
        {
            Sound.Tap.Play();
            var parentControlWindow = UIController.OpenWindow("ParentControlWindow") as ParentControlWindow;
            // Removing each handler before adding it keeps exactly one registration when the same
            // window instance is opened again.
            parentControlWindow.AgeConfirmed -= IsAgeConfirmed;
            parentControlWindow.Closed -= ParentControlWndClosed;

            parentControlWindow.AgeConfirmed += IsAgeConfirmed;
            parentControlWindow.Closed += ParentControlWndClosed;
        }

        void IsAgeConfirmed()
        {
            _isAgeConfirmed = true;
        }

        public void TakeScreenShot(string path = null)
        {
            if (string.IsNullOrEmpty(path))
            {
                // A null or empty path becomes a name built from the current local time with a
                // .png extension.
                path = System.DateTime.Now.ToString("yyyy-MM-dd HH.mm.ss") + ".png";
            }
            ScreenCapture.CaptureScreenshot(path);
        }


        void ParentControlWndClosed(Window wnd)
        {
            UIController.CloseLastWindow();

            // Settings open only after the age has been confirmed. The flag is then cleared, so
            // the next attempt needs a new confirmation.
            if (!_isAgeConfirmed)
                return;

            _isAgeConfirmed = false;

            UIController.OpenWindow("SettingsWindow");
        }

        public void ChangePanel(bool isBuyScene, string[] obj)
        {
            _buyScene.SetActive(isBuyScene);
            _notBuyScene.SetActive(!isBuyScene);

            if (obj == null)
                return;

            // Every registered panel is told the purchased ids. A null array only swaps the buy
            // and not-buy views.
            foreach (string key in Panels.Keys)
            {
                Panels[key].OnPurchaseSuccess(obj);
            }

        }

        public void BuyScene()
        {
            var wnd = UIController.OpenWindow("BuyFullWindow") as BuyFullVersionWindow;
            // The product id is the current scene name lower-cased, so LOC_Pirates asks for
            // loc_pirates and keeps its prefix, unlike the name Open uses.
            wnd.SetBuyObject(SceneController.CurrentScene.ToLower(), "Lock_BUY_tapped");
        }
    }
}
