/*
 * Manages an openable object's open or closed state and the drop slots inside it: opening enables
 * those slots and whatever rests in them, closing disables them, and OnOpen or OnClose fires after
 * each change. Opening first requires every listed purchasable object to be available; otherwise a
 * purchase window or, when offline, a no-internet dialog is shown and the object stays closed.
 * Restoring saved state uses the same inner steps with instant animation. While deactivated,
 * clicks are ignored and null is saved as state.
 */
using System.Collections.Generic;
using System.Linq;
using DRARITEC.Audio;
using DRARITEC.InApp;
using DRARITEC.Manipulation.Drop;
using DRARITEC.Manipulation.Switch;
using DRARITEC.State;
using DRARITEC.UI;
using UnityDI;
using UnityEngine.EventSystems;
using UnityUi.Localization;
using Application = UnityEngine.Application;
using NetworkReachability = UnityEngine.NetworkReachability;

namespace DRARITEC.Manipulation.Controllers
{
	public class OpenCloseController : StaticObject, IStateSerializable
	{
		public delegate void OpenCloseControllerDelegate(OpenCloseController controller);

		[UnityDI.Dependency]
		public InAppPurchaseManager InAppManager { get; set; }
		[UnityDI.Dependency]
		public UIController UIController { get; set; }

		[UnityEngine.SerializeField]
		private bool _isOpened;
		[UnityEngine.SerializeField]
		private List<string> _objectsBuy;
		[UnityEngine.SerializeField]
		private bool _isActivated = true;

		private AnimationOpenCloseSwitch _animation;
		private SlotDropDetector[] _slots = new SlotDropDetector[0];
		[UnityEngine.SerializeField]
		private UniqueId _uniqueId;
		public UniqueId UniqueId
		{
			get { return _uniqueId; }
			set { _uniqueId = value; }
		}

		public bool IsOpened
		{
			get { return _isOpened; }
			private set { _isOpened = value; }
		}

		public bool IsActivated
		{
			get { return _isActivated; }
			set { _isActivated = value; }
		}

		public event OpenCloseControllerDelegate OnOpen;
		public event OpenCloseControllerDelegate OnClose;

		public override void Awake()
		{
			base.Awake();

			_animation = GetComponent<AnimationOpenCloseSwitch>();
			// Only slots not inside a movable object are managed here, so slots on carried items
			// aren't toggled; concatenating keeps any slots added earlier through AddSlots.
			_slots = _slots.Concat(GetComponentsInChildren<SlotDropDetector>()
										.Where(slot => slot.GetComponentInParent<MovableObject>() == null)).ToArray();
		}

		protected override void Start()
		{
			base.Start();

			// Only the closed case is handled, so an open object leaves its slots' AcceptEnabled
			// as it already is.
			if(!IsOpened)
				DisableSlots();
		}

		public void AddSlots(SlotDropDetector[] newSlots)
		{
			_slots = _slots.Concat(newSlots).ToArray();
		}

		public void Close()
		{
			if(!IsOpened)
				return;

			if(_animation != null)
				_animation.Close();

			InnerClose();
		}

		public void Open()
		{
			if(IsOpened)
				return;

			// All stops at the first unavailable object, so only that object's window or dialog
			// appears; an empty list lets the object open.
			if(_objectsBuy.All(o => IsBuyObject(o)))
			{
				if(_animation != null)
					_animation.Open();

				InnerOpen();
			}
		}

		public override void OnPointerClick(PointerEventData eventData)
		{
			if(!IsActivated)
				return;

			base.OnPointerClick(eventData);

			Opened();
		}

		public void Opened()
		{
			if(IsOpened)
				Close();
			else
				Open();
		}

		private bool IsBuyObject(string obj)
		{
			if(!InAppManager.IsPurchasableObjectAvailable(obj))
			{
				if(HasInternetConnection())
				{
					var window = UIController.OpenWindow("BuyFullWindow") as BuyFullVersionWindow;
					window.SetBuyObject(InAppManager.GetPurchaseIdendificator(obj), "Crio_tapped");
				}
				else
					UIController.OpenDialog(Localization.Get("MESSAGE_TITLE_NO_INTERNET"),
											Localization.Get("MESSAGE_NO_INTERNET"));

				return false;
			}
			return true;
		}

		protected bool HasInternetConnection()
		{
			// Either local-area or carrier data reachability counts as connected.
			return Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork
				|| Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork;
		}

		private void DisableSlots()
		{
			foreach(var slot in _slots)
			{
				slot.AcceptEnabled = false;
				// Objects resting in a slot also lose interaction and every collider beneath them
				// while the object is closed.
				if(slot.AttachedMovableObject != null)
				{
					slot.AttachedMovableObject.DisableInteractiveObjects();
					ChangeEnableColliders(slot, false);
				}
			}
		}

		private void EnableSlots()
		{
			foreach(var slot in _slots)
			{
				slot.AcceptEnabled = true;
				if(slot.AttachedMovableObject != null)
				{
					slot.AttachedMovableObject.EnableInteractiveObjects();
					ChangeEnableColliders(slot, true);
				}
			}
		}

		private void ChangeEnableColliders(SlotDropDetector slot, bool isEnable)
		{
			var colliders = slot.AttachedMovableObject.GetComponentsInChildren<UnityEngine.Collider>();
			foreach(var collider in colliders)
				collider.enabled = isEnable;
		}

		private void InnerOpen()
		{
			IsOpened = true;
			EnableSlots();

			if(OnOpen != null)
				OnOpen(this);
		}

		private void InnerClose()
		{
			IsOpened = false;
			DisableSlots();

			if(OnClose != null)
				OnClose(this);
		}

		#region IStateSerializable implementation

		public ObjectState State
		{
			get
			{
				if(!IsActivated)
					return null;

				var ret = new ObjectState();
				ret.Add("IsOpened", IsOpened);
				return ret;
			}
			set
			{
				// Restoring reactivates the controller and calls the inner open or close directly,
				// so events and slot updates run even if the saved state matches the current one,
				// and no purchase check applies.
				IsActivated = true;
				var opened = (bool)value["IsOpened"];

				if(opened)
				{
					InnerOpen();
					if(_animation != null)
						_animation.FastOpen();
				}
				else
				{
					InnerClose();
					if(_animation != null)
						_animation.FastClose();
				}
			}
		}
		#endregion
	}
}
