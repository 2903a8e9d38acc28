/*
 * Tracks movable objects that are dropped inside a box region and parents them under a chosen
 * transform. EnableCollider subscribes to one object's drag callbacks. When that drag ends, a
 * delayed check records the object's id and raises OnPlaceEvent if the object lies inside the box.
 * Starting a new drag on a recorded object removes its id and raises OnReleaseEvent. The ids are
 * saved and restored through State as a JSON list, and Start drops ids whose objects now lie
 * outside the box.
 */
using System.Collections;
using System.Collections.Generic;
using DRARITEC.Manipulation;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.State;
using Newtonsoft.Json;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Bears3.Location
{
    public class BoundParentCollider : SceneObject, IPlaceInterface, IStateSerializable, IAttachments
    {
        [SerializeField]
        protected Cube _cube;

        [SerializeField]
        private Transform _parent;
        [SerializeField]
        private UniqueId _uniqueId;

        /// <summary>
        /// Holds guids rather than references, so the list can be restored from saved state before
        /// the objects are looked up. The Contains check in DragFinish keeps entries unique.
        /// </summary>
        private List<string> _attachedMovableObjects = new List<string>();

        /// <summary>
        /// The object whose drag callbacks are currently subscribed. It is null when none is.
        /// </summary>
        protected virtual MovableObject _mo { get; set; }

        public UniqueId UniqueId
        {
            get { return _uniqueId; }
            set { _uniqueId = value; }
        }

        public ObjectState State
        {
            get
            {
                ObjectState state = new ObjectState();
                // The whole list goes in as one JSON string under AttachedMO. The setter replaces
                // the list and reads that key without checking for it.
                state.Add("AttachedMO", JsonConvert.SerializeObject(_attachedMovableObjects));
                return state;
            }
            set
            {
                _attachedMovableObjects = JsonConvert.DeserializeObject<List<string>>((string)value["AttachedMO"]);
            }
        }

        public event MovableObjectEventHandler OnPlaceEvent;

        public event MovableObjectEventHandler OnReleaseEvent;

        public List<MovableObject> GetAttachedMovableObjects()
        {
            List<MovableObject> attached = new List<MovableObject>();
            // Works on a copy of the ids. Ids that resolve to nothing, or to a non-character
            // object, are skipped here but kept in the stored list.
            List<string> tempList = new List<string>(_attachedMovableObjects);
            foreach (string id in tempList)
            {
                CharacterMovableObject cmo = ObjectIndexer.GetMovableObjectById(id) as CharacterMovableObject;
                if (cmo)
                {
                    attached.Add(cmo);
                }
            }

            return attached;
        }

        private void Start()
        {
            // A copy is needed because the loop removes entries from _attachedMovableObjects, and
            // changing a List while enumerating it throws.
            List<string> tempList = new List<string>(_attachedMovableObjects);
            foreach (string guid in tempList)
            {
                MovableObject movableObject = ObjectIndexer.GetMovableObjectById(guid);

                // Ids that do not resolve to an object are kept, not pruned.
                if (!movableObject)
                {
                    continue;
                }

                if (!_cube.Contains(transform.position, movableObject.transform.position))
                {
                    _attachedMovableObjects.Remove(movableObject.UniqueId.Guid);
                }
            }
        }

        public virtual void EnableCollider(MovableObject mo)
        {
            // Unity's overloaded equality makes this false for a destroyed component, so a call
            // arriving after destruction subscribes nothing.
            if (this != null)
            {
                _mo = mo;
                _mo.OnDragFinishedCallback += OnDragFinishedCallback;
                _mo.OnDragStartedCallback += OnDragStartedCallback;
            }
        }

        private void OnDragStartedCallback(MovableObject mo)
        {
            // Only recorded objects raise OnReleaseEvent, so dragging an object that was never
            // placed is ignored.
            if (_attachedMovableObjects.Contains(mo.UniqueId.Guid))
            {
                _attachedMovableObjects.Remove(mo.UniqueId.Guid);
                if (OnReleaseEvent != null)
                    OnReleaseEvent(mo);
            }
        }

        public virtual void DisableCollider()
        {
            // Returns early when no object is tracked, so repeated calls do nothing.
            if (!_mo)
                return;

            _mo.OnDragFinishedCallback -= OnDragFinishedCallback;
            _mo.OnDragStartedCallback -= OnDragStartedCallback;
            _mo = null;
        }

        /// <summary>
        /// Unsubscribes so that the tracked object stops calling into this component after it is
        /// destroyed.
        /// </summary>
        public void OnDestroy()
        {
            if (_mo)
            {
                _mo.OnDragFinishedCallback -= OnDragFinishedCallback;
                _mo.OnDragStartedCallback -= OnDragStartedCallback;
            }
        }

        protected virtual void OnDragFinishedCallback(MovableObject mo, DropInfo di)
        {
            StartCoroutine(DragFinish(mo));
        }

        protected virtual IEnumerator DragFinish(MovableObject mo)
        {
            // The position is tested 0.3 seconds after release, not at the drop itself. The object
            // may be destroyed during the wait, which is why the null check follows.
            yield return new WaitForSeconds(0.3f);

            if (!mo)
            {
                yield break;
            }

            if (!_cube.Contains(transform.position, mo.transform.position))
            {
                yield break;
            }

            // Without a _parent nothing is recorded. An object that already has a parent keeps it
            // but is still recorded.
            if (_parent)
            {
                if (!mo.transform.parent)
                {
                    mo.transform.SetParent(_parent);
                }

                if (!_attachedMovableObjects.Contains(mo.UniqueId.Guid))
                {
                    _attachedMovableObjects.Add(mo.UniqueId.Guid);

                    if (OnPlaceEvent != null)
                        OnPlaceEvent(mo);
                }
            }
        }

        public bool IsContainsBound(Vector3 posObj)
        {
            return _cube.Contains(transform.position, posObj);

        }

        protected void OnDrawGizmos()
        {
            Gizmos.color = Color.cyan;
            // The gizmo centre matches the one Contains uses: transform position plus offset.
            Gizmos.DrawWireCube(transform.position + _cube.GetOffset, _cube.GetSize);
        }
    }

    [System.Serializable]
    public partial struct Cube
    {
        [SerializeField]
        private Vector3 _size;
        [SerializeField]
        private Vector3 _offset;

        public Cube(Vector3 size, Vector3 offset)
        {
            _size = size;
            _offset = offset;
        }

        public Vector3 GetSize
        {
            get
            {
                return _size;
            }
        }

        public Vector3 GetOffset
        {
            get
            {
                return _offset;
            }
        }

        /// <summary>
        /// cubePos plus offset is the box centre. Edges count as inside.
        /// </summary>
        public bool Contains(Vector3 cubePos, Vector3 point)
        {
            Vector3 max = new Vector3();
            Vector3 min = new Vector3();
            MaxMin(cubePos + _offset, ref max, ref min);
            // Each axis bound is inclusive, and a point counts as inside only when all three axes
            // pass.
            bool x = min.x <= point.x && point.x <= max.x;
            bool y = min.y <= point.y && point.y <= max.y;
            bool z = min.z <= point.z && point.z <= max.z;

            return x && y && z;
        }
    }
}
