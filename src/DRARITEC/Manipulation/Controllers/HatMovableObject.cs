/*
 * Hat item built on the craft object, with a hide flag and a body reference set in the inspector.
 * It plays the character drop sound on surface and plain drops and passes state straight to the
 * base.
 */
using System;
using DRARITEC.Audio;
using DRARITEC.Manipulation.Switch;
using DRARITEC.Spawn;
using DRARITEC.State;
using DRARITEC.UI;
using UnityDI;
using UnityEngine;

namespace DRARITEC.Manipulation.Controllers
{
    public class HatMovableObject : CraftMovableObject
    {
        public GameObject Body;

        [SerializeField]
        private bool _isHide;
        public bool IsHide { get { return _isHide; } }

        protected override void PlayPlacedSound(DropInfo dropInfo)
        {
            switch (dropInfo.Type)
            {
                case DropType.Surface:
                case DropType.Drop:
                    Audio.Sound.CharDrop.Play();
                    break;

                default:
                    break;
            }
        }
        

        /// <summary>
        /// A pure pass-through: hats keep no extra state.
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
    }
}
