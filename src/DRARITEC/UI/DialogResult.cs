/*
 * Buttons a dialog can close with, with Yes as value 0.
 */
namespace DRARITEC.UI
{
	public enum DialogResult
	{
		Yes,
		No,
		Ok,
		Cancel
	}
}
