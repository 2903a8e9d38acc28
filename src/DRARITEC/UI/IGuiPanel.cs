/*
 * A GUI panel with its id, show and hide, and setup under a UI root.
 */
using UnityEngine;

namespace DRARITEC.UI
{
	public interface IGuiPanel
	{
		GuiPanelID GuiPanelId { get; }
		void Show();
		void Hide();
		void Initialize(Transform uiRoot);
	}
}
