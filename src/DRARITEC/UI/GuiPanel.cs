using System;
using UnityEngine;

namespace DRARITEC.UI
{
    /// <summary>
    /// Базовый объект описывающий элемент GUI интерфейса
    /// </summary>
    public class GuiPanel : MonoBehaviour, IGuiPanel
    {
        /// <summary>
        /// Событие notifies when show button clicked.
        /// </summary>
        public event Action<GuiPanelID> GuiPanelShowRequested = x => { };

        /// <summary>
        /// Событие notifies when hide button clicked.
        /// </summary>
        public event Action<GuiPanelID> GuiPanelHideRequested = x => { };

        [SerializeField]
        private GuiPanelID _guiPanelId;

        [SerializeField]
        private GuiPanelActivatorDefinition[] _showButtons;

        #region IGuiPanel implementation

        /// <summary>
        /// Does nothing; it is kept to fulfil IGuiPanel.
        /// </summary>
        public void Initialize(Transform uiRoot)
        {

        }

        public GuiPanelID GuiPanelId
        {
            get { return _guiPanelId; }
        }

        public void Show()
        {
            // Show and Hide only toggle the GameObject; the request events are raised only by the
            // button handlers.
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        #endregion

        private void Start()
        {
        }

        /// <summary>
        /// Show button clicked event handler.
        /// </summary>
        private void OnShowButtonClick(GuiPanelID guiPanelId)
        {
            GuiPanelShowRequested(guiPanelId);
        }

        /// <summary>
        /// Hide button clicked event handler.
        /// </summary>
        private void OnHideButtonClick()
        {
            GuiPanelHideRequested(_guiPanelId);
        }

        private void OnDestroy()
        {
        }
    }
}
