/*
 * Represents one entry in an ObjectsPanel row and turns pointer gestures on it into scrolling the
 * row, dragging its MovableObject into the game scene, or the buy or craft flow for a locked item.
 * Init binds the icon to its object and parks the object off-screen. OnBeginDrag, OnDrag and
 * OnEndDrag share _isVerticalDrag and forward the gesture to the parent ScrollRect while the
 * pointer is still over the gameplay UI. Once the pointer leaves that UI, Detach releases the
 * object into the scene and subscribes to the end of its drag, where a drop that finds no target
 * sends the object back to the panel. _isStartDrag lets OnPointerUp ignore the release that ends a
 * drag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DRARITEC.Audio;
using DRARITEC.Config;
using DRARITEC.Generic;
using DRARITEC.InApp;
using DRARITEC.Manipulation;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Spawn;
using DRARITEC.State;
using QuabeVia.UserInput;
using UnityDI;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityDI.SceneObjectBinding;
using UnityDI.TypeBinding;
using UnityUi.Localization;
using UnityEngine;

namespace DRARITEC.UI
{
    public class PanelIcon : ActivatableObject, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerUpHandler, IPointerDownHandler
    {
        [Dependency]
        public InAppPurchaseManager InAppManager { get; set; }

        [Dependency]
        public MovableObjectSpawner MovableObjectSpawner { get; set; }

        [Dependency]
        public UIController UIController { get; set; }

        [Dependency]
        public ObjectIndexer ObjectIndexer
        {
            set;
            private get;
        }

        [Dependency]
        public SceneController SceneController
        {
            set;
            private get;
        }

        public Sprite Sprite;
        public Sprite LockedSprite;
        [NonSerialized]
        public bool IsTap;
        [SerializeField]
        private int _sortIndex;

        protected ObjectsPanel _objectsPanel;
        /// <summary>
        /// Starts locked and only Activate clears it; locked icons cannot be dragged out and start
        /// the buy or craft flow on release.
        /// </summary>
        private bool _isLocked = true;
        private bool _iconMovedToGame;
        /// <summary>
        /// The object this icon stands for. _movableObject below is the one currently in the scene,
        /// which for cloth is a spawned copy.
        /// </summary>
        protected MovableObject _movableObjectPanel;
        private MovableObject _movableObject;
        private float _offScreenPositionX;

        public int SortIndex
        {
            get { return _sortIndex; }
            set { _sortIndex = value; }
        }

        protected bool _isStartDrag;
        private bool _isVerticalDrag;
        protected ScrollRect _parentScroll;
        public event System.Action OnScrollIcon;

        public delegate void OnIconMoved(PanelIcon icon);

        public event OnIconMoved OnIconMovedCallback;
        public event System.Action<PanelIcon> IconDropped;

        public MovableObject MovableObject
        {
            get { return _movableObjectPanel; }
        }

        public override void Activate()
        {
            _isLocked = false;
            gameObject.SetActive(true);
            GetComponent<Image>().sprite = Sprite;
            // The Button is enabled only while the icon is locked, as Deactivate shows.
            GetComponent<Button>().enabled = false;
        }

        public override void Deactivate()
        {
            _isLocked = true;
            // Without a locked sprite, a locked icon is hidden instead of being shown with a
            // different image.
            if (LockedSprite)
            {
                GetComponent<Image>().sprite = LockedSprite;
            }
            else
            {
                gameObject.SetActive(false);
            }
            GetComponent<Button>().enabled = true;
        }

        public virtual void Init(MovableObject movableObject, GameObject helper, float offScreen, ObjectsPanel objectsPanel)
        {
            _parentScroll = GetComponentInParent<ScrollRect>();
            _objectsPanel = objectsPanel;
            var parent = helper.transform;

            // Characters and clothes are reparented under scene objects named CHARACTERS and
            // CLOTHES, which must exist or Find returns null and .transform throws; other objects
            // go under the helper GameObject.
            if (movableObject is CharacterMovableObject)
                parent = GameObject.Find("CHARACTERS").transform;
            if (movableObject is ClothMovableObject)
                parent = GameObject.Find("CLOTHES").transform;
            movableObject.transform.parent = parent;

            movableObject.EnablePhysics(false);
            // Coroutines cannot start on an inactive object, so hidden icons skip the delayed
            // move; _offScreenPositionX is still stored for later returns.
            if (gameObject.activeInHierarchy)
                StartCoroutine(SetOffscreenPositionCoroutine(movableObject, new Vector3(offScreen, 0, 0)));
            _offScreenPositionX = offScreen;

            _movableObjectPanel = movableObject;
        }

        protected IEnumerator SetOffscreenPositionCoroutine(MovableObject movableObject, Vector3 offscreenPosition)
        {
            // The move happens 0.1 seconds later and is skipped if the object has been destroyed
            // by then; with the panel's offset the result is a local position of (-3000, 0, 0).
            yield return new WaitForSeconds(0.1f);
            if (movableObject)
                movableObject.transform.localPosition = offscreenPosition;
        }

        protected bool HasInternetConnection()
        {
            // Counts only LAN or carrier reachability as being connected.
            return Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork || Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork;
        }

        protected void OnMovableObjectDragFinsihed(MovableObject movableObject, DropInfo dropInfo)
        {
            // Lets ObjectsPanel clear its drag state and re-enable its icons before the drop is
            // judged.
            if (IconDropped != null)
                IconDropped(this);
            _objectsPanel.SetEnabled(true);
            _movableObject.OnDragFinishedCallback -= OnMovableObjectDragFinsihed;

            // For a ClothPanel the method stops here, so the object is neither sent back nor
            // cleared.
            if (_objectsPanel is ClothPanel)
                return;
            // When the drop hit nothing or was refused, the object is handed back to the panel and
            // parked at the stored off-screen x.
            if (dropInfo.Type == DropType.NotFound || dropInfo.Type == DropType.DontDrop)
            {
                _objectsPanel.TryToTransmitMovableObjectFromGame(_movableObject);
                _iconMovedToGame = false;
                _movableObject.transform.position = new Vector3(_offScreenPositionX, 0, 0);
                SoundExtensions.Play(Sound.CharPushToPanel);
            }

            _movableObject = null;
        }

        private void Wnd_Closed(Window wnd)
        {
            wnd.Closed -= Wnd_Closed;
        }
        /// <summary>
        /// True when a UI raycast at the pointer hits anything under GameplayInterface, which means
        /// the pointer is still over the interface rather than the game scene.
        /// </summary>
        private bool OnClickUi(Vector2 pos)
        {
            var ped = new PointerEventData(EventSystem.current)
            {
                position = pos
            };

            var result = new List<RaycastResult>();

            EventSystem.current.RaycastAll(ped, result);

            return result.Count > 0 && result.Exists(ray => ray.gameObject.GetComponentInParent<GameplayInterface>());
        }


        public MovableObject Detach()
        {
            // Falls back to the panel's own object when no drag has set one.
            if (!_movableObject)
                _movableObject = _movableObjectPanel;
            // Cloth icons keep their object: a new one is spawned by name at its position, and
            // that copy is dragged instead.
            if (_movableObject.ItemCurrentFlags == ItemType.Cloth)
                _movableObject = MovableObjectSpawner.Spawn(_movableObjectPanel.name, _movableObjectPanel.transform.position, Ease.OutQuint, PhysicsSpawnState.DisableOnFinish, SpawnReason.User);
            _movableObject.transform.SetParent(null);
            _movableObject.gameObject.SetActive(true);
            _movableObject.OnDragFinishedCallback += OnMovableObjectDragFinsihed;
            _iconMovedToGame = true;
            // A character tracked in the panel state is recorded as now belonging to the current
            // scene, and listeners are told of the change.
            if (ObjectIndexer.PanelState.Characters.ContainsKey(_movableObject.name))
            {
                ObjectIndexer.PanelState.Characters[_movableObject.name] = SceneController.CurrentScene;
                ObjectIndexer.PanelState.OnCharacterSceneChanged(_movableObject.name);
            }

            if (OnIconMovedCallback != null)
            {
                // ObjectsPanel's OnIconMoved handler removes this icon from its list; only
                // character and AR icons have that handler.
                OnIconMovedCallback(this);
            }
            if (_movableObject is CharacterMovableObject)
            {
                // Character and AR icons go away once their object leaves. Unity's Destroy takes
                // effect at the end of the frame, so the return below still runs.
                Destroy(gameObject);
            }
            if (_movableObject is ArMovableObject)
            {
                Destroy(gameObject);
            }

            return _movableObject;
        }

        /// <summary>
        /// The method called automatically. Move icon to game scene.
        /// </summary>
        /// <param name="eventData">
        /// The PointerEventData containing the various fields of data related to the event.
        /// </param>
        public void OnDrag(PointerEventData eventData)
        {
            // While the pointer is over the gameplay UI the drag scrolls the row; past it, the
            // object is pulled out.
            _isVerticalDrag = !OnClickUi(eventData.position);
            if (_isVerticalDrag == false)
            {
                _parentScroll.OnDrag(eventData);
                if (OnScrollIcon != null)
                    OnScrollIcon();
                return;
            }

            // Tap-only and locked icons never release their object.
            if (IsTap || _isLocked)
                return;

            if (!_movableObject)
            {
                // Ends the scroll gesture before the object takes over the pointer.
                _parentScroll.OnEndDrag(eventData);
                _movableObject = _movableObjectPanel;

                if (_movableObject is CharacterMovableObject)
                {
                    // A character carrying a previous hat loses it here, and that hat is destroyed
                    // unless it is the one currently attached.
                    HatDropDetector hatDropDetector = _movableObject.GetComponentInChildren<HatDropDetector>();
                    if (hatDropDetector && hatDropDetector.PrevHat)
                    {
                        if (hatDropDetector.PrevHat != hatDropDetector.AttachedMovableObject)
                        {
                            Destroy(hatDropDetector.PrevHat.gameObject);
                        }
                        hatDropDetector.PrevHat = null;
                    }
                }
            }

            Detach();
            SoundExtensions.Play(Sound.CharSelect);
            _movableObject.OnDragStarted(eventData);
        }

        /// <summary>
        /// Called by a BaseInputModule before a drag is started.
        /// </summary>
        /// <param name="eventData">
        /// The PointerEventData containing the various fields of data related to the event.
        /// </param>
        public void OnBeginDrag(PointerEventData eventData)
        {
            _isStartDrag = true;
            _isVerticalDrag = false;
            // Turns off this image's raycasts so OnClickUi sees what lies under the icon rather
            // than the icon itself.
            GetComponent<Image>().raycastTarget = _isVerticalDrag;
            _parentScroll.OnBeginDrag(eventData);
        }

        /// <summary>
        /// Implements translation of the icon in the panel
        /// </summary>
        /// <param name="eventData">
        /// The PointerEventData containing the various fields of data related to the event.
        /// </param>
        public void OnEndDrag(PointerEventData eventData)
        {
            if (!_isVerticalDrag)
                _parentScroll.OnEndDrag(eventData);
            // Restores the raycasts that OnBeginDrag turned off.
            GetComponent<Image>().raycastTarget = true;
            _isVerticalDrag = false;
        }

        /// <summary>
        /// Called by the EventSystem when a Pointer button is released.
        /// </summary>
        /// <param name="eventData">
        /// The PointerEventData containing the various fields of data related to the event.
        /// </param>
        public virtual void OnPointerUp(PointerEventData eventData)
        {
            // A drag also ends with a pointer-up; this swallows that one release.
            if (_isStartDrag)
            {
                _isStartDrag = false;
                return;
            }

            // Unlocked icons do nothing on tap.
            if (!_isLocked)
                return;
            // Unpurchased items open the buy window when online, or a no-internet dialog
            // otherwise; purchasable but still locked items show the craft hint instead.
            if (!InAppManager.IsPurchasableObjectAvailable(_movableObjectPanel.name))
            {
                if (HasInternetConnection())
                {
                    var buyWindow = UIController.OpenWindow("BuyFullWindow") as BuyFullVersionWindow;
                    buyWindow.SetBuyObject(InAppManager.GetPurchaseIdendificator(_movableObjectPanel.name), "Char_selection");
                    buyWindow.Closed += Wnd_Closed;
                }
                else
                {
                    UIController.OpenDialog(Localization.Get("MESSAGE_TITLE_NO_INTERNET"),
                        Localization.Get("MESSAGE_NO_INTERNET"));
                }
            }
            else
                CraftHintToggle(true);
        }

        private void CraftHintToggle(bool active)
        {
            if (_movableObjectPanel is CraftMovableObject)
            {
                CraftMovableObject craftPanelMovableObject = _movableObjectPanel as CraftMovableObject;
                if (craftPanelMovableObject.IsNeedCraft)
                {
	                // Requires a CraftHint entry in the panel's PanelHints, because a missing key
	                // makes the dictionary indexer throw.
	                _objectsPanel.PanelHints[ObjectsPanel.HintType.CraftHint].Activate(active, this);
                }
            }
        }

        /// <summary>
        /// Called by the EventSystem when a touch is started on an object.
        /// </summary>
        /// <param name="eventData">
        /// The PointerEventData containing the various fields of data related to the event.
        /// </param>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            
        }
    }
}
