using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine.Events;
using Newtonsoft.Json;
using QuabeVia;
using QuabeVia.Controller.Camera;
using QuabeVia.Manipulation;
using QuabeVia.UserInput;
using DRARITEC.Animation;
using DRARITEC.Config;
using DRARITEC.Generic.Monads;
using DRARITEC.Manipulation.Drag;
using DRARITEC.Manipulation.Drop;
using DRARITEC.Manipulation.Generators;
using DRARITEC.Manipulation.Handles;
using DRARITEC.Manipulation.Surface;
using DRARITEC.Spawn;
using DRARITEC.State;
using DRARITEC.Unity;
using DRARITEC.Unity.Extensions;
using DRARITEC.UI;
using DRARITEC.Audio;
using DRARITEC.Bears3.Location;

namespace DRARITEC.Manipulation.Controllers
{
	[RequireComponent(typeof(Rigidbody))]
	[RequireComponent(typeof(HandleProvider))]
	public class MovableObject : EventPointerDrag, IStateSerializable
	{
		#region Scene dependencies

		[Dependency]
		public AnimatedZoomHelper ZoomHelper { private get; set; }

		[Dependency]
		public ISurfaceFinder SurfaceFinder { private get; set; }

		[Dependency]
		public Container Container { set; private get; }

		#endregion

		#region Public variables

		public bool doNotRestoreState;

		/// <summary>
		/// Выполнить действия после того, как вещь пущена, они выполняются и при восстановлении из стейта
		/// </summary>
		[SerializeField]
		private UnityEvent _onPlacedActions;
		[SerializeField]
		private bool _isDisable;

		public bool IsHidePanel;

		public Sprite SpriteForPanel;
		public Sprite LockedSpriteForPanel;
		#endregion

		#region Movable objects events

		public static event MovableObjectEventHandler OnMoStartDrag;
		#endregion

		#region Movable objects properties

		public bool IsDisable
		{
			get { return _isDisable; }
			set { _isDisable = value; }
		}

		public MOCollision Collision { get; private set; }

		public MOGraphics Graphics { get; private set; }

		public HandleProvider HandleProvider { get; private set; }

		public Vector3 LastStablePos { get; set; }

		public SlotDropDetector LasSlot { get; set; }

		#endregion

		#region Drag detector fields

		[SerializeField] private GameObject _fxDespawn;
		[SerializeField] private Sound _soundDespawn = Sound.None;
		private IDragDetector _lastDragDetector;
		private SceneObject _sceneObjectUnder;
		#endregion

		#region Movable object on top detector fields

		private MovableObject _lastMovableObject;
		#endregion

		#region Callbacks for GameObjects

		public event Action<MovableObject> OnDragStartedCallback;
		public event Action<MovableObject, DropInfo> OnDragFinishedCallback;
		public event Action<MovableObject> OnPlacedCallback;
		#endregion

		#region Sort index

		[SerializeField]
		private int _sortIndex;
		public int SortIndex { get { return _sortIndex; } }
		public void SetSortIndex(int index) { _sortIndex = index; }
		#endregion
		#region Packing

		private bool _isPacked;
		public bool IsPacked
		{
			get { return _isPacked; }
			set
			{
				_isPacked = value;
				Graphics.GameObject.SetActive(!_isPacked);
				Collision.GameObject.SetActive(!_isPacked);
				// Packed items hide their graphics and collision and stop using gravity; unpacking
				// restores all three.
				this.GetComponent<Rigidbody>().useGravity = !IsPacked;
			}
		}
		#endregion

		public void DespawnMyself()
		{
			Spawner.Despawn(this);
			_soundDespawn.Play();
			if (_fxDespawn) GameObjectUtils.InstantiatePrefab(_fxDespawn, transform);
		}

		#region Visible appliance
		/// <summary>
		/// Set visible and btw disable/enable drop
		/// 
		/// IMPORTANT!
		/// This method does not disable of collider in drag detector and handle issue compare to Activate method 
		/// that is method from MonoBehaviour.
		/// 
		/// </summary>
		/// <param name="isVisible">will appear or disappear</param>
		private IEnumerator SetVisibleDelay(bool isVisible)
		{
			// Hiding is deferred to the end of the frame; showing is immediate.
			if(!isVisible){
				yield return new WaitForEndOfFrame();
			}
			Graphics.GameObject.SetActive(isVisible);
		}

		public void SetVisible(bool isVisible){
			StartCoroutine(SetVisibleDelay(isVisible));
		}
		#endregion

		#region InteractiveObject implementation

		public InteractionDropDetector InteractionDrop { get; private set;}

		public PointerEventData PointerEventData { get; private set;}

		public event Action<InteractiveObject> InteractionComplete;

		public event Action<string> InteractionCompleteDestroy;

		public void OnInteractionComplete(InteractiveObject otherObject)
		{
			if (InteractionComplete != null) InteractionComplete(otherObject);
		}

		public void OnInteractionCompleteDestroy(string nameObject)
		{
			if (InteractionCompleteDestroy != null) InteractionCompleteDestroy(nameObject);
		}
		#endregion

		#region Drop detector fields

		[Dependency]
		public IItemsConfig ItemsConfig { get; set; }

