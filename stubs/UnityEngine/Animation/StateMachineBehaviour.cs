// Stand-in for the Unity engine: StateMachineBehaviour.
namespace UnityEngine
{
    /// <summary>
    /// Script attached to a controller's state; each animator gets its own instances and calls
    /// them when the state is entered, updated each frame and left.
    /// </summary>
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }
}
