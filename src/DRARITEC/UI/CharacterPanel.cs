/*
 * Builds the character tray from the saved map of character name to scene, and takes characters
 * back from the game into it. Init fills that map on first use, or in the AR scene rebuilds it
 * from the AR character list, then chooses which characters appear in the tray and hands them to
 * Fill. TryToTransmitMovableObjectFromGame accepts only characters, releases them from a slot
 * first, and records them as being in the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DRARITEC.InApp;
using DRARITEC.Bears3;
using DRARITEC.Bears3.Stats;
using DRARITEC.Config;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Drop;
using QuabeVia.Manipulation;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using Dependency = UnityDI.Dependency;

namespace DRARITEC.UI
{
    public class CharacterPanel : PanelScroll
    {
        private static readonly List<string> _tempOrder = null;
        private static readonly string _tempOrderScene;

        public CharacterPanel()
        {
        }

        /// <summary>
        /// Every key must match a live character in GetAllChar by name, because First throws when
        /// none matches.
        /// </summary>
        public override void Init()
        {
            bool needFill = ObjectIndexer.PanelState.Characters.Count == 0;
            IEnumerable<string> keys = null;

            bool usingArScene = SceneController.CurrentScene == Scenes.LOC_ARKIT.ToString();
            if (needFill || usingArScene)
            {
                if (usingArScene)
                {
                    // Clearing first makes the AR list replace the saved entries rather than mix
                    // with them.
                    ObjectIndexer.PanelState.Characters.Clear();
                }

                ObjectInfo[] targetCharsInfo = usingArScene ? ObjectIndexer.CharsARInfo : ObjectIndexer.CharsInfo;

                foreach (ObjectInfo obj in targetCharsInfo)
                {
                    ObjectIndexer.PanelState.Characters.Add(obj.Name, obj.OriginalScene);
                }
            }
            else
            {
                if (_tempOrder != null && _tempOrderScene == SceneController.CurrentScene)
                {
                    keys = _tempOrder;
                }
            }

            if (keys == null)
            {
                keys = ObjectIndexer.PanelState.Characters.Keys;
            }

            List<MovableObject> movableObjects = new List<MovableObject>();
            int sortIndex = 0;
            foreach (string charName in keys)
            {
                CharacterMovableObject character = (CharacterMovableObject)ObjectIndexer.GetAllChar.First(mo => mo != null && mo.name == charName);
                if (usingArScene)
                {
                    // Each AR character copies the disabled and hidden flags of its counterpart
                    // named without the AR_ prefix, and that counterpart is then destroyed.
                    // Example: AR_Bear takes its flags from Bear.
                    CharacterMovableObject originalCharacter = (CharacterMovableObject)ObjectIndexer.AllCharacters.First(mo => mo != null && mo.name == charName.Replace("AR_", string.Empty));
                    character.IsDisable = originalCharacter.IsDisable;
                    character.IsHidePanel = originalCharacter.IsHidePanel;
                    Destroy(originalCharacter.gameObject);
                }

                // Sort indices follow key order (0, 1, 2 and so on), even for characters that are
                // not added to the tray.
                character.SetSortIndex(sortIndex);
                sortIndex++;

                // A character goes into the tray when its recorded scene is another scene and it
                // is not attached, or when it is flagged IsAddPanel.
                if ((ObjectIndexer.PanelState.Characters[charName] != SceneController.CurrentScene && character.IsAttached == false)
                    || character.IsAddPanel)
                {
                    movableObjects.Add(character);
                }
                else
                {
                    // A character that stays in the scene but belongs to a team product that is
                    // not available also gets a copy in the tray, so it appears in both places.
                    var purchaseId = InAppManager.GetPurchaseIdendificator(character.name);
                    if (!string.IsNullOrEmpty(purchaseId) && purchaseId.Contains("team"))
                    {
                        if (!InAppManager.IsPurchasableObjectAvailable(character.name))
                        {
                            CharacterMovableObject team = Instantiate(character);
                            movableObjects.Add(team);
                        }
                    }
                }
            }

            Fill(movableObjects);
        }

        /// <summary>
        /// Non-characters are refused and, when isOpenPanel is set, passed to OpenPanel. A
        /// character is released from its slot and transmitted by the base class. If it appears in
        /// CharsInfo, it is recorded under the LOC_Panel scene and listeners are notified; if not,
        /// it is still transmitted but the method returns false.
        /// </summary>
        public override bool TryToTransmitMovableObjectFromGame(MovableObject movableObject, bool isOpenPanel = true)
        {
            if (!(movableObject is CharacterMovableObject))
            {
                if (isOpenPanel)
                {
                    OpenPanel(movableObject);
                }
                return false;
            }

            if (movableObject.IsAttached)
            {
                movableObject.GetComponentInParent<SlotDropDetector>().Reject();
            }

            base.TryToTransmitMovableObjectFromGame(movableObject, true);

            var objectInfo = ObjectIndexer.GetInfo(movableObject.name, ObjectIndexer.CharsInfo);
            if (objectInfo == null)
            {
                return false;
            }

            ObjectIndexer.PanelState.Characters[movableObject.name] = "LOC_Panel";
            ObjectIndexer.PanelState.OnCharacterSceneChanged(movableObject.name);
            return true;
        }
    }
}
