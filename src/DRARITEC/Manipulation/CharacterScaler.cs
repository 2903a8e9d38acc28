/*
 * Shrinks an object accepted by this InteractiveDropObject to dropScale and restores its earlier
 * local scale when the object's next drag finishes. ObjectContainer switches an active and an
 * inactive GameObject as opposites and saves that state under "isActive". FuseContainer passes its
 * own active state on to another IActivatable.
 */
namespace DRARITEC.Manipulation {
    using DG.Tweening;
    using DRARITEC.Bears3;
    using DRARITEC.Generic;
    using DRARITEC.Manipulation;
    using DRARITEC.Manipulation.Controllers;
    using DRARITEC.Manipulation.Drop;
    using DRARITEC.Spawn;
    using DRARITEC.State;
    using DRARITEC.UI;
    using QuabeVia;
    using System;
    using UnityDI;
    using UnityDI.SceneObjectBinding;
    using UnityEngine;
    using UnityEngine.UI;


    [RequireComponent(typeof(InteractiveDropObject))]
    public class CharacterScaler : MonoBehaviour {

        MovableObject _previousMovableObject;

        private class CharacterContainer {
            public MovableObject MovebaleObject { get; private set; }
            public SlotDropDetector Slot { get; private set; }

            public CharacterContainer(MovableObject obj) {
                MovebaleObject = obj;
                Slot = MovebaleObject.GetComponentInChildren<HatDropDetector>();
            }
        }

        private InteractiveDropObject _dropObject;

        public Vector3 dropScale = new Vector3(0.05f, 0.05f, 0.05f);

        private bool isInitied = false;

        /// <summary>
        /// Only one stored scale is kept, so accepting a second object before the first is released
        /// overwrites the value the first will get back.
        /// </summary>
        private Vector3 _storedDropScale;

        private void OnRelease(MovableObject obj, DropInfo di) {
            var c = new CharacterContainer(obj);
            // Unsubscribing here makes the restore happen once per accept.
            obj.OnDragFinishedCallback -= OnRelease;
            c.MovebaleObject.transform.localScale = _storedDropScale;
        }

        private void OnAccepted(InteractiveDropObject drop, MovableObject otherObject) {
            // The scale is saved before it is replaced so OnRelease can put it back.
            _storedDropScale = otherObject.gameObject.transform.localScale;
            otherObject.gameObject.transform.localScale = dropScale;
            var c = new CharacterContainer(otherObject);
            c.MovebaleObject.OnDragFinishedCallback += OnRelease;
        }


        private bool Init() {
            _dropObject = GetComponent<InteractiveDropObject>();
            if (_dropObject != null) {
                _dropObject.Accepted += OnAccepted;
            } else
                return false;
            return true;
        }

        private void Awake() {
            // Init returns false when no InteractiveDropObject is found, which leaves the flag
            // false.
            if (!isInitied) isInitied = Init();
        }
    }


    public class FuseContainer : ObjectContainer, Interfaces.IActivating {

        /// <summary>
        /// With active true, the target is switched on only while this container is active, and an
        /// inactive container changes nothing; with active false, the target is always switched
        /// off.
        /// </summary>
        public void Activate(Interfaces.IActivatable activatable, bool active) {
            if (IsActive() && active) {
                Activate(activatable);
            }

            if (!active) {
                Dectivate(activatable);
            }
        }

        public void Activate(Interfaces.IActivatable activatable) {
            // Copies this container's current state onto the target.
            activatable.Activate(IsActive());
        }

        public void Dectivate(Interfaces.IActivatable activatable) {
            activatable.Activate(false);
        }
    }
    
    public class ObjectContainer : SceneObject, ITwoStateObjectContainer, Interfaces.IActivatable, IStateSerializable {
        #region Serializable Fields
        [SerializeField]
        private GameObject _inavtiveObject;
        [SerializeField]
        private GameObject _activeObject;
        #endregion

        #region State
        [SerializeField]
        private State.UniqueId _uniqueId;
        #endregion

        public virtual GameObject ActiveObject {
            get { return _activeObject; }
        }

        public virtual GameObject InavtiveObject {
            get { return _inavtiveObject; }
        }

        public virtual bool IsActive() {
            // Reads only the active object, so _activeObject must be assigned even though Activate
            // tolerates either reference being null.
            return _activeObject.activeSelf;
        }

        /// <summary>
        /// The two objects end up opposite: Activate(true) shows ActiveObject and hides
        /// InavtiveObject, and Activate(false) does the reverse.
        /// </summary>
        public void Activate(bool active) {
            if (ActiveObject != null) ActiveObject.SetActive(active);
            if (InavtiveObject != null) InavtiveObject.SetActive(!active);
        }

        public void Deactivate() {
            Activate(false);
        }

        public void Activate() {
            Activate(true);
        }

        #region IStateSerializable implementation
        public UniqueId UniqueId {
            get {
                return _uniqueId;
            }

            set {
                _uniqueId = value;
            }
        }

        /// <summary>
        /// Each read builds a new ObjectState holding only the "isActive" flag; writing a state
        /// without that key leaves both objects unchanged.
        /// </summary>
        public ObjectState State {
            get {
                var state = new ObjectState();
                state.Add("isActive", IsActive());
                return state;
            }
            set {
                if(value.ContainsKey("isActive"))
                    Activate((bool)value["isActive"]);
                else
                    Debug.Log("key did not found");
            }
        }
        #endregion
    }
}