		[Dependency]
		public MovableObjectSpawner Spawner { get; set; }

		/// <summary>
		/// Measured once per instance in Awake, so a later change of resolution does not update
		/// these margins.
		/// </summary>
		private float _deltaX;
		private float _deltaY;

		/// <summary>
		/// Item info from config
		/// </summary>
		public ItemInfo ItemInfo
		{
			get
			{
				return _itemInfo;
			}
		}
		private ItemInfo _itemInfo;


		public MovableObjectsDropEnum MovableObjectsDropEnum
		{
			get
			{
				return _dropBehaviour;
			}
		}
		[SerializeField] private MovableObjectsDropEnum _dropBehaviour;

		public MovableObject RerouteMovableObject { get; set; }


		/// <summary>
		/// Rigidbody component.
		/// </summary>
		private Rigidbody _rigidbody;

		/// <summary>
		/// Offset between touch point and where object is grabbed.
		/// </summary>
		private Vector3 _dragOffset;

		/// <summary>
		/// Screen touch position
		/// </summary>
		private Vector2 _screenTouchPos;

		/// <summary>
		/// Position where the object lands after being released.
		/// </summary>
		private Vector3 _landingPos;

		/// <summary>
		/// By default system uses FixUpdate, so no way to figure out 
		/// if object was dropped by OnPointerDown or OnPointerUp method.
		/// </summary>
		private bool _isCheckDropTypeWorked;

		private bool _ignoreDeselect;

		public bool WasDroppedToPanel = false;
		/// <summary>
		/// Offset that is used for drag an object, helpful when actual drag by some parts of the item.
		/// </summary>
		[SerializeField]
		private Transform _notifyDragOffset;

		/// <summary>
		/// Is Movable item that inherit this class float in water
		/// Coordinate by Y axis doesn`t need to be correct?
		/// </summary>
		[SerializeField]
		private bool _inWater = false;

		public bool InWater{
			get{
				return _inWater;
			}
			set{
				_inWater = value;
			}
		}

		[SerializeField]
		private Transform _waterFloationPos;

		public Vector3 WaterFloatationPos { get; set; }
		/// <summary>
		/// Touch on screen position.
		/// </summary>
		private Vector2 _screenPos;

		/// <summary>
		/// In the event mode user can select this object, but next touch may be to other object.
		/// New selected object will be changed to _isSelected = true, other will be deselected.
		/// </summary>
		private bool _isSelecteble;

		/// <summary>
		/// Drag mode allow user to drag item over top of screen.
		/// Only one object can be dragable.
		/// </summary>
		private bool _isDragable;

		/// <summary>
		/// Flag to disable (in corner panel or in some machine) and enable again.
		/// </summary>
		private bool _isAttached;
		#endregion

		#region Movable object properties

		/// <summary>
		/// Scale when item is picked up.
		/// </summary>
		[SerializeField]
		private float _dragScale = 1f;
		public Vector3 WorldDrageScale
		{
			get
			{
				return _dragScale * CameraUtils.getWorldScaleFactor(Camera.main);
			}
		}

		/// <summary>
		/// Untouched z position of object in real world.
		/// </summary>
		private float DragPosZ
		{
			get { return _dragScale * CameraUtils.getWorldZOffset(Camera.main); }
		}

		public bool IsDragable { get { return _isDragable; } }

		public bool IsAttached
		{
			get
			{
				return _isAttached;
			}
			set
			{
				_isAttached = value;
				// inform MOCollision
				Collision.IsAttached = value;
				// Detaching always un-parents the item to the scene root.
				if (!_isAttached)
				{
					transform.SetParent(null);
				}
			}
		}

		public BaseScrollController ScrollController
		{
			get
			{
				if (!_scrollController)
				{
					_scrollController = FindObjectOfType<BaseScrollController>();
				}
				return _scrollController;
			}
		}
		private BaseScrollController _scrollController;

		public FloatMethod FloatMethod
		{
			get
			{
				return _itemInfo.FloatMethod;
			}
		}

		/// <summary>
		/// Return state type in hand (Walk/Jump/Swim/Ogr).
		/// </summary>
		public HandState HandState
		{
			get
			{
				return _itemInfo.HandState;
			}
		}

		public ItemType ItemCurrentFlags { get; set;}

		public bool CanBePlacedAt(string surfaceName, int layer)
		{
			// An empty surface name allows placement.
			if (string.IsNullOrEmpty(surfaceName) == true)
			{
				return true;
			}

			if (surfaceName == "CantBePlaced")
			{
				return false;
			}

			// Для предметов, которые не плавают в воде, будет попытка их выбросить в воду, например трассер
			if (layer == QuabeVia.Layers.Water.LayerIndex && !_itemInfo.FloatMethod.IsFloatInWater())
			{
				return false;
			}
			return !this._itemInfo.CantBePlacedAt.Contains(surfaceName);
		}

		#endregion

		#region Unity message functions

