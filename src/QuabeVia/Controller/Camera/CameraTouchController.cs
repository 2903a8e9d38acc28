/*
 * Base for camera controllers: a SceneObject that finds the Camera on itself or a child before
 * base Awake runs. It holds the CameraBounds and the ray distance at which subclasses measure
 * touch movement.
 */
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace QuabeVia.Controller.Camera
{
    public class CameraTouchController : SceneObject
    {
        protected UnityEngine.Camera _camera;

        [SerializeField]
        protected CameraBounds _bounds;

        [SerializeField]
        protected float _touchDistance = 800;

        public override void Awake()
        {
            _camera = GetComponentInChildren<UnityEngine.Camera>();
            base.Awake();
        }
    }
}
