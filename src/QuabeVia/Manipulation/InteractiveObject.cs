/*
 * A SceneObject whose SetEnabled switches every Collider on it and its children, gathered once
 * after base Awake; colliders destroyed since then fail Unity's truth test and are skipped.
 */
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace QuabeVia.Manipulation
{
    public class InteractiveObject : SceneObject
    {
        private Collider[] colliders;

        public override void Awake()
        {
            base.Awake();
            colliders = GetComponentsInChildren<Collider>();
        }

        public virtual void SetEnabled(bool enabled)
        {
            foreach (Collider coll in colliders)
            {
                if (coll)
                    coll.enabled = enabled;
            }
        }
    }
}
