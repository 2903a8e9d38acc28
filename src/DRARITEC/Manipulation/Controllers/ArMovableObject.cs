/*
 * Movable object whose return to the panel goes to the AR panel.
 */
using DRARITEC.Hint;
using DRARITEC.Spawn;
using DRARITEC.State;
using DRARITEC.UI;

using UnityDI;
using UnityEngine;

namespace DRARITEC.Manipulation.Controllers
{
    public class ArMovableObject : MovableObject
    {
        public void ManualStart()
        {
            Debug.Log("[AR] MANUAL START");
        }

        public override bool ReturnToPanel()
        {
            base.ReturnToPanel(); //first part

            PanelScroll panel = MovableObject.GetPanel<ArPanel>();
            // True only when an ArPanel exists and accepts the object back from the game.
            return panel && panel.TryToTransmitMovableObjectFromGame(this, true);
        }
    }
}
