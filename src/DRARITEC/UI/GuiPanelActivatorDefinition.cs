using UnityDI.SceneObjectBinding;

namespace DRARITEC.UI
{
    /// <summary>
    /// Keeps any definition we need about particular gui panel activator/deactivator.
    /// </summary>
    [System.Serializable]
    public class GuiPanelActivatorDefinition
    {
        public GuiPanelID GuiPanelId
        {
            get { return _guiPanelId; }
        }

        [UnityEngine.SerializeField] private GuiPanelID _guiPanelId;
    }
}
