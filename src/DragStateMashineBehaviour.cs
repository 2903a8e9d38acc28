/*
 * Each time the animator enters a state that uses this behaviour, the animated object's local
 * position is reset to zero.
 */
using UnityEngine;

public class DragStateMashineBehaviour : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.transform.localPosition = Vector3.zero;
    }
}
