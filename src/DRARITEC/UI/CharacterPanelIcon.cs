/*
 * Extends a character's tray icon with three small previews of what is attached to its left-hand,
 * right-hand and head slots. After the base initialisation, each preview finds the slot of that
 * name among the character's slot detectors. It then shows the attached object's prerendered
 * sprite, or hides the preview's parent when there is nothing to show.
 */
using System.Linq;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Drop;
using QuabeVia.Manipulation;
using UnityEngine;
using UnityEngine.UI;

namespace DRARITEC.UI
{
    public class CharacterPanelIcon : PanelIcon
    {
        [SerializeField]
        private Image _characterSlotLeftHand;

        [SerializeField]
        private Image _characterSlotRightHand;

        [SerializeField]
        private Image _characterSlotHead;

        public CharacterPanelIcon()
        {
        }

        public override void Init(MovableObject movableObject, GameObject helper, float offScreen, ObjectsPanel objectsPanel)
        {
            base.Init(movableObject, helper, offScreen, objectsPanel);
            InitSlot(_characterSlotLeftHand, "LeftHand");
            InitSlot(_characterSlotRightHand, "RightHand");
            InitSlot(_characterSlotHead, "Head");
        }

        /// <summary>
        /// A missing slot, or one with nothing attached, hides the preview container.
        /// </summary>
        private void InitSlot(Image icon, string slotPath)
        {
            var slot = _movableObjectPanel.GetIOControllerChildrens<SlotDropDetector>().FirstOrDefault(s => s.name == slotPath);
            if (slot == null || slot.AttachedMovableObject == null)
            {
                icon.transform.parent.gameObject.SetActive(false);
                return;
            }
            
            SetIcon(icon, slot.AttachedMovableObject);
        }

        /// <summary>
        /// The container is shown only when the object carries a SlotPrerender, so an attached
        /// object without one also hides the preview.
        /// </summary>
        public void SetIcon(Image icon, MovableObject mo) {
            var prerender = mo.GetComponent<SlotPrerender>();

            icon.transform.parent.gameObject.SetActive(prerender != null);
            if (prerender != null)
            {
                icon.sprite = prerender.Sprite;
            }
        }
    }
}
