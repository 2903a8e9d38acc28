namespace DRARITEC.Animation
{
	/// <summary>
	/// Animation controller for one action: Play sets the animator's "Play" trigger and Stop its
	/// "Stop" trigger. The action's sounds and effects are its animation events.
	/// </summary>
	public class SingleActionAnimationController : BaseAnimationController
	{
		public void Play()
		{
			Handler.Animator.SetTrigger("Play");
		}

		public void Stop()
		{
			Handler.Animator.SetTrigger("Stop");
		}
	}
}
