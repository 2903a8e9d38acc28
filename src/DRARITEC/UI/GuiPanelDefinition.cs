using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.UI
{
    /// <summary>
    /// Keeps any definition we need about particular component.
    /// </summary>
    [System.Serializable]
    public class GuiPanelDefinition
    {
        public GuiPanelID GuiPanelId;
        public GameObject Prefab;
    }
}