		public override void Awake()
		{
			// GameObject returned my Instantiate() method has suffix "(Clone)" after names, need remove that
			name = name.Replace("(Clone)", string.Empty);

			base.Awake();
			_deltaX = Screen.width * 0.05f;
			_deltaY = Screen.height * 0.05f;
			if (_waterFloationPos != null)
			{
				WaterFloatationPos = _waterFloationPos.gameObject.transform.position;
			}

			_rigidbody = GetComponent<Rigidbody>();
			HandleProvider = GetComponent<HandleProvider>();

			// Every dependency used here must already be injected, because Awake reads ItemsConfig
			// and Spawner directly.
			_itemInfo = ItemsConfig.GetItemInfo(name);
			ItemCurrentFlags = _itemInfo.Type;

			Collision = new MOCollision(
				gameObject.FindChild("Collision"),
				gameObject.FindChild("Stand"));

			Graphics = new MOGraphics(
				this,
				gameObject.FindChild("Graphics"),
				_itemInfo.RotateState,
				Spawner.BlobShadowPrefab);
		}

		/// <summary>
		/// Start that is always called on scene load, compare to MonoBehavior or OnEnabled methods.
		/// </summary>
		protected override void Start()
		{
			base.Start();
			if (!gameObject.HasComponent<Floatation>())
			{
				gameObject.AddComponent<Floatation>();
			}

			// Characters get no drop detector. For them InteractionDrop stays null, which
			// SetInteractionDrop tolerates.
			if (!(this is CharacterMovableObject))
			{
				Transform dropDetector = transform.FindChildByName("DropDetector");
				GameObject dropDetectorObj = dropDetector
					? dropDetector.gameObject
					: Collision.CopyCollision(Layers.Drop.LayerIndex, "DropDetector");

				InteractionDrop = dropDetectorObj.GetComponent<InteractionDropDetector>();
				if (!InteractionDrop)
				{
					InteractionDrop = dropDetectorObj.AddComponent<InteractionDropDetector>();
				}

				// isTrigger to simulate drop like in collider for interaction detector

				// Если ни один из скриптов не является подтиком IDropDetector, то ItemDropDetector подставляет StateDropDetector
				if (dropDetectorObj.GetComponent<IDropDetector>() == null)
				{
					dropDetectorObj.AddComponent<StateDropDetector>();
				}
				// All colliders in the detector are forced on as triggers, so they report overlaps
				// without physically blocking items.
				dropDetectorObj.GetComponentsInChildren<Collider>().ForEach(c =>
				{
					c.isTrigger = true;
					c.enabled = true;
				});
			}

			Graphics.Start();
		}

		[SerializeField]
		private bool _useHandAngle = true;

		/// <summary>
		/// Позиция в статике, относительно позиции в руках
		/// </summary>
		private readonly Vector3 _staticDragOffset = new Vector3(0, 0.1f, 0);

		protected virtual Vector3 StaticDragOffset { get { return _staticDragOffset; } }

		public void Update()
		{
			if (_isSelecteble && _isDragable)
			{
				SetDragObject(true);
				// Scroll camera in corners
				ScrollCamera();

				// Zeroing the scale before positioning and then restoring the camera world scale
				// keeps the drag pose independent of any scale left over from the previous frame.
				transform.localScale = Vector3.zero;
				// Runs every frame while selected and dragged, so the item follows the last
				// clamped touch position even on frames without an OnDrag.
				transform.position = GetDragPosition(_screenPos);
				transform.localScale = CameraUtils.getWorldScaleFactor(Camera.main);
				// Lifts the item 0.1 units above the finger point; subclasses can change this
				// through StaticDragOffset.
				transform.position += StaticDragOffset;
				transform.rotation = CameraUtils.GetLookRotation(Camera.main, transform);
			}

			if (!_isAttached)
			{
				return;
			}

			if (!_useHandAngle && !_isDragable)
			{
				transform.rotation = Quaternion.identity;
			}
		}

		public void EmulateDragStart(PointerEventData eventData = null)
		{
			OnBeginDrag(eventData);
			OnDrag(eventData);
		}
		#endregion

		private void ScrollCamera()
		{
			// screen pos have not filled yet
			if (_screenPos == Vector2.zero)
			{
				return;
			}
			Vector2 delta = Vector2.zero;
			// The edge zones are 5% of the screen size, measured in Awake. Example: on a
			// 1920-pixel-wide screen _deltaX is 96, so x < 96 scrolls by 96 × KoefScrollWithObject.
			if (_screenPos.x < _deltaX)
			{
				delta.x = _deltaX * ScrollController.KoefScrollWithObject;
			}
			else if (_screenPos.x > Screen.width - _deltaX)
			{
				delta.x = -_deltaX * ScrollController.KoefScrollWithObject;
			}

			if (_screenPos.y < _deltaY)
			{
				delta.y = _deltaY * ScrollController.KoefScrollWithObject;
			}
			else if (_screenPos.y > Screen.height - _deltaY)
			{
				delta.y = -_deltaY * ScrollController.KoefScrollWithObject;
			}

			if (delta != Vector2.zero)
			{
				ScrollController.Scroll(delta, Vector2.zero);
			}
		}

