/*
 * Keeps the panel's record of which scene each character, cloth or prop was placed on, as
 * name-to-scene dictionaries, along with the inherited group states. Listeners subscribe to the
 * two callbacks, and code that moves an object calls OnCharacterSceneChanged or
 * OnClothSceneChanged to notify them.
 */
using System;
using System.Collections.Generic;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.UI;

namespace DRARITEC.State
{
    public class PanelState : SceneStateBase
    {
        #region State Containers
        
        /// <summary>
        /// These plain fields are kept apart from _stateDict, so the indexer with
        /// StateDictKeys.Characters or Clothes returns a different dictionary.
        /// </summary>
        public Dictionary<string, string> Characters = new Dictionary<string, string>();
        public Dictionary<string, string> Clothes = new Dictionary<string, string>();
        
        private readonly Dictionary<StateDictKeys, Dictionary<string, string>> _stateDict = new Dictionary<StateDictKeys, Dictionary<string, string>>();

        public enum StateDictKeys
        {
            Characters,
            Clothes,
            Props,
            ARProps
        };
        
        
        /// <summary>
        /// Основной индексатор восстановления состояния объектов поля name и
        /// значения - имя сцены, на который его разместили
        /// </summary>
        public Dictionary<string, string> this[StateDictKeys key]
        {
            // Creates an empty dictionary the first time a key is read, so callers never get null
            // or a missing-key exception.
            get
            {
                if (!_stateDict.ContainsKey(key))
                    _stateDict[key] = new Dictionary<string, string>();
                return _stateDict[key];
            }
            set
            {
                // Replaces the whole dictionary; references obtained earlier still point at the
                // old one.
                _stateDict[key] = value;
            }
        }
        #endregion

        public event Action<string> OnCharacterSceneChangedCallback;
        public event Action<string> OnClothSceneChangedCallback;

        public PanelState(int format) : base(format)
        {
            
        }

        /// <summary>
        /// Does nothing when no one has subscribed.
        /// </summary>
        public void OnCharacterSceneChanged(string charName)
        {
            if (OnCharacterSceneChangedCallback != null)
            {
                OnCharacterSceneChangedCallback(charName);
            }
        }
        
        public void OnClothSceneChanged(string clothName)
        {
            if (OnClothSceneChangedCallback != null)
            {
                OnClothSceneChangedCallback(clothName);
            }
        }
        
        public Dictionary<string, string> ARProps
        {
            get => this[StateDictKeys.ARProps];
            set => this[StateDictKeys.ARProps] = value;
        }
    }
}
