/*
 * Destroys its game object once the Animator leaves the "Base Layer." state named by State, which
 * defaults to "Play".
 */
using DRARITEC.Unity.AnimationUtils;
using UnityEngine;
using UnityEngine.Events;

namespace DRARITEC.Crafties
{
	[RequireComponent(typeof(Animator))]
	public class AutoDestroyAnimator : MonoBehaviour
	{
		private AnimatorStateHandler _handler;
		
		public string State = "Play";

		private void Awake()
		{
			// State is read only here in Awake, so changing it later does not change which state
			// triggers destruction; the handler is polled from Update every frame.
			_handler = new AnimatorStateHandler(GetComponent<Animator>());
			_handler.AddLeaveHandler("Base Layer."+State, () => Destroy(gameObject));
        }

		private void Update()
		{
			_handler.Update();
		}
	}
}
