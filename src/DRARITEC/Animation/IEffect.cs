using System;
namespace DRARITEC.Animation
{
	/// <summary>
	/// Visual and sound of some animation.
	/// </summary>
	public interface IEffect
	{
		/// <summary>
		/// The callback hands control back to the caller once the animation ends, so sequences can
		/// be chained without polling.
		/// </summary>
		void Play(Action onAnimationEnd);
	}
}
