/*
 * Controls the visible model of a movable object: its tilt, its layer while dragged, and a
 * one-time swap to other graphics. On the drag camera the model loses its tilt and goes to Ignore
 * Raycast. Back on the main camera the tilt and original layer return. Each change is passed on to
 * movable objects nested under the same parent.
 */
using DRARITEC.Config;
using DRARITEC.Unity.Extensions;
using QuabeVia;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Manipulation.Controllers
{
    public class MOGraphics
    {
        private readonly MovableObject _mo;
        private GameObject _graphics;
        private readonly int _layer;
        private readonly RotateState _rotateState;
        private MODragState _isDraging;

        public MOGraphics(MovableObject mo,  GameObject graphics, RotateState rotateState, GameObject shadowPrefab)
        {
            _mo = mo;
            _graphics = graphics;
            // Captured from the first graphics and reused after ChangeGraphics swaps them.
            _layer = _graphics.layer;
            _rotateState = rotateState;
        }

        public void ChangeGraphics(GameObject newGraphics)
        {
            // IsPacked makes this a one-time swap; the old model is hidden, not destroyed.
            if (_mo.IsPacked) { return; }
            _mo.IsPacked = true;
            _graphics.gameObject.SetActive(false);

            GameObject graphicsInstance = GameObject.Instantiate(newGraphics);
            graphicsInstance.transform.SetParent(_graphics.transform.parent);
            graphicsInstance.transform.localPosition = Vector3.zero;
            graphicsInstance.transform.localScale = Vector3.one;
            _graphics = graphicsInstance;
        }

        public void Start()
        {
            SetRotation();
        }

        private void SetRotation()
        {
            // Attached objects get no tilt from the rotate state.
            if (_mo.IsAttached) { return; }
            switch (_rotateState)
            {
                case RotateState.None:
                    break;
                // OnLeft tilts -60 degrees and OnRight +60 degrees about the local Z axis; None
                // leaves the current rotation.
                case RotateState.OnLeft:
                    Transform.localEulerAngles = new Vector3(0, 0, -60);
                    break;
                case RotateState.OnRight:
                    Transform.localEulerAngles = new Vector3(0, 0, 60);
                    break;
            }
        }

        private void ClearRotation()
        {
            Transform.localEulerAngles = Vector3.zero;
        }

        public MODragState IsDrag
        {
            set
            {
                _isDraging = value;
                switch (_isDraging)
                {
                    case MODragState.DragCamera:
                        ClearRotation();
                        _graphics.SetLayerRecursively(Layers.IgnoreRaycast.LayerIndex);
                        break;
                    case MODragState.StartMainCamera:
                        // Nothing changes yet; tilt and layer return only at MainCamera.
                        break;
                    case MODragState.MainCamera:
                        SetRotation();
                        _graphics.SetLayerRecursively(_layer);
                        break;
                    default:
                        break;
                }

                var mos = _graphics.transform.parent.GetComponentsInChildren<MovableObject>();
                foreach (var mo in mos)
                {
                    // The parent object itself is also found by GetComponentsInChildren, so it is
                    // skipped.
                    if (mo.gameObject.GetInstanceID() != _graphics.transform.parent.gameObject.GetInstanceID())
                    {
                        mo.Graphics.IsDrag = value;
                    }
                }
            }
        }

        /// <summary>
        /// Both follow the current graphics, so after a swap they point at the new instance.
        /// </summary>
        public Transform Transform { get { return _graphics.transform; } }
        public GameObject GameObject { get { return _graphics; } }
    }
}
