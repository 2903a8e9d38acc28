/*
 * Popup that shows, hides, and starts or finishes its animation.
 */
namespace DRARITEC.UI
{
	public interface IPopup
	{
		void Show();
		void Hide();
		void StartAnimation();
		void FinishAnimation();
	}
}
