/*
 * Scrolls two UV offset properties on this renderer's material every frame from one growing timer.
 */
using System;
using UnityEngine;

public class UVScrollElectricFloor : MonoBehaviour {
	[SerializeField] private float _OffsetXSpeed = .5f;
    [SerializeField] private float _OffsetYSpeed = .3f;
    [SerializeField][Range(0, 10)] private float _Speed = 2.5f;

    private Material _UVMaterial;
    private float _Timer;
    
    private void Start()
    {
        _UVMaterial = GetComponent<MeshRenderer>().material;
    }

    private void Update()
    {
        // Multiplication and % share precedence, so this is (speed × timer) % 1; for example, 0.5
        // × 3 gives 1.5, which is written as 0.5.
        _UVMaterial.SetFloat("_Offset_uv_X", _OffsetXSpeed * _Timer % 1);
        _UVMaterial.SetFloat("_Offset_uv_Y", _OffsetYSpeed * _Timer % 1);
        
        _Timer += .1f * Time.deltaTime * _Speed;
    }
}
