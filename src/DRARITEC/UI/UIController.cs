/*
 * Runs the persistent UI canvas: one full-screen interface at a time, a stack of windows, at most
 * one banner window, a fader and a loading spinner. OpenInterface stores a prefab and can fade in
 * first. ShowOpeningInterface then replaces the old interface, raises InterfaceOpened, runs the
 * callback and switches music. Windows from Resources/UI are pushed on a stack, and Window.Close
 * later removes them through CloseWindow. Start plays the splash sequence, then loads Main. Escape
 * closes the banner or top window, else saves and quits or returns to Main.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DRARITEC.Audio;
using DRARITEC.Bears3;
using DRARITEC.UI;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using QuabeVia.UserInput;

namespace DRARITEC.UI
{
    public class UIController : SceneObject
    {
        public event Action<Interface> InterfaceOpened;

        private void OnInterfaceOpened(Interface i)
        {
            if (InterfaceOpened != null)
            {
                InterfaceOpened(i);
            }
        }

        [SerializeField]
        private RectTransform _root;

        [SerializeField]
        private GameObject _loadingCircle;

        [SerializeField]
        private bool _skipVideoSplash = false;

        [SerializeField]
        private Fader _fader;

        [SerializeField]
        private GameObject _hudMenu;

        [Dependency]
        public MusicController MusicController
        {
            get;
            set;
        }

        [Dependency]
        public SceneController SceneController
        {
            get;
            set;
        }

        [Dependency]
        public MediaPlayerFullScreenCtrl MediaPlayerFullScreen
        {
            get;
            set;
        }

        [Dependency]
        public TouchController TouchController { get; set; }

        public bool GameIsLoad
        {
            get
            {
                // True when the current interface is a GameplayInterface but not a
                // LoadingInterface. With no interface loaded, it is false.
                return _lastLoadedInterface is GameplayInterface && !(_lastLoadedInterface is LoadingInterface);
            }
        }


        private bool _isDebugPanelShowed;

        /// <summary>
        /// Prefab waiting to be shown. OpenInterface sets it, and ShowOpeningInterface reads it
        /// once the fader finishes.
        /// </summary>
        private Interface _loadingInterfacePrefab;

        private Interface _lastLoadedInterface = null;

        /// <summary>
        /// Only used to avoid opening the same prefab twice in a row. It is never cleared, but a
        /// destroyed Unity object tests false.
        /// </summary>
        private Window _lastOpenedWindow = null;

        private Window _bannerWindow;

        private Stack<Window> _openedWindows = new Stack<Window>();

        public bool FaderIsVisible
        {
            get
            {
                return _fader.gameObject.activeSelf;
            }
        }

        public void OpenInterface(string interfacePrefabName, bool withFader = true, Action callback = null)
        {
            // UnloadUnusedAssets runs right after the open starts, while the new interface may
            // still be waiting for the fade tween.
            OpenInterface(Resources.Load<Interface>("UI/" + interfacePrefabName), withFader, callback);
            Resources.UnloadUnusedAssets();
        }

        public void OpenInterface(Interface interfaceToOpen, bool withFader = true, Action callback = null)
        {
            _loadingInterfacePrefab = interfaceToOpen;

            // If the fader is already up, no new fade starts and the interface appears at once.
            // Otherwise it appears when the fade-in tween completes.
            if (withFader && !FaderIsVisible)
            {
                ShowFaderSolidColor(true).OnComplete(() => ShowOpeningInterface(callback));
            }
            else
            {
                ShowOpeningInterface(callback);
            }
        }

        public void CloseLastInterface()
        {
            if (_lastLoadedInterface == null)
            {
                return;
            }
            _lastLoadedInterface.Close();
            Destroy(_lastLoadedInterface.gameObject);
        }

        public Window OpenWindow(string windowPrefabName)
        {
            return OpenWindow(Resources.Load<Window>("UI/" + windowPrefabName));
        }

        private Window OpenWindow(Window wndPrefab)
        {
            // Instances are named '<prefab>(Clone)', so the substring check returns the existing
            // window when the last opened prefab is requested again. Only the last opened window
            // is checked.
            if (_lastOpenedWindow && _lastOpenedWindow.name.Contains(wndPrefab.name))
            {
                return _lastOpenedWindow;
            }

            Window wnd = Instantiate(wndPrefab);
            // The window is parented under _root and stretched to fill it by zeroing both offsets.
            wnd.transform.SetParent(_root);
            wnd.transform.localScale = Vector3.one;

            var rect = wnd.GetComponent<RectTransform>();
            rect.offsetMin = rect.offsetMax = Vector2.zero;

            _openedWindows.Push(wnd);
            _lastOpenedWindow = wnd;
            wnd.Open();

            return wnd;
        }

        public void AddBannerWindow(Window bannerWindow)
        {
            // The banner is kept outside the stack. A second banner is rejected with an error
            // until CloseWindow clears the first.
            if (_bannerWindow != null)
            {
                Debug.LogError("UiController already has banner window. There can be only one banner window at the same time.");
                return;
            }

            _bannerWindow = bannerWindow;
        }

        public Dialog OpenDialog(string caption, string message, params string[] buttons)
        {
            // The cast yields null if the window is not a Dialog, so callers get null in that
            // case.
            Dialog wnd = OpenWindow("UniversalPopup") as Dialog;

            if (wnd == null)
            {
                return null;
            }

            wnd.Init(caption, message, buttons);

            return wnd;
        }

        public SelectColorPopup OpenSelectColor(string caption, string message, string chars)
        {
            SelectColorPopup wnd = OpenWindow("SelectColorPopup") as SelectColorPopup;

            if (wnd == null)
            {
                return null;
            }

            wnd.Init(caption, message, chars);

            return wnd;
        }

        public void CloseAllWindows()
        {
            // Destroys the stacked windows directly without Close, so closing actions and
            // Closing/Closed events do not run. The banner is left untouched.
            while (_openedWindows.Count > 0)
            {
                var wnd = _openedWindows.Pop();
                Destroy(wnd.gameObject);
            }
        }

        public void CloseLastWindow()
        {
            if (_openedWindows.Count == 0)
            {
                return;
            }
            var wnd = _openedWindows.Pop();
            Destroy(wnd.gameObject);
        }

        public void CloseWindow(Window window)
        {
            // Called from Window.ActualClose. The banner is handled first, and a window not in the
            // stack is ignored.
            if (window == _bannerWindow)
            {
                Destroy(window.gameObject);
                _bannerWindow = null;
                return;
            }

            if (_openedWindows.Count == 0)
            {
                return;
            }

            if (!_openedWindows.Contains(window))
            {
                return;
            }

            // Pops down to the target, destroys it, then pushes the popped windows back in reverse
            // so their order is kept. For stack A,B,C with C on top, closing B pops C, destroys B
            // and restores C, giving A,C.
            Stack<Window> newStack = new Stack<Window>();

            while (_openedWindows.Count > 0)
            {
                var wnd = _openedWindows.Pop();
                // Matching is by the window itself, so of two windows from the same prefab only the
                // one asked for is destroyed.
                if (wnd == window)
                {
                    Destroy(wnd.gameObject);
                    break;
                }
                newStack.Push(wnd);
            }

            while (newStack.Count > 0)
            {
                var wnd = newStack.Pop();
                _openedWindows.Push(wnd);
            }
        }

        private void ShowOpeningInterface(Action callback)
        {
            // The fader hide is scheduled 0.5 s ahead before anything else, so it runs even when
            // no prefab is pending.
            HideFader(0.5f);

            if (_loadingInterfacePrefab == null)
            {
                return;
            }

            CloseLastInterface();
            Interface intf = Instantiate(_loadingInterfacePrefab);
            intf.transform.SetParent(_root);
            intf.transform.localScale = Vector3.one;
            // The fader becomes the last sibling so it draws over the new interface while fading
            // out.
            _fader.GetComponent<RectTransform>().SetAsLastSibling();
            var rect = intf.GetComponent<RectTransform>();
            rect.offsetMin = Vector2.zero;
            rect.offsetMax = Vector2.zero;

            _lastLoadedInterface = intf;
            Debug.Log("Showing interface " + intf.name);
            intf.Open();
            OnInterfaceOpened(intf);

            // The canvas camera is re-bound to a GameObject named Camera when the current scene
            // has one.
            var camera = GameObject.Find("Camera");
            if (camera)
            {
                GetComponent<Canvas>().worldCamera = camera.GetComponent<Camera>();
            }

            if (callback != null)
            {
                callback();
            }

            PlaylistSwitched(intf.SceneController.CurrentScene);
        }

        private void PlaylistSwitched(string scene)
        {
            // Only these four scenes have their own playlist; any other scene uses Default.
            var playlistName = "Default";
            if (scene == "Main" ||
                scene == "LOC_Spaceship" ||
                scene == "LOC_Pirates" ||
                scene == "LOC_Track")
            {
                playlistName = scene;
            }

            MusicController.PlaylistSwitched(playlistName);
        }

        public Tweener ShowFaderWithContext(string sceneName)
        {
            return _fader.ShowFaderWithContext(sceneName);
        }

        public Tweener ShowFaderSolidColor(bool white)
        {
            return _fader.ShowFaderSolidColor(white);
        }

        public void HideFader(float timePause)
        {
            StartCoroutine(Hide(timePause));
        }

        private IEnumerator Hide(float time)
        {
            yield return new WaitForSeconds(time);
            _fader.Hide();
        }

        public void ShowLoadingCircle()
        {
            _loadingCircle.GetComponent<RectTransform>().SetAsLastSibling();
            _loadingCircle.SetActive(true);
            _loadingCircle.GetComponentInChildren<UnityEngine.Animation>().Play();
        }

        public void HideLoadingCircle()
        {
            _loadingCircle.SetActive(false);
            _loadingCircle.GetComponentInChildren<UnityEngine.Animation>().Stop();
        }

        private void Start()
        {
            _loadingCircle.SetActive(false);
            // The object survives scene loads, so interfaces and windows parented under _root
            // persist too.
            DontDestroyOnLoad(gameObject);
            StartCoroutine(ShowLoadingCoroutine());
        }

        private IEnumerator ShowLoadingCoroutine()
        {
            // Unless skipped, shows two splash interfaces, the first without a fader, and removes
            // the media player, waiting 10 s in total. Then it loads Main and hides the fader
            // after 1 s.
            if (!_skipVideoSplash)
            {
                OpenInterface("ObbevioInterface", false);
                yield return new WaitForSeconds(5);
                OpenInterface("GameLogoInterface");
                yield return new WaitForSeconds(2);

                if (MediaPlayerFullScreen)
                {
                    Destroy(MediaPlayerFullScreen.gameObject);
                }
                yield return new WaitForSeconds (3);
            }

            SceneController.LoadScene(Scenes.Main.ToString (), null, true);
            HideFader(1f);
        }

        private void Update()
        {
            if (!Input.GetKeyDown(KeyCode.Escape))
            {
                return;
            }

            // Escape priority is the banner, then the top stacked window, then scene navigation.
            // Close is called rather than CloseWindow so the window's slide-out and events run.
            if (_bannerWindow != null)
            {
                _bannerWindow.Close();
                return;
            }

            if (_openedWindows.Count > 0)
            {
                _openedWindows.Peek().Close();
                return;
            }
            else
            {
                // On the map in Main, Escape saves and quits. Anywhere else it ends any drag, then
                // after 0.2 s saves and reloads Main.
                if (_lastLoadedInterface is MapInterface && SceneController.CurrentScene == "Main")
                {
                    SceneController.SaveScene();
                    Application.Quit();
                }
                else
                {
                    TouchController.EndDrag();
                    StartCoroutine(SaveScene());
                }
            }
        }

        private IEnumerator SaveScene()
        {
            yield return new WaitForSeconds(.2f);

            SceneController.SaveScene();
            SceneController.LoadScene(Scenes.Main.ToString(), null, false);
        }

        void OnApplicationFocus(bool focus)
        {
            // Saves whenever the application loses focus.
            if (focus == false)
            {
                SceneController.SaveScene();
            }
        }
    }
}
