/*
 * Moves a manipulated object onto and off a drag camera with short DOTween moves, raising started
 * and finished events around each move. ZoomIn switches the object to the drag camera and places
 * it on the tap ray. ZoomOut begins the switch back to the main camera, moves the object and ends
 * the switch in StopSwitch. Start must run before either method, as both use the Camera on this
 * GameObject.
 */
using DG.Tweening;
using DRARITEC.Manipulation.Controllers;
using QuabeVia;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Manipulation
{
    public class AnimatedZoomHelper : SceneObject
    {
        private const float ZoomTime = 0.1f;
        public delegate void ZoomedEventHandler(MovableObject movableObject);
        public event ZoomedEventHandler ZoomOutFinishedCallback;
        public event ZoomedEventHandler ZoomOutStartedCallback;
        public event ZoomedEventHandler ZoomInFinishedCallback;
        public event ZoomedEventHandler ZoomInStartedCallback;

        private Camera _camera;

        [Dependency]
        public ConfigManipulation Config { private get; set; }

        public void Start()
        {
            _camera = GetComponent<Camera>();
        }

        public void ZoomIn(MovableObject movableObject, Vector2 tapPosition, Vector3 dragPointOffset, bool smooth = true)
        {
            if (ZoomInStartedCallback != null) { ZoomInStartedCallback(movableObject); }

            movableObject.transform.DOComplete();
            movableObject.transform.localScale = Vector3.one;
            movableObject.SwitchToDragCamera();     // for prevent collision between manipulated object and others
            Ray ray = _camera.ScreenPointToRay(tapPosition);   // set position to dragCamera
            // The target is the point Config.DragDistance along the tap ray, minus the grab
            // offset. With distance 2 and offset (0, 0.1, 0), the object sits 0.1 below the point
            // 2 units from the camera.
            Vector3 location = ray.GetPoint(Config.DragDistance) - dragPointOffset;
            if (smooth)
            {
                movableObject.transform.DOMove(location, ZoomTime).OnComplete(() =>
                {
                    if (ZoomInFinishedCallback != null) { ZoomInFinishedCallback(movableObject); }
                });
            }
            else
            {
                movableObject.transform.position = location;
                if (ZoomInFinishedCallback != null) { ZoomInFinishedCallback(movableObject); }
            }
        }

        public void ZoomOut(MovableObject movableObject, Vector3 newPos, bool immediately)
        {
            if (ZoomOutStartedCallback != null) { ZoomOutStartedCallback(movableObject); }

            // Stops running tweens without completing them, so an unfinished ZoomIn move raises no
            // finished event.
            movableObject.transform.DOKill();
            movableObject.StartSwitchingToMainCamera();
            if (immediately)
            {
                StopSwitch(movableObject);
            }
            else
            {
                // The switch ends, and the finished event fires, only after the 0.1 second move.
                movableObject.transform.DOMove(newPos, ZoomTime).OnComplete(() => StopSwitch(movableObject));
            }
        }

        private void StopSwitch(MovableObject movableObject)
        {
            movableObject.StopSwitchingToMainCamera();
            if (ZoomOutFinishedCallback != null) { ZoomOutFinishedCallback(movableObject); }
        }
    }
}
