/*
 * ScriptableObject asset, made from the "DB/GuiPanelsDB" create menu, holding panel definitions
 * behind a read-only array property.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace DRARITEC.UI
{
    /// <summary>
    /// Хранилище всех префабов
    /// </summary>
    [CreateAssetMenu(menuName = "DB/GuiPanelsDB")]
    public class GuiPanelsDB : ScriptableObject
    {
        public GuiPanelDefinition[] GuiPanelDefinitions
        {
            get { return _guiPanelDefinitions; }
        }

        /// <summary>
        /// Keeps arrays saved under the old field name "GuiPanelDefinition" when assets load.
        /// </summary>
        [SerializeField]
        [FormerlySerializedAs("GuiPanelDefinition")]
        private GuiPanelDefinition[] _guiPanelDefinitions;
    }
}
