/*
 * Shows or hides a character object by toggling the colliders, skinned mesh renderers and
 * projectors under it. Activate and Deactivate toggle these components and also set the inherited
 * active flag. Setting IsActive routes to Activate or Deactivate, so the flag and the components
 * always change together.
 */
using DRARITEC.Generic.Monads;
using UnityEngine;

namespace DRARITEC
{
    public class TzypaGirlActivatableObject : ActivatableObject
    {
        private Collider[] _tzypaGirlColliders;
        private SkinnedMeshRenderer[] _meshes;
        private Projector[] _projectors;

        public override void Awake()
        {
            base.Awake();

            // Only components present when Awake runs are toggled later. GetComponentsInChildren
            // also returns this object's own components and, by default, skips inactive children.
            _tzypaGirlColliders = transform.GetComponentsInChildren<Collider>();
            _meshes = transform.GetComponentsInChildren<SkinnedMeshRenderer>();
            _projectors = transform.GetComponentsInChildren<Projector>();
        }

        public override bool IsActive
        {
            get
            {
                return _isActive;
            }
            set
            {
                if (value)
                {
                    Activate();
                }
                else
                {
                    Deactivate();
                }
            }
        }

        public override void Deactivate()
        {
            _isActive = false;
            _tzypaGirlColliders.ForEach(colider => { colider.enabled = false; });
            _meshes.ForEach(mesh => { mesh.enabled = false; });
            _projectors.ForEach(p => { p.enabled = false; });
        }

        public override void Activate()
        {
            _isActive = true;
            _tzypaGirlColliders.ForEach(colider => { colider.enabled = true; });
            _meshes.ForEach(mesh => { mesh.enabled = true; });
            _projectors.ForEach(p => { p.enabled = true; });
        }
    }
}
