/*
 * Places a movable object using stored poses. HandleProvider listens to its MovableObject's placed
 * event. When the object lands under a drop detector, it looks for a Handle whose SlotName is
 * "ParentMovable/slot", then one with the plain slot name, and copies that stored local pose onto
 * itself. With no match it resets its local pose. Outside a slot it turns toward the main camera
 * and takes the camera's world scale factor.
 */
namespace DRARITEC.Manipulation.Handles {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using DRARITEC.Manipulation.Drop;
    using UnityDI.SceneObjectBinding;
    using UnityEngine;
    using DRARITEC.Generic.Extensions;
    using DRARITEC.Unity.Extensions;
    using DRARITEC.Manipulation.Controllers;

    [Serializable]
    public class Handle {
        public string SlotName;
        public MiniTransform SlotTransform;
    }

    [ExecuteInEditMode]
    public class HandleProvider : SceneObject {
        [SerializeField]
        List<Handle> _handles = new List<Handle>();

        private Controllers.MovableObject _movableObject;

        public override void Awake() {
            // In the editor outside play mode nothing is subscribed, so there the component only
            // holds its handle list.
            if (Application.isEditor && !Application.isPlaying) return;
            base.Awake();
            _movableObject = GetComponent<MovableObject>();
            _movableObject.OnPlacedCallback += OnPlaced;
        }

        private MiniTransform GetHandle(Transform t) {
            var handle = GetExactHandle(t);
            if (handle != null) return handle;
            return GetUnifiedHandle(t);
        }

        private MiniTransform GetUnifiedHandle(Transform t) {
            var handle = _handles.FirstOrDefault(h => h.SlotName == t.name);
            if (handle != null) return handle.SlotTransform;
            return null;
        }

        private MiniTransform GetExactHandle(Transform t) {
            // With no MovableObject above the slot the name is "NOT SET", which matches only a
            // handle saved under that literal name.
            var handleName = GetHandleName(t, true);
            var handle = _handles.FirstOrDefault(h => h.SlotName == handleName);
            if (handle != null) return handle.SlotTransform;
            return null;
        }

        private string GetHandleName(Transform t, bool exact) {
            if (exact == true) {
                var parentMovable = t != null ? t.GetComponentInParent<MovableObject>() : null;
                if (parentMovable != null) {
                    // Example: slot "Hand" under a movable named "Toy" gives "Toy/Hand".
                    return parentMovable.name + "/" + t.name;
                }
                return "NOT SET";
            } else {
                return t == null ? "NOT SET" : t.name;
            }
        }

        public Vector3 CheckSlotForHandle(SlotDropDetector slot) {
            var handle = GetHandle(slot.transform);
            if (handle != null) {
                // Applies the pose to the item once it hangs from the slot, and reports the slot's
                // snapped spot either way.
                if (_movableObject.transform.parent == slot.transform) handle.Extract(_movableObject.transform);
                // TransformPoint maps the handle's local position through the slot: a handle at
                // (0, 1, 0) on an unrotated, unscaled slot at world (2, 0, 0) gives (2, 1, 0).
                return slot.transform.TransformPoint(handle.localPosition);
            }
            return slot.transform.position;
        }

        Vector3 GetScale() {
            return CameraUtils.getWorldScaleFactor(Camera.main);
        }

        public void OnPlaced(MovableObject movable) {
            var parent = transform.parent;
            if (parent != null && parent.GetComponent<IDropDetector>() != null) {
                var handle = GetHandle(parent);
                if (handle != null) {
                    handle.Extract(transform);
                } else {
                    transform.localPosition = Vector3.zero;
                    // Props keep only their world Z rotation, and then the local Z angle is
                    // zeroed; other layers get identity local rotation.
                    if(movable.gameObject.layer == QuabeVia.Layers.Props.LayerIndex) {
                        transform.eulerAngles = new Vector3(0, 0, transform.eulerAngles.z);
                        transform.localEulerAngles = transform.localEulerAngles.SetZ(0);
                    } else {
                        transform.localRotation = Quaternion.identity;
                    }
                    transform.localScale = Vector3.one;
                }
            } else {
                transform.rotation = CameraUtils.GetLookRotation(Camera.main, transform);
                // The scale is read from the main camera on each placement.
                transform.localScale = GetScale();
            }

        }

    }
}
