/*
 * Each frame, hides every direct child while this object's BoxCollider bounds overlap the first
 * BoxCollider under the injected main camera, and shows them otherwise.
 */
using UnityDI.Attributes;
using UnityDI.SceneObjectBinding;
using UnityEngine;

public class EnabligObject : SceneObject
{
    [Dependency]
    public Camera MainCamera { get; set; }

    private BoxCollider _boxCollider;
    private BoxCollider _cameraBoxCollider;

    public override void Awake()
    {
        base.Awake();

        _boxCollider = GetComponent<BoxCollider>();
        _cameraBoxCollider = MainCamera.GetComponentInChildren<BoxCollider>();
    }

    private void Update()
    {
        // Bounds are world axis-aligned boxes, so rotated colliders are tested as larger boxes.
        bool active = !_boxCollider.bounds.Intersects(_cameraBoxCollider.bounds);

        for (int i = 0; i < transform.childCount; i++)
            transform.GetChild(i).gameObject.SetActive(active);
    }
}
