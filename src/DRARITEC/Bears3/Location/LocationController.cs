/*
 * Counts player actions in a location and opens a window when the count runs out. Counting starts
 * only after the gameplay interface raises Loaded. Each finished drag subtracts one, and each
 * force-accepted slot subtracts _deltaSlotAccepted. When the counter drops below zero, the
 * LOC_Spaceship scene shows the rating window and every other scene shows the buy-full-version
 * window. A successful purchase detaches the counters and switches the interface panel. In
 * LOC_Spaceship the counter is saved to PlayerPrefs on destroy and restored in Init.
 */
using DG.Tweening;
using DRARITEC.InApp;
using DRARITEC.Manipulation;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Drop;
using DRARITEC.UI;
using DRARITEC.UserRating;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Bears3.Location { 
    public class LocationController : SceneObject {
        [Dependency]
        public InAppPurchaseManager InAppManager {
            get; set;
        }

        [Dependency]
        public SceneController SceneController {
            get; set;
        }

        [Dependency]
        public DRARITEC.UI.UIController UIController {
            get; set;
        }


        /// <summary>
        /// Action budget the counter starts from in Init and is reset to after the rating window
        /// opens.
        /// </summary>
        [SerializeField]
        private int _actionBeforeMainScene = 0;
        /// <summary>
        /// Remaining actions; goes below zero to trigger a window.
        /// </summary>
        private int _currentAction = 0;
        /// <summary>
        /// Amount taken off the counter for each force-accepted slot, as opposed to one per
        /// finished drag.
        /// </summary>
        [SerializeField]
        private int _deltaSlotAccepted;
        private GameplayInterface _gameplayInterface;
        /// <summary>
        /// Refreshed by ChangePanel from whether the current scene is a purchasable object.
        /// </summary>
        private bool _isBuyScene;
        /// <summary>
        /// Found once by type on first use and cached after that.
        /// </summary>
        private GameplayInterface GameplayInterface {
            get {
                if (!_gameplayInterface) {
                    _gameplayInterface = FindObjectOfType<GameplayInterface>();
                }
                return _gameplayInterface;
            }
        }

        private MovableObject[] _mos;
        private SlotDropDetector[] _sdd;

        private void Start() {
            GameplayInterface.Loaded.AddListener(Init);
        }

        private void Init() {
            // Passing null refreshes _isBuyScene before the check below, so that check sees the
            // current scene.
            ChangePanel(null);
            // When the scene is purchasable and is not LOC_Spaceship, no handlers are attached and
            // nothing is counted.
            if (_isBuyScene) {
                if (SceneController.CurrentScene != Scenes.LOC_Spaceship.ToString()) {
                    return;
                }
            }

            _currentAction = _actionBeforeMainScene;
            // Only LOC_Spaceship resumes a saved count. With a budget of 10, a saved 4 resumes
            // from 4, while a saved 10 or more returns here with no handlers attached.
            if (SceneController.CurrentScene == Scenes.LOC_Spaceship.ToString()) {
                if (PlayerPrefs.HasKey("actionBeforeMainScene")) {
                    _currentAction = PlayerPrefs.GetInt("actionBeforeMainScene");
                    if (_currentAction >= _actionBeforeMainScene) {
                        return;
                    }
                }
            }

            InAppManager.OnPurchaseSuccessObjs += InAppManager_OnPurchaseSuccess;

            // Only objects and slots that exist at this moment are subscribed.
            _mos = FindObjectsOfType<MovableObject>();
            foreach (MovableObject mo in _mos) {
                mo.OnDragFinishedCallback += OnDragFinishedCallback;
            }
            _sdd = FindObjectsOfType<SlotDropDetector>();
            foreach (SlotDropDetector sdd in _sdd) {
                sdd.OnForceAccepted += OnForceAccepted;
            }
        }


        /// <summary>
        /// With a counter of 2 and a delta of 3, the counter becomes -1 and a window opens.
        /// </summary>
        private void OnForceAccepted(SlotDropDetector arg1, MovableObject arg2) {
            _currentAction -= _deltaSlotAccepted;
            if (_currentAction < 0) {
                // The literal equals Scenes.LOC_Spaceship.ToString(), since an enum's ToString
                // gives its name.
                if (SceneController.CurrentScene == "LOC_Spaceship") {
                    ShowRateWindow();
                }
                else {
                    ShowBuyWindow();
                }
            }
        }

        

        /// <summary>
        /// The unsubscribe also runs when Init returned early; removing a handler that was never
        /// added has no effect.
        /// </summary>
        private void OnDestroy() {
            InAppManager.OnPurchaseSuccessObjs -= InAppManager_OnPurchaseSuccess;

            if (SceneController.CurrentScene == Scenes.LOC_Spaceship.ToString()) {
                PlayerPrefs.SetInt("actionBeforeMainScene", _currentAction);
            }
        }

        /// <summary>
        /// Every completed drag costs one action. Once the counter is negative, each further drag
        /// opens a window again.
        /// </summary>
        private void OnDragFinishedCallback(MovableObject arg1, DropInfo arg2) {
            _currentAction--;
            if (_currentAction < 0) {
                if (SceneController.CurrentScene == "LOC_Spaceship") {
                    ShowRateWindow();
                }
                else {
                    ShowBuyWindow();
                }
            }
        }

        /// <summary>
        /// The window is given the lowercase scene name and the "Loc_Time_ended" tag. What happens
        /// next depends on Wnd_Closed.
        /// </summary>
        private void ShowBuyWindow() {
            var window = UIController.OpenWindow("BuyFullWindow") as BuyFullVersionWindow;
            window.SetBuyObject(SceneController.CurrentScene.ToLower(), "Loc_Time_ended");
            window.Closed += Wnd_Closed;
        }

        private void ShowRateWindow() {
            // When the review was already shown, the counter is not reset, so it stays negative.
            if (PlayerPrefs.GetInt("ReviewShown", 0) == 1) {
                return;
            }

            // Resetting the counter makes the next rating prompt wait for another full budget.
            _currentAction = _actionBeforeMainScene;

            // TryToShow is called on the component of the loaded prefab asset.
            UserRatingMain prefab = Resources.Load<UserRatingMain>("UI/UserRating");
            UserRatingMain window = prefab.GetComponent<UserRatingMain>();
            window.TryToShow();
        }

        /// <summary>
        /// Removes itself first. Closing without a purchase sends the player back to the Main
        /// scene.
        /// </summary>
        private void Wnd_Closed(Window wnd) {
            wnd.Closed -= Wnd_Closed;
            if ((wnd as BuyFullVersionWindow).IsPurchased == false) {
                SceneController.LoadScene(Scenes.Main.ToString(), null);
            }
        }

        /// <summary>
        /// A null list is ignored. Otherwise the objects found now are unhooked, so drags stop
        /// counting, and the panel is switched.
        /// </summary>
        private void InAppManager_OnPurchaseSuccess(string[] obj) {
            if (obj != null) {
                _mos = FindObjectsOfType<MovableObject>();
                foreach (MovableObject mo in _mos) {
                    mo.OnDragFinishedCallback -= OnDragFinishedCallback;
                }
                _sdd = FindObjectsOfType<SlotDropDetector>();
                foreach (SlotDropDetector sdd in _sdd) {
                    sdd.OnForceAccepted -= OnForceAccepted;
                }

                ChangePanel(obj);
                GameplayInterface.OpenPanel(typeof(CharacterPanel).ToString());
            }
        }

        /// <summary>
        /// Recomputes _isBuyScene on every call and forwards it only when a gameplay interface
        /// exists.
        /// </summary>
        private void ChangePanel(string[] obj) {
            _isBuyScene = InAppManager.IsPurchasableObjectAvailable(SceneController.CurrentScene);
            if (GameplayInterface) {
                GameplayInterface.ChangePanel(_isBuyScene, obj);
            }
        }
    }
}