		public virtual void OnPointerDownStart(PointerEventData eventData)
		{
			if (eventData == null)
			{
				return;
			}

			// emulate click on main object
			eventData.pointerPress = gameObject;
			// emulate 'enter' to make object selectable
			eventData.pointerEnter = Collision.GameObject;
			// emulate fake drop detector because each Drag class must contains IDragHandler 
			eventData.pointerDrag = gameObject;
			// emulate 'hover' because we move collision collider to new parent
			eventData.hovered = new List<GameObject>() { gameObject, Collision.GameObject };

			// make item selectable
			_isSelecteble = true;
			SetSelectObject(true);
			OnPointerDown(eventData);
		}

		public override void OnPointerDown(PointerEventData eventData)
		{
			base.OnPointerDown(eventData);
			PointerEventData = eventData;
			_screenPos = eventData.position;
			// Clamping keeps the edge-scroll checks and the raycasts inside the screen when the
			// finger slides off it.
			_screenPos.x = Mathf.Clamp(_screenPos.x, 0, Screen.width);
			_screenPos.y = Mathf.Clamp(_screenPos.y, 0, Screen.height);
			LastStablePos = _landingPos = transform.position;

			// Fixed grab offset for a normal press. OnDragStarted replaces it with the measured
			// offset between the hit point and the item.
			_dragOffset = new Vector3(
				0,
				.5f,
				.3f);

			if (OnMoStartDrag != null) OnMoStartDrag(this);

		}

		public override void OnBeginDrag(PointerEventData eventData)
		{
			WasDroppedToPanel = false;
			base.OnBeginDrag(eventData);

			// set other flags to make sure that object will be dragable
			_isSelecteble = true;
			_isDragable = true;
			SetDragObject(true);

			// set standard world scale factor
			transform.localScale = WorldDrageScale;

			ChangeIconClothpanel(true);

			// disable all interactive objects
			var interactiveObjects = GetComponentsInChildren<InteractiveObjectController>();
			foreach (var obj in interactiveObjects)
			{
				obj.DisableInteractiveObjects();
			}

			// if object was placed on preview panel of some crafting machine, we need to reject it by there
			_rejectedFromDropDetector = GetComponentInParent<IDropDetector>();
			if (_rejectedFromDropDetector != null)
			{
				_rejectedFromDropDetector.Reject();
			}

			StaticObjectReference.EnableCollider(this);

			// call callback with information that dragging was started
			if (OnDragStartedCallback != null)
			{
				OnDragStartedCallback(this);
			}
		}

		/// <summary>
		/// Если объект был в слоте, то получим детектор из него
		/// </summary>
		/// <returns>The parent drop detector.</returns>
		public IDropDetector GetParentDropDetector() {
			if (transform.parent != null) {
				IDropDetector detector;
				if ((detector = transform.parent.GetComponent<IDropDetector>()) != null) {
					return detector;
				}
			}
			return null;
		}

		/// <summary>
		/// Allow drop to fill gap in panel where topmost item was taken away
		/// </summary>
		public void Release() {
			IDropDetector detector = GetParentDropDetector();
			if (detector != null) {
				detector.Reject();
			}
		}
		
		public Vector3 GetDragPosition(Vector3 cpos)
		{
			return CameraUtils.GetWorldDragPosition(Camera.main, cpos, _dragOffset, DragPosZ);
		}

		/// <summary>
		/// Offset between touch and item position.
		/// For example :
		/// If we touch meat near top edge, we see jump in item view, that caused by offset x = 0, y = 0. 
		/// When we move this item, we align meat to touch.
		/// But we can touch item near bottom edge, we see that there is no jump, because we don`t touch it, but scene. 
		/// </summary>
		/// <param name="layers">same <c>layers</c> as for find our touch in scene and it`s item.</param>
		private Vector3 GetDragOffset(int layers)
		{
			CameraUtils.FindGameObjectUnder(Camera.main, _screenPos, layers, out var hitPoint);
			return hitPoint - transform.position;
		}

		public override void OnDrag(PointerEventData eventData)
		{
			base.OnDrag(eventData);

			// switch _isDrag to other camera after first drag execution.
			SwitchToDragCamera();

			_screenPos = eventData.position;
			_screenPos.x = Mathf.Clamp(_screenPos.x, 0, Screen.width);
			_screenPos.y = Mathf.Clamp(_screenPos.y, 0, Screen.height);
			
			NotifyDragDetectors(_screenPos);

			MovableDragDetector();
		}

