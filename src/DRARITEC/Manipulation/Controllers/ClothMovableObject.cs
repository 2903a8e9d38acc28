/*
 * Cloth item that can be crafted and dragged. It returns to the cloth panel, plays the character
 * drop sound on surface or plain drops, and disables the box colliders of objects held in its hand
 * slots when pressed.
 */
using System;
using DRARITEC.Manipulation.Drop;
using DRARITEC.Manipulation.Switch;
using DRARITEC.Spawn;
using DRARITEC.State;
using DRARITEC.UI;
using UnityDI;
using UnityEngine;
using DRARITEC.Audio;
using QuabeVia;
using UnityEngine.EventSystems;

namespace DRARITEC.Manipulation.Controllers
{
    public class ClothMovableObject : CraftMovableObject
    {
        public GameObject Body;

        [SerializeField]
        private bool _isHide;
        public bool IsHide { get { return _isHide; } }

        /// <summary>
        /// An offset of 0.01 world units upward, returned as StaticDragOffset in place of the base
        /// value.
        /// </summary>
        private readonly Vector3 _clothStaticDragOffset = new Vector3(0, 0.01f, 0);
        protected override Vector3 StaticDragOffset {
            get
            {
                return _clothStaticDragOffset;
            }
        }

        protected override void PlayPlacedSound(DropInfo dropInfo)
        {
            switch (dropInfo.Type)
            {
                case DropType.Surface:
                // Surface and plain drops play the character drop sound; every other type is
                // silent.
                case DropType.Drop:
                    Sound.CharDrop.Play();
                    break;

                default:
                    break;
            }
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);

            DisableHandObjectCollision();   // for characters
        }

        public override bool ReturnToPanel()
        {
            base.ReturnToPanel(); //first part

            PanelScroll panel = MovableObject.GetPanel<ClothPanel>();
            // True only when a ClothPanel exists and takes the object back from the game.
            return panel && panel.TryToTransmitMovableObjectFromGame(this, true);
        }

        /// <summary>
        /// Passes the state straight through to the base; nothing cloth-specific is stored.
        /// </summary>
        public override State.ObjectState State
        {
            get
            {
                return base.State;
            }
            set
            {
                base.State = value;
            }
        }

        private void DisableHandObjectCollision()
        {
            HandSlotDropDetector[] hands = GetComponentsInChildren<HandSlotDropDetector>();
            foreach (HandSlotDropDetector hand in hands)
            {
                MovableObject mo = hand.AttachedMovableObject;
                if (!mo) { continue; }
                // Each held object must have a child named Collision with a BoxCollider, otherwise
                // this throws.
                BoxCollider collider = mo.transform.Find("Collision").GetComponent<BoxCollider>();
                collider.enabled = false;   // for working ObjectDetection
            }
        }
    }
}
