/*
 * Main drop slot: it holds at most one MovableObject, parented under the slot, and saves that
 * object's id with the slot's state. Accept runs the base checks and the item rules in CanAccept,
 * replaces a cloth occupant, and then gives the parent ISlotAcceptor a veto before attaching.
 * Reload goes through State's setter, which stores the saved id, then ManualStart, which finds
 * that object and force-attaches it without checks, starting nested slots first. Reject detaches
 * the occupant and raises callbacks while the reference is still set, clearing it last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRARITEC.Audio;
using DRARITEC.Config;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Spawn;
using DRARITEC.State;
using DRARITEC.Unity;
using DRARITEC.UI;
using UnityDI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace DRARITEC.Manipulation.Drop
{
    public class SlotDropDetector : InteractiveDropObject, IDropDetector, IStateSerializable
    {
        #region Events

        /// <summary>
        /// Raised from Reject while AttachedMovableObject still refers to the leaving object.
        /// </summary>
        public event Action<SlotDropDetector, MovableObject> OnSlotRejectedCallback;
        /// <summary>
        /// Raised after a real attach, not on FakeAccept or on ManualStart restore.
        /// </summary>
        public event Action<SlotDropDetector, MovableObject> OnSlotAcceptCallback;
        /// <summary>
        /// Raised only when ManualStart restores an object.
        /// </summary>
        public event Action<SlotDropDetector, MovableObject> OnForceAccepted;

        #endregion

        #region Dependencies

        [Dependency]
        public AnimatedZoomHelper ZoomHelper { protected get; set; }

        [Dependency]
        public MovableObjectSpawner MovableObjectSpawner { get; set; }

        [Dependency]
        public ObjectIndexer ObjectIndexer { get; set; }

        [Dependency]
        public SceneController SceneController { get; set; }

        #endregion

        #region Properties

        /// <summary>
        /// Shared by every slot: it caches the "Panels" object looked up by name in
        /// AttachedMOAddToPanel.
        /// </summary>
        protected static GameObject PanelsObject { get; set; }
        public MovableObject LastAttachedMO { get; protected set; }
        public MovableObject AttachedMovableObject { get; protected set; }
        /// <summary>
        /// True only when the occupant is a CharacterMovableObject.
        /// </summary>
        public bool CharacterIn
        {
            get
            {
                if (AttachedMovableObject == null)
                {
                    return false;
                }

                return AttachedMovableObject is CharacterMovableObject;
            }
        }

        public ItemType AcceptedFlags
        {
            get { return _acceptedFlags; }
            set { _acceptedFlags = value; }
        }

        /// <summary>
        /// Write-only switch; when false, CanAccept refuses everything, and MouthSlotDropDetector
        /// stops watching for refusals.
        /// </summary>
        public bool AcceptEnabled
        {
            set { _acceptEnabled = value; }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Nearest ISlotAcceptor found through the parent movable in Awake; may be null, in which
        /// case Accept attaches without a veto.
        /// </summary>
        protected ISlotAcceptor _slotAcceptor;
        [SerializeField]
        protected ItemType _acceptedFlags = ItemType.CanBePlacedToHand;
        [SerializeField]
        protected Sound _soundAccept = Sound.None;
        /// <summary>
        /// Object names matched exactly. When non-empty and the flags also match, only names listed
        /// here are accepted.
        /// </summary>
        [SerializeField]
        protected List<string> _forceAcceptList = new List<string>();
        /// <summary>
        /// Object names that are always refused, checked before the accept list.
        /// </summary>
        [SerializeField]
        protected List<string> _forceRejectList = new List<string>();
        protected bool _acceptEnabled = true;

        private readonly PointerEventData _pointerData = new PointerEventData(EventSystem.current);
        /// <summary>
        /// Makes ManualStart run its restore only once; it is set even when nothing was restored.
        /// </summary>
        private bool _hasStarted;
        [SerializeField]
        private bool _canAcceptedActionsForReload = false;

        #endregion

        #region State

        [SerializeField]
        private UniqueId _uniqueId;

        #endregion

        #region Unity Events

        public override void Awake()
        {
            base.Awake();
            _slotAcceptor = gameObject.FindParentInMovable<ISlotAcceptor>();
        }

        /// <summary>
        /// Must run after State's setter has stored AttachedUniqueId. With a saved id the object is
        /// looked up by id; without one, a MovableObject already placed under the slot in the
        /// hierarchy is used.
        /// </summary>
        public virtual void ManualStart()
        {
            Debug.Log("[DEBUG] Manual Start " + this);
            if (_hasStarted)
            {
                return;
            }

            MovableObject targetObject;
            if (AttachedUniqueId != null)
            {
                targetObject = ObjectIndexer.GetMovableObjectById(AttachedUniqueId);
                if (targetObject is CharacterMovableObject)
                {
                    // A saved character is not restored if the panel state records it in a
                    // different scene; a character missing from the map is restored.
                    string characterScene;
                    if (ObjectIndexer.PanelState != null && ObjectIndexer.PanelState.Characters.TryGetValue(targetObject.name, out characterScene) && characterScene != SceneController.CurrentScene)
                    {
                        targetObject = null;
                    }
                }
            }
            else
            {
                targetObject = GetComponentInChildren<MovableObject>();
            }
            
            if (targetObject != null)
            {
                // Nested slots in the restored object restore first, so its own contents are
                // attached before it is attached here.
                var slots = targetObject.GetComponentsInChildren<SlotDropDetector>();
                foreach (var slot in slots)
                {
                    if (slot != targetObject)
                    {
                        slot.ManualStart();
                    }
                }
                // Force attach: no CanAccept, no acceptor veto and no sound; physics is switched
                // off after parenting.
                ForceAccept(targetObject);
                targetObject.EnablePhysics(false);
                if (_slotAcceptor != null)
                {
                    _slotAcceptor.OnForceAccept(targetObject, this);
                }
                ForceAccepted(this, targetObject);
            }
            _hasStarted = true;
        }

        protected void ForceAccepted(SlotDropDetector slot, MovableObject mo)
        {
            if (OnForceAccepted != null)
            {
                OnForceAccepted.Invoke(slot, mo);
            }
        }

        protected virtual void Start()
        {
            // Only acts if something is attached by the time Start runs.
            if (_canAcceptedActionsForReload && AttachedMovableObject)
                OnAcceptedActions.Invoke();
        }
          
        private void OnDestroy()
        {
            // Stops the accept sound that Accept started on this transform.
            _soundAccept.Stop(transform);
        }

        #endregion

        #region Manipulation

        /// <summary>
        /// Does nothing when the slot is empty. Steps in order: invoke the reject UnityEvents,
        /// unparent with rotation reset, mark the object detached, re-enable the slot, notify the
        /// acceptor, stop the sound, raise OnSlotRejectedCallback, possibly destroy the object, and
        /// clear the reference last so every step above can still read it.
        /// </summary>
        public override void Reject()
        {
            if (AttachedMovableObject == null)
            {
                return;
            }
            base.Reject();

            AttachedMovableObject.transform.SetParent(null);
            AttachedMovableObject.transform.localEulerAngles = Vector3.zero;
            AttachedMovableObject.IsAttached = false;
            SetEnabled(true);

            if (_slotAcceptor != null)
            {
                _slotAcceptor.OnSlotRejected(AttachedMovableObject, this);
            }
            _soundAccept.Stop(transform);
            RejectedCallback();

            // An occupant whose only flag is Cloth is destroyed instead of being left in the
            // scene.
            if (AttachedMovableObject is ClothMovableObject && AttachedMovableObject.ItemCurrentFlags == ItemType.Cloth)
            {
                Destroy(AttachedMovableObject.gameObject);
            }
            AttachedMovableObject = null;
        }

        public void RejectedCallback()
        {
            if (OnSlotRejectedCallback != null)
            {
                OnSlotRejectedCallback.Invoke(this, AttachedMovableObject);
            }
        }

        /// <summary>
        /// Swaps only the reference: no parenting, flags, callbacks or acceptor notice;
        /// SlotDropExtensions does that work itself.
        /// </summary>
        public void ChangeAttachedMO(MovableObject newObject)
        {
            AttachedMovableObject = newObject;
        }

        /// <summary>
        /// Order of rules: an occupant blocks unless its flags are exactly Cloth; a disabled slot
        /// refuses; a name in the reject list refuses. Example: with matching flags and an accept
        /// list of ["Cup"], "Plate" is refused. With non-matching flags and "Cup" in the list, the
        /// last line accepts it by name.
        /// </summary>
        public override bool CanAccept(MovableObject otherObject)
        {
            if (AttachedMovableObject && AttachedMovableObject.ItemCurrentFlags != ItemType.Cloth)
            {
                return false;
            }

            if (_acceptEnabled == false)
                return false;

            if (_forceRejectList.Contains(otherObject.name))
            {
                return false;
            }

            if (ItemTypeHelper.HasAnyFlag(_acceptedFlags, otherObject.ItemCurrentFlags) && _forceAcceptList.Count > 0)
            {
                if (_forceAcceptList.Contains(otherObject.name) &&
                    ItemTypeHelper.HasAnyFlag(_acceptedFlags, otherObject.ItemCurrentFlags))
                {
                    return true;
                }
                return false;
            }
            return ItemTypeHelper.HasAnyFlag(_acceptedFlags, otherObject.ItemCurrentFlags) ||
                _forceAcceptList.Contains(otherObject.name);
        }

        public override SlotAcceptResult Accept(MovableObject otherObject, out Vector3 resultPos, AcceptInfo info)
        {
            // The base call runs CanAccept and also schedules the accepted actions and the release
            // hook, before the same-object and acceptor checks below.
            if (base.Accept(otherObject, out resultPos, info) == SlotAcceptResult.DontAccept)
            {
                return SlotAcceptResult.DontAccept;
            }

            // Dropping the current occupant back into its own slot is refused.
            if (otherObject == AttachedMovableObject)
            {
                return SlotAcceptResult.DontAccept;
            }
            // Given CanAccept, an occupant here has only the Cloth flag; it is rejected, and
            // possibly destroyed, before the new object is attached.
            if (AttachedMovableObject)
            {
                Reject();
            }
            // Set before the acceptor call so OnSlotAccept sees the candidate; both veto paths
            // clear it again, but a rejected previous occupant stays rejected.
            AttachedMovableObject = otherObject;
            if (_slotAcceptor != null)
            {
                switch (_slotAcceptor.OnSlotAccept(AttachedMovableObject, this))
                {
                    case SlotAcceptResult.DontAccept:
                        AttachedMovableObject = null;
                        return SlotAcceptResult.DontAccept;
                    case SlotAcceptResult.FakeAccept:
                        AttachedMovableObject = null;
                        // FakeAccept sends the object to the slot position without attaching it.
                        resultPos = transform.position;
                        return SlotAcceptResult.FakeAccept;
                }
            }
            // Re-read after the acceptor call, so if the acceptor replaced AttachedMovableObject,
            // the replacement is the one attached.
            otherObject = AttachedMovableObject;
            this.InnerAccept(otherObject);
            AcceptCallback();
            // The final position comes from the object's handle provider for this slot, not from
            // the slot's own position.
            resultPos = otherObject.HandleProvider.CheckSlotForHandle(this);
            _soundAccept.Play(transform);
            return SlotAcceptResult.Accept;
        }

        protected void AcceptCallback()
        {
	        if (OnSlotAcceptCallback != null)
	        {
		        OnSlotAcceptCallback.Invoke(this, AttachedMovableObject);
			}
        }

        /// <summary>
        /// Attach used on restore: no checks or callbacks, just the attach step plus telling the
        /// handle provider the object is placed.
        /// </summary>
        protected virtual void ForceAccept(MovableObject otherObject)
        {
            this.InnerAccept(otherObject);
            otherObject.HandleProvider.OnPlaced(otherObject);
        }

        /// <summary>
        /// Shared attach step; subclasses here call it first and add their own work after.
        /// </summary>
        protected virtual void InnerAccept(MovableObject otherObject)
        {
            AttachedMovableObject = otherObject;
            otherObject.transform.parent = transform;
            otherObject.LasSlot = this;
            otherObject.IsAttached = true;
        }

        /// <summary>
        /// Hands the object to the first PanelScroll under "Panels" that takes it. When "Panels" is
        /// absent the lookup is retried on each call, and the method returns without effect.
        /// </summary>
        private void AttachedMOAddToPanel(MovableObject moToPanel)
        {
            if (!PanelsObject)
            {
                PanelsObject = GameObject.Find("Panels");
            }
            if (PanelsObject == null)
            {
                return;
            }

            PanelScroll[] scrolls = PanelsObject.GetComponentsInChildren<PanelScroll>();

            foreach (var scroll in scrolls)
            {
                if (scroll.TryToTransmitMovableObjectFromGame(moToPanel))
                {
                    break;
                }
            }
        }

        #endregion

        #region IStateSerializable members

        public UniqueId UniqueId
        {
            get { return _uniqueId; }
            set { _uniqueId = value; }
        }


        /// <summary>
        /// An empty slot yields null state. Otherwise a single "Attached" entry holds the
        /// occupant's guid, which ManualStart later resolves through the ObjectIndexer.
        /// </summary>
        public virtual ObjectState State
        {
            get
            {
                if (AttachedMovableObject == null)
                    return null;
                var result = new ObjectState();
                result.Add("Attached", AttachedMovableObject.UniqueId.Guid);
                return result;
            }

            set
            {
                // Expects the "Attached" entry to hold a string; it only stores the id, and
                // attaching happens later in ManualStart.
                AttachedUniqueId = (string) value["Attached"];
            }
        }

        public string AttachedUniqueId { get; private set; }

        #endregion
    }
}