		/// <summary>
		/// As we have no z position for this object,
		/// we need to substract _dragOffset to get right position.
		/// If we want to substract drag offset in all cases false - 
		/// С = P - D, but we substract offset at first time.
		/// (BearCamera.transform.position.z - DragPosZ)
		/// </summary>
		/// <returns>The touch position.</returns>
		/// <param name="screenPos">Screen position.</param>
		private Vector3 ScreenToWorld(Vector2 screenPos)
		{
			return -_dragOffset + Camera.main.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, DragPosZ));
		}

		public override void OnPointerUp(PointerEventData eventData)
		{
			base.OnPointerUp(eventData);
			if (_isDragable)
			{
				StopDrag(eventData.position);
				Deselect(false);
				StartCoroutine(StartDeselectObject());
			}

			
			// Restores the collision layer even when no drag happened, for example after a tap.
			Collision.GameObject.layer = Collision.CollisionLayer;

			StaticObjectReference.DisableCollider();
			ChangeIconClothpanel(false);

		}
		private void ChangeIconClothpanel(bool isDrag) {
			if (ItemTypeHelper.HasFlag(ItemCurrentFlags, ItemType.Craft)) {
				CraftDropDetector.ChangeIconClothPanel (name, isDrag);
			}
		}
		public void SetSelectObject(bool isSelect){
			TouchController.IsSelectObject = isSelect;
		}
		public void SetDragObject(bool isDrag){
			TouchController.IsDragObject = isDrag;
            if (isDrag) SetSelectObject(isDrag);
		}
		private IEnumerator StartDeselectObject(){
			// A two-frame delay keeps TouchController reporting a drag while the same pointer-up
			// is still being handled elsewhere.
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			SetDragObject (false);
			SetSelectObject (false);
		}
		/// <summary>
		/// When we use Drag() method manually we use it on this object,
		/// because in fact touched object differ from object that follows touch.
		/// </summary>
		/// <param name="eventData">Event data.</param>
		public void OnDragStarted(PointerEventData eventData)
		{
			// Runs first, so that it records LastStablePos where the item was and the start event
			// fires once; the measured grab offset below then replaces its fixed one.
			OnPointerDown(eventData);

			// show object
			SetVisible(true);
			WasDroppedToPanel = false;
			_isSelecteble = _isDragable = true;
			SetDragObject(true);
			// emulate click on main object
			eventData.pointerPress = gameObject;
			// emulate 'enter' to make object selectable
			eventData.pointerEnter = Collision.GameObject;
			// emulate fake drop detector because each Drag class must contains IDragHandler 
			eventData.pointerDrag = gameObject;
			// emulate 'hover' because we move collision collider to new parent
			eventData.hovered = new List<GameObject>() { gameObject, Collision.GameObject };

			// switch from default camera to drag camera
			transform.position = Camera.main.ScreenToWorldPoint(new Vector3(eventData.position.x, eventData.position.y, DragPosZ));

			_dragOffset = GetDragOffset(Layers.ClickMask());

			// disable all interactive objects
			var interactiveObjects = GetComponentsInChildren<InteractiveObjectController>();
			foreach (var obj in interactiveObjects)
			{
				obj.DisableInteractiveObjects();
			}

			StaticObjectReference.EnableCollider(this);

			if (OnDragStartedCallback != null)
			{
				OnDragStartedCallback(this);
			}
		}

		public void OnDragFinished(DropInfo dropInfo)
		{
			if (OnDragFinishedCallback != null)
			{
				OnDragFinishedCallback(this, dropInfo);
			}

			PlayPlacedSound(dropInfo);
		}

		protected virtual void PlayPlacedSound(DropInfo dropInfo)
		{
			if (dropInfo.Type == DropType.Surface || dropInfo.Type == DropType.Drop)
			{
				Sound.ItemDrop.Play();
			}
		}

		public void OnDragFinish()
		{
			// enable all interactive objects
			var interactiveObjects = GetComponentsInChildren<InteractiveObjectController>();
			foreach (var obj in interactiveObjects)
			{
				obj.EnableInteractiveObjects();
			}

			if (_lastDragDetector != null)
			{
				_lastDragDetector.OnEndDragAway();
			}
		}

		#region Camera stuff

		public void SwitchToDragCamera()
		{
			EnablePhysics(false);
			Graphics.IsDrag = MODragState.DragCamera;
			Collision.IsDrag = MODragState.DragCamera;
		}

		public void StartSwitchingToMainCamera()
		{
			Graphics.IsDrag = MODragState.StartMainCamera;
			Collision.IsDrag = MODragState.StartMainCamera;
		}

		public void StopSwitchingToMainCamera()
		{
			Graphics.IsDrag = MODragState.MainCamera;
			Collision.IsDrag = MODragState.MainCamera;
			EnablePhysics(true);

			if (OnPlacedCallback != null)
			{
				OnPlacedCallback(this);
			}

			_onPlacedActions.Invoke();
		}

		public void EnablePhysics(bool enable)
		{
			// Attached items stay kinematic. Only disabling physics is allowed while attached.
			if (enable && IsAttached)
			{
				return; // can`t use Physics in attached state
			}

			if (_rigidbody == null)
			{
				_rigidbody = GetComponent<Rigidbody>(); // sometimes it is not detected ?
			}
			_rigidbody.isKinematic = !enable;
		}
		#endregion

		#region Interactions
		public string[] GetInteractions()
		{
			return _itemInfo.Interactions.Select(interaction => interaction.Key).ToArray();
		}

		public InteractionResult GetInteractionWith(string other)
		{
			InteractionResult result = null;
			foreach (var with in _itemInfo.Interactions.Keys)
			{
				// This is a substring match on the key, and the first key in dictionary order
				// wins. With keys "Apple" and "PineApple", other = "Apple" may return either one.
				if (with.Contains(other))
				{
					result = _itemInfo.Interactions[with];
					break;
				}
			}

			return result ?? InteractionResult.NoInteraction;
		}

		public List<StateChange> GetStateChangesWith(string other)
		{
			// A missing key yields an empty list, never null.
			_itemInfo.StateChanges.TryGetValue(other, out var result);

			return result ?? new List<StateChange>();
		}
		#endregion

		private void OnDestroy()
		{
			SetDragObject(false);
			OnDragFinishedCallback = null;
			OnDragStartedCallback = null;
			OnPlacedCallback = null;
		}
		public void SetInteractionDrop(bool enabling)
		{
			if (InteractionDrop!= null)
			{
				InteractionDrop.SetEnabled(enabling);
			}
		}
		private void StopDrag(Vector2 screenTouchPos)
		{
			if (!_isDragable)
			{
				return;
			}
			_screenTouchPos = screenTouchPos;
			SetInteractionDrop(false);
			// The drop layer detector is switched off around both raycasts so the item's own
			// InteractionDropDetector trigger does not catch the hit, then switched back on.
			var gameObjectsUnderPoint = CameraUtils.FindGameObjectsUnder(Camera.main, _screenTouchPos, Layers.Drop.Mask, this);
			var gameObjectsUnderSweep = CameraUtils.FindGameObjectUnderSweep(Camera.main, _screenTouchPos, this);
			SetInteractionDrop(true);
			OnDragFinish();
            if (TryToDrop(gameObjectsUnderPoint, gameObjectsUnderSweep, out var result))
            {
	            OnDragFinished(new DropInfo { Type = DropType.Drop});
	            // FakeAccept and InteractionAccept keep the item loose, so it still needs a
	            // surface or its original slot to land on.
	            if (result == SlotAcceptResult.FakeAccept || result == SlotAcceptResult.InteractionAccept)
	            {
		            SurfaceDrop(this, _screenTouchPos, _rejectedFromDropDetector, LastStablePos);
	            }
	            var effect = GetComponent<IEffect>();
	            // Only an InteractionAccept with an IEffect present defers deselection. Every
	            // other accepted result returns here and lets OnPointerUp deselect at once.
	            if (effect == null || result != SlotAcceptResult.InteractionAccept) return;
				effect.Play(AsyncDeselect);
				_ignoreDeselect = true;
            }
			else
			{
				LasSlot = null;
				SurfaceDrop(this, _screenTouchPos, _rejectedFromDropDetector, LastStablePos);
			}
		}

		private bool TryToDrop(
			IEnumerable<SceneObject> gameObjectsUnderPoint,
			IEnumerable<SceneObject> gameObjectsUnderSweep, 
			out SlotAcceptResult result)
		{
			var acceptInfo = new AcceptInfo {AcceptType = AcceptType.AcceptByPoint };

			// Сначала найдем дроп-слот в той точке, где был бросок.

			if (CheckObjectDrop(gameObjectsUnderPoint, acceptInfo, out result))
			{
				return true;
			}
			
			// Если не найден, то используем коллайдер предмета и смотрим что еще он задел.

			var acceptInfoCollider = new AcceptInfo {AcceptType = AcceptType.AcceptByCollider};

			return CheckObjectDrop(gameObjectsUnderSweep, acceptInfoCollider, out result);
		}

		private bool CheckObjectDrop(IEnumerable<SceneObject> objects, AcceptInfo info, out SlotAcceptResult result)
		{
			result = SlotAcceptResult.None;
			_landingPos = Vector3.zero;

			// when item was placed on top of crafting preview we don`t need find detectors under item, 
			// but we need to find a panel and place it.
			if (WasDroppedToPanel)
			{
				return false;
			}

			foreach (var obj in objects)
			{
				var detectors = obj.GetComponentsInParent<IDropDetector>();

				// GetComponentsInParent returns an empty array rather than null, so in practice
				// the loop simply continues with the next object.
				if (detectors == null)
				{
					return false; // no drop detectors
				}

				foreach (var detector in detectors)
				{
					// The first detector to answer Accept, FakeAccept or InteractionAccept wins.
					// Order follows the raycast results, then the hierarchy from child to parent.
					var testResult = detector.Accept(this, out var landingPos, info);
					switch (testResult)
					{
						case SlotAcceptResult.Accept:
						case SlotAcceptResult.FakeAccept:
						case SlotAcceptResult.InteractionAccept:
							result = testResult;
							_landingPos = landingPos;
							return true;
					}
				}
			}

			return false;
		}

		private bool CheckDropType()
		{
			switch (MovableObjectsDropEnum)
			{
				case MovableObjectsDropEnum.DontDrop:
					OnDragFinished(new DropInfo { Type = DropType.DontDrop });
					_isCheckDropTypeWorked = true;
					return true;
				case MovableObjectsDropEnum.DestroyAfterTouchFinished:
					OnDragFinished(new DropInfo { Type = DropType.DestroyAfterTouchFinished });
					_isCheckDropTypeWorked = true;
					return true;
				default:
					return false;
			}
		}

		private IDropDetector _rejectedFromDropDetector;

		private void SurfaceDrop(MovableObject movableObject, Vector2 screenPos, IDropDetector rejectFromDropDetector, Vector3 startPosition)
		{
			switch (movableObject.MovableObjectsDropEnum)
			{
				case MovableObjectsDropEnum.DontDrop:
					_landingPos = startPosition;
					break;
				// The item is despawned here, yet CheckDropType still runs on the next line and
				// reports DestroyAfterTouchFinished.
				case MovableObjectsDropEnum.DestroyAfterTouchFinished:
					movableObject.IsAttached = false;
					Container.Resolve<MovableObjectSpawner>().Despawn(movableObject);
					break;
			}
			// We need to force calling Deselect (from EventPointerDrag) method to return to it`s original position
			if (CheckDropType()) return;


			// Try to drop on a surface (can be deleted, depends on item type and level config)
			var surface = SurfaceFinder.FindSurfaceToDrop(movableObject, screenPos, out var surfaceInfo);
			if (surface)
			{
				// Floating items dropped on water land on the water hit point rather than on the
				// surface landing point.
				_landingPos = movableObject.FloatMethod.IsFloatInWater() && surfaceInfo.InWater
					? surfaceInfo.WaterHitPoint
					: surfaceInfo.LandingPos;
				movableObject.OnDragFinished(new DropInfo { Type = DropType.Surface, SurfaceInfo = surfaceInfo });
				movableObject.IsAttached = false;

				// Cloth items are destroyed after landing whether or not a surface is found.
				// PlaceEvent still receives the object in the same frame, because Destroy is
				// deferred to the end of the frame.
				if (movableObject.ItemCurrentFlags == ItemType.Cloth) {
					Destroy(movableObject.gameObject);
				}
				surface.PlaceEvent.Invoke(movableObject);
				return;
			}

			// didn`t find surface to drop, so find drop detectors
			if (!movableObject.WasDroppedToPanel && rejectFromDropDetector != null)
			{
				Vector3 position;
				if (rejectFromDropDetector.Accept(movableObject,
						out position,
						new AcceptInfo {AcceptType = AcceptType.ReturnToSlot}) ==
					SlotAcceptResult.Accept)
				{
					_landingPos = position;
					movableObject.OnDragFinished(new DropInfo { Type = DropType.Drop });
					return;
				}
			}

			// can`t return back to panel - deselect

			_landingPos = startPosition;
			movableObject.OnDragFinished(new DropInfo { Type = DropType.NotFound });

			if (movableObject.ItemCurrentFlags == ItemType.Cloth) {
				Destroy(movableObject.gameObject);
			}
		}

		/// <summary>
		/// Deselect.
		/// </summary>
		private void AsyncDeselect()
		{
			_ignoreDeselect = false;
			Deselect(false);
		}

		public void Deselect(bool immediately)
		{
			// Set while an IEffect plays after an interaction accept. The effect's callback,
			// AsyncDeselect, clears the flag and performs the deferred deselect.
			if (_ignoreDeselect)
			{
				return;
			}
			// If StopDrag already ran CheckDropType through SurfaceDrop, the flag stops
			// OnDragFinished from being raised a second time for DontDrop or
			// DestroyAfterTouchFinished items.
			if (!_isCheckDropTypeWorked)
			{
				CheckDropType();
			}

			_isSelecteble = _isDragable = false;
			_isCheckDropTypeWorked = false;
			// _landingPos must already be set by StopDrag, SurfaceDrop or CheckObjectDrop before
			// this runs. CheckObjectDrop resets it to Vector3.zero, so a path that skips the later
			// assignments would zoom out to the origin.
			ZoomHelper.ZoomOut(this, _landingPos, immediately);
		}
		#region Drag detector implementation

		/// <summary>
		/// Notifies drag detectors below about finging and losing of movable object.
		/// </summary>
		/// <param name="screenPos"> touch screen position</param>
		private void NotifyDragDetectors(Vector2 screenPos)
		{
			IDragDetector newDragDetector = null;
			// With _notifyDragOffset set, detectors are probed under that transform's screen
			// position instead of under the finger.
			Vector3 notifyDragOffsetScreenPos = _notifyDragOffset ? Camera.main.WorldToScreenPoint(_notifyDragOffset.position) : new Vector3(screenPos.x, screenPos.y);

			_sceneObjectUnder = CameraUtils.FindGameObjectUnder(Camera.main, notifyDragOffsetScreenPos, Layers.Drag.Mask);
			if (_sceneObjectUnder != null)
			{
				newDragDetector = _sceneObjectUnder.GetComponentInParent<IDragDetector>();
			}

			// While the drag stays over any detector, the previous one receives OnDragAway each
			// frame, even when it is the same detector.
			if (_lastDragDetector != null && newDragDetector != null)
			{
				_lastDragDetector.OnDragAway(this, OnInteractionCompleteDestroy);
			}

			// Same detector as last frame: OnDragOver fires only on the first frame a detector is
			// entered.
			if (_lastDragDetector == newDragDetector)
			{
				return;
			}

			// Object has lost previous drag detector - notify it
			if (newDragDetector == null && _lastDragDetector != null)
			{
				_lastDragDetector.OnEndDragAway();
			}

			_lastDragDetector = newDragDetector;

			// We have found new drag detector - notify it
			if (newDragDetector != null)
			{
				newDragDetector.OnDragOver(this);
			}
		}

		// Check any movable onject that lies on top of this one
		private void MovableDragDetector()
		{
			var dragAboveHandler = GetComponent<IDragAboveMovableObject>();

			if (dragAboveHandler == null)
			{
				return;
			}

			MovableObject foundDragAboveObject = null;

			if (_sceneObjectUnder != null)
			{
				foundDragAboveObject = _sceneObjectUnder.GetComponentInParent<MovableObject>();
				if (foundDragAboveObject != null)
				{
					_lastMovableObject = foundDragAboveObject;
					dragAboveHandler.DragAboveMovableObjectStarted(foundDragAboveObject);
				}
			}

			// Finished is sent whenever the object under the finger differs from the last one
			// found. After the first miss, this repeats each frame until a new object is found.
			if (_lastMovableObject != foundDragAboveObject)
			{
				dragAboveHandler.DragAboveMovableObjectFinished(foundDragAboveObject);
			}
		}
		#endregion

		#region GameObjects panels

		/// <summary>
		/// Panel`s cashed instances.
		/// </summary>
		private static Dictionary<Type, PanelScroll> _panels = new Dictionary<Type, PanelScroll>();

		protected static PanelScroll GetPanel<T>() where T : PanelScroll
		{
			var type = typeof(T);

			if (_panels.ContainsKey(type) && _panels[type] != null)
			{
				return _panels[type];
			}

			// The cache entry is refreshed when the stored panel has been destroyed; Unity's
			// overloaded null check treats destroyed objects as null. If FindObjectOfType finds
			// nothing, null is cached and looked up again next time.
			return _panels[type] = FindObjectOfType<T>();
		}

		public virtual bool ReturnToPanel()
		{
			var info = new DropInfo();
			info.Type = DropType.Panel;

			if (OnDragStartedCallback != null) OnDragStartedCallback(this);
			if (OnDragFinishedCallback != null) OnDragFinishedCallback(this, info);

			return true;
		}
		#endregion

		#region IStateSerializable implementation

		[SerializeField]
		private UniqueId _uniqueId;

		private Vector3 PositionForSaving
		{
			get
			{
				return transform.position;
			}
		}

		/// <summary>
		/// Заплатка на кранчам, которые будут восстановлены генератором после загрузки
		/// </summary>
		private bool IsNeedToSave
		{
			get
			{
				// Items inside a generator are rebuilt by that generator after loading, so no
				// state is saved for them; State then returns null.
				if (transform.parent != null &&
					(transform.GetComponentInParent<GeneratorBase>() != null ||
					transform.GetComponentInParent<IItemGenerator>() != null)
				) {
					// родительский объект - генератор, ничего не сохраняем
					return false;
				}
				return true;
			}
		}

		public UniqueId UniqueId
		{
			get { return _uniqueId; }
			set { _uniqueId = value; }
		}

      
		public virtual ObjectState State
		{
			get
			{
				if (!IsNeedToSave) return null;
				var guidParent = string.Empty;

				// The parent id is saved only for children of a static object that are not in a
				// slot. Slot contents are restored by their slot.
				if (GetComponentInParent<StaticObjectReference>() != null &&
					GetComponentInParent<SlotDropDetector>() == null)
				{
					var parent = transform.parent.GetComponentInParent<IStateSerializable>();
					if (parent != null)
					{
						guidParent = parent.UniqueId.Guid;
					}
				}

				var state = new ObjectState();
				state.Add("Position", new SerializedVector3(PositionForSaving));
				state.Add("GuidParent", guidParent); // если объект является дочерним для статичного, то необходимо его восстановить
				state.Add("InWater", InWater);
				state.Add("WaterFloatationPos", new SerializedVector3(WaterFloatationPos));
				state.Add("IsPacked", IsPacked);
				state.Add("IsDisable", IsDisable);
				return state;
			}
			set
			{
				// The item is taken out of any slot before the saved position is applied;
				// re-parenting happens only through GuidParent.
				if (transform.parent != null && transform.parent.GetComponent<IDropDetector>() != null)
				{
					transform.parent = null;
				}

                // своё решение для десериализации Vector3
                Debug.Log(string.Format("#@_movableobject value: {0}", value));
                SerializedVector3 serVectorPos = value["Position"].ToString().GetObjectFromJson<SerializedVector3>(TypeNameHandling.None, new DictionaryFriendlyContractResolver());
                transform.position = serVectorPos.ToVector3();
       
				// An empty id or a static object that no longer exists leaves the item at the
				// scene root.
				var parentGuid = value["GuidParent"].ToString();
				if (!string.IsNullOrEmpty(parentGuid))
				{
					var parent = ObjectIndexer.GetStaticObjectById(parentGuid);
					if (parent)
					{
						transform.SetParent(parent.transform);
					}
				}

				InWater = (bool) value["InWater"];
                
                SerializedVector3 serVectorPosFloat = value["WaterFloatationPos"].ToString().GetObjectFromJson<SerializedVector3>(TypeNameHandling.None, new DictionaryFriendlyContractResolver());
                WaterFloatationPos = serVectorPosFloat.ToVector3();

				IsPacked = (bool) value["IsPacked"];
				// Rotation is not saved, so restored items always come back upright.
				transform.eulerAngles = Vector3.zero;
				IsDisable = (bool)value["IsDisable"]; 
			}
		}
		#endregion
	}
}
