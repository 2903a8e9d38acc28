using System.Collections.Generic;
using DRARITEC.Unity.AnimationUtils;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Animation
{
	/// <summary>
	/// Drives the animator of its object through an AnimatorStateHandler and plays the animation
	/// events (sounds, composite FX) tied to the animator's states: Enter when the state is
	/// entered, Play and Stop at their normalized times in it, Leave when it is left.
	/// </summary>
	public class BaseAnimationController : SceneObject
	{
		/// <summary>
		/// Each event names its state by full path in AnimationName (e.g. "Base Layer.Idle").
		/// </summary>
		[SerializeReference]
		private List<IAnimationEvent> _animationEvents = new List<IAnimationEvent>();

		/// <summary>
		/// The animator's bools by name, and its state changes. Built in Awake from the first
		/// Animator on this object or its children.
		/// </summary>
		public AnimatorStateHandler Handler { get; private set; }

		/// <summary>
		/// Events are hooked to their states in Awake; a list set later is not played.
		/// </summary>
		public List<IAnimationEvent> AnimationEvents
		{
			get { return _animationEvents; }
			set { _animationEvents = value; }
		}

		public override void Awake()
		{
			base.Awake();
			Handler = new AnimatorStateHandler(GetComponentInChildren<Animator>());

			foreach (IAnimationEvent animationEvent in _animationEvents)
			{
				AddEventHandlers(animationEvent);
			}
		}

		private void Update()
		{
			Handler.Update();
		}

		/// <summary>
		/// A negative TimeToStop means the event is not stopped inside the state and ends with
		/// Leave. TimeToPlay goes to the handler as it is, where a negative time runs every tick.
		/// </summary>
		private void AddEventHandlers(IAnimationEvent animationEvent)
		{
			string state = animationEvent.AnimationName;

			Handler.AddEnterHandler(state, animationEvent.Enter);
			Handler.AddHandler(state, animationEvent.Play, animationEvent.TimeToPlay);
			if (animationEvent.TimeToStop >= 0)
			{
				Handler.AddHandler(state, animationEvent.Stop, animationEvent.TimeToStop);
			}
			Handler.AddLeaveHandler(state, animationEvent.Leave);
		}
	}
}
