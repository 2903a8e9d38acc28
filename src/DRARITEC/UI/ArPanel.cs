/*
 * Fills the AR props panel with the MovableObjects for props not placed on the current scene, and
 * takes AR props back from the game into the panel. Init rebuilds PanelState.ARProps from
 * ObjectIndexer.ARPropsInfo, assigns sort indexes in name order, and hands the filtered list to
 * Fill. TryToTransmitMovableObjectFromGame records a returned prop as being on LOC_Panel, raises
 * the character-changed callback and destroys the scene object.
 */
using System.Collections.Generic;
using DRARITEC.Manipulation.Controllers;
using UnityEngine.UI;
using UnityEngine;

namespace DRARITEC.UI
{
    public class ArPanel : PanelScroll
    {
        private static List<string> TempOrder = null; 
        private static string TempOrderScene;
        
        public override void Init()
        {
            // After Clear the count is zero, so each Init repopulates ARProps from ARPropsInfo;
            // Dictionary.Add throws if two entries share a name.
            ObjectIndexer.PanelState.ARProps.Clear();
            var turnOnAll = ObjectIndexer.PanelState.ARProps.Count == 0;
            IEnumerable<string> names = null;
            if (turnOnAll)
            {
                foreach (var obj in ObjectIndexer.ARPropsInfo)
                {
                    ObjectIndexer.PanelState.ARProps.Add(obj.Name, obj.OriginalScene);
                }
            }
            else if (TempOrder != null && TempOrderScene == SceneController.CurrentScene)
            {
                names = TempOrder;
            }

            if (names == null)
            {
                names = ObjectIndexer.PanelState.ARProps.Keys;
            }
            
            var arProps = new List<MovableObject>();
            int index = 0;

            if (ObjectIndexer.AllARProps != null)
            {
                foreach (var propName in names)
                {
                    MovableObject movableObject = null;
                    foreach (var obj in ObjectIndexer.AllARProps)
                    {
                        // Takes the first prop with this name that is not flagged LasSlot,
                        // skipping null entries.
                        if (obj != null
                            && obj.name == propName          
                            && !obj.LasSlot
                            )
                        {
                            movableObject = obj;
                            break;
                        } 
                    }
              
                    if (movableObject)
                    {
                        // Only found props are counted: with names A, B and C where B has no
                        // object, A gets 0 and C gets 1.
                        movableObject.SetSortIndex(index);
                        index++;
                        // Every found prop gets an index, but only props recorded on another scene
                        // are shown in the panel.
                        if (ObjectIndexer.PanelState.ARProps[propName] != SceneController.CurrentScene)
                        {
                            arProps.Add(movableObject);
                        }
                    }
                }
             }
             Fill(arProps);
        }
        
        ////// GLOBAL LISTEN EVENTS /////
        public override bool TryToTransmitMovableObjectFromGame(MovableObject movableObject, bool isOpenPanel = true)
        {
            movableObject.Release();

            if (!(movableObject is ArMovableObject))
            {
                return false;
            }
            
            base.TryToTransmitMovableObjectFromGame(movableObject, true);
            var info = ObjectIndexer.GetInfo(movableObject.name, ObjectIndexer.CharsInfo);
            if (info == null)
            {
                return false;
            }
            
            ObjectIndexer.PanelState.ARProps[movableObject.name] = "LOC_Panel";
            ObjectIndexer.PanelState.OnCharacterSceneChanged(movableObject.name);
            Destroy(movableObject.gameObject);
            return true;
        }
    }
}
