/*
 * Plays the switch animation by setting the Animator's "Action" trigger; the open, close and fast
 * variants are overridden to do nothing.
 */
using DRARITEC.Manipulation.Switch;

namespace DRARITEC.Manipulation.Switch
{
	internal class TzypaAnimationController : AnimationOpenCloseSwitch {
		public override void Switch(){
			_animator.SetTrigger("Action");
		}

		public override void Close(){

		}

		public override void Open(){

		}

		public override void FastOpen(){

		}

		public override void FastClose(){

		}
	}
}
