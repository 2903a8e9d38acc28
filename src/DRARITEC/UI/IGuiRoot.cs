using System;

using UnityEngine;

namespace DRARITEC.UI
{
	/// <summary>
	/// Panels are shown and hidden by id, and each change is raised as an event.
	/// </summary>
	public interface IGuiRoot
	{
		void HideAll();
		event Action<GuiPanelID> GuiPanelShown;
		event Action<GuiPanelID> GuiPanelHidden;

		/// <summary>
		/// Enables gui panel
		/// </summary>
		/// <param name="guiPanelId"></param>
		void Show(GuiPanelID guiPanelId);

		/// <summary>
		/// Disbles gui panel
		/// </summary>
		/// <param name="guiPanelId"></param>
		void Hide(GuiPanelID guiPanelId);

		/// <summary>
		/// Hack that allows send string from some graph editors buttons or other items.
		/// </summary>
		string StringTemp { get; set; }
		/// <summary>
		/// A counterpart to StringTemp for passing an int the same way.
		/// </summary>
		int IntTemp { get; set; }

		/// <summary>
		/// May be some panel. It provides
		/// setting/resetting all inputs at once instead of component state.
		/// </summary>
		bool IsInputEnabled { get; set; }
	}
}
