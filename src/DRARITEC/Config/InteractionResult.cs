using System;
using DRARITEC.Audio;
using UnityEngine;
using UnityEngine.Scripting;

namespace DRARITEC.Config
{
    public class InteractionResult
    {
        /// <summary> Стейты позволяющие создание обЪекта </summary>
        [Tooltip("Стейты позволяющие создание обЪекта")]
        public string FirstAllowState;

        /// <summary> Стейты позволяющие создание обЪекта </summary>
        [Tooltip("Стейты позволяющие создание обЪекта")]
        public string SecondAllowState;

        /// <summary>Type of interaction</summary>
        [Tooltip("Тип взаимодействия")]
        public InteractionType Interaction;

        /// <summary>Name of resulting item</summary>
        [Tooltip("Результат взаимодействия")]
        public string Result;

        /// <summary>Quantity of resulting items</summary>
        [Tooltip("Сколько объектов нужно создать")]
        public int Quantity;

        /// <summary> What to destroy and what to keep </summary>
        [Tooltip("Какие объекты нужно уничтожить, а какие нужно оставить")]
        public InteractionKeepStatus KeepStatus;

        /// <summary> State of created object </summary>
        [Tooltip("Состояние  объекта при его создании")]
        public string ObjectState;

        /// <summary>Звук при создании</summary>
        [Tooltip("Звук")]
        public Sound Sound;

        /// <summary>
        /// The defaults make a new result create one object, destroy both participants and play the
        /// interaction sound, but with no result name and no interaction type.
        /// </summary>
        public InteractionResult()
        {
            Result = string.Empty;
            Interaction = InteractionType.None;
            Quantity = 1;
            KeepStatus = InteractionKeepStatus.DestroyBoth;
            Sound = Sound.Interaction;
        }

        #region Static methods
        /// <summary>
        /// Created on first access and shared afterwards, so any change to a field of this shared
        /// instance is seen by every caller.
        /// </summary>
        private static InteractionResult _noInteraction;

        public static InteractionResult NoInteraction
        {
            get
            {
                // This lazy creation has no locking and assumes access from the main thread.
                if (_noInteraction == null)
                    _noInteraction = new InteractionResult();
                return _noInteraction;
            }
        }
        
        #endregion
    }
}
