/*
 * Sets the serialized bool parameter on the serialized Animator to the given state.
 */
using UnityEngine;

public class SetAnimatorBool : MonoBehaviour
{
    [SerializeField]
    private Animator _animator;
    [SerializeField]
    private string _boolName;

    public void SetBool(bool state)
    {
        _animator.SetBool(_boolName, state);
    }
}
