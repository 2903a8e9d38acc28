/*
 * Wraps a movable object's collision hierarchy and an optional stand, switching all their
 * colliders together. It records the collision root's layer at construction, turns colliders on or
 * off, and makes them triggers while attached. It also moves them between layers as the object
 * goes to the drag camera and back. Each drag state change is pushed to every movable object
 * nested under the same parent, so held items follow their holder.
 */
using DRARITEC.Unity.Extensions;
using QuabeVia;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Manipulation.Controllers
{
    public class MOCollision
    {
        private readonly GameObject _collision;
        private readonly Collider[] _colliders;
        /// <summary>
        /// Empty by default, so the loops below also work when no stand is given.
        /// </summary>
        private readonly Collider[] _standColliders = new Collider[0];
        private readonly int _layer;
        private bool _isAttached;
        private MODragState _isDraging;

        public MOCollision(GameObject collision, GameObject stand)
        {
            _collision = collision;
            _colliders = _collision.GetComponentsInChildren<Collider>();
            if (stand != null)
            {
                _standColliders = stand.GetComponentsInChildren<Collider>();
            }
            // Layer of the collision root only; it is later applied to every child collider when
            // leaving the drag camera.
            _layer = _collision.layer;
        }

        public bool CollisionActive { get { return _collision.activeInHierarchy; } }
        public int CollisionLayer { get { return _layer; } }

        public bool IsCollision
        {
            set
            {
                foreach (var collider in _colliders)
                {
                    collider.enabled = value;
                }
                foreach (var standColl in _standColliders)
                {
                    standColl.enabled = value;
                }
            }
        }

        public bool IsAttached
        {
            get { return _isAttached; }
            set
            {
                _isAttached = value;
                foreach (var collider in _colliders)
                {
                    // Attached objects become triggers, so they still report overlaps but no
                    // longer push against other bodies.
                    collider.isTrigger = _isAttached;
                }
                foreach (var standColl in _standColliders)
                {
                    standColl.isTrigger = _isAttached;
                }
            }
        }

        public MODragState IsDrag
        {
            get { return _isDraging; }
            set
            {
                _isDraging = value;
                switch (_isDraging)
                {
                    case MODragState.DragCamera:
                        foreach (var collider in _colliders)
                        {
                            // Ignore Raycast keeps the dragged object out of raycasts that use the
                            // default mask, such as searches for what lies under it.
                            collider.gameObject.layer = Layers.IgnoreRaycast.LayerIndex;
                        }
                        foreach (var standColl in _standColliders)
                        {
                            standColl.gameObject.layer = Layers.IgnoreRaycast.LayerIndex;
                        }
                        break;
                    case MODragState.StartMainCamera:
                        foreach (var collider in _colliders)
                        {
                            // Colliders stay off while the object heads back, and MainCamera turns
                            // them on again. Stand colliders go to CharStand rather than back to
                            // their own earlier layer.
                            collider.enabled = false;
                            collider.gameObject.layer = _layer;
                        }
                        foreach (var standColl in _standColliders)
                        {
                            standColl.enabled = false;
                            standColl.gameObject.layer = Layers.CharStand.LayerIndex;
                        }
                        break;
                    case MODragState.MainCamera:
                        foreach (var collider in _colliders)
                        {
                            collider.enabled = true;
                        }
                        foreach (var standColl in _standColliders)
                        {
                            standColl.enabled = true;
                        }
                        break;
                }

                // GetComponentsInChildren also returns the parent object itself, so that one is
                // skipped. The rest are movable objects nested under it, and they receive the same
                // state.
                var mos = _collision.transform.parent.GetComponentsInChildren<MovableObject>();
                foreach (var mo in mos)
                {
                    if (mo.gameObject.GetInstanceID() != _collision.transform.parent.gameObject.GetInstanceID())
                    {
                        mo.Collision.IsDrag = value;
                    }
                }
            }
        }

        /// <summary>
        /// Needs at least one collider; with none, indexing the first throws. With two boxes
        /// spanning x 0 to 1 and 2 to 3, the result spans 0 to 3.
        /// </summary>
        public Bounds GetBounds()
        {
            var bounds = _colliders[0].bounds;
            for (int i = 1; i < _colliders.Length; i++)
            {
                bounds.Encapsulate(_colliders[i].bounds);
            }
            return bounds;
        }

        /// <summary>
        /// Copies the collision root under the same parent with the same local transform, puts the
        /// whole copy on the given layer and renames it. The caller owns the returned object.
        /// </summary>
        public GameObject CopyCollision(int layer, string newName)
        {
            var newCollision = GameObject.Instantiate(_collision);
            newCollision.transform.parent      = _collision.transform.parent;
            newCollision.transform.localPosition = _collision.transform.localPosition;
            newCollision.transform.localRotation = _collision.transform.localRotation;
            newCollision.transform.localScale    = _collision.transform.localScale;

            newCollision.SetLayerRecursively(layer);
            newCollision.name = newName;

            return newCollision;
        }

        public GameObject GameObject { get { return _collision; } }
    }
}
