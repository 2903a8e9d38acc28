using System.Collections.Generic;

namespace DRARITEC.Animation
{
	/// <summary>
	/// One node of an animator's state tree: a state or a sub-state machine by its full dotted
	/// name (e.g. "Base Layer.Sit.Idle"). Child holds the nodes inside a sub-state machine and is
	/// null for a state.
	/// </summary>
	public class AnimationStateInfo
	{
		public string                    FullName;
		public List<AnimationStateInfo>  Child;
	}
}
