/*
 * Holds red, green and blue animation curves set in the inspector, and on Start caches its first
 * child object as the animation pivot.
 */
using UnityEngine;

public class AnimationColorCorrection : MonoBehaviour
{
	[SerializeField]
	private AnimationCurve _redChannel;
	[SerializeField]
	private AnimationCurve _greenChannel;
	[SerializeField]
	private AnimationCurve _blueChannel;
	
   private GameObject _animationPivot;

    void Start()
    {
        _animationPivot =transform.GetChild(0).gameObject;
    }

    void Update()
    {
   
    }

    void OnDestroy() 
	{
		
	}
}
