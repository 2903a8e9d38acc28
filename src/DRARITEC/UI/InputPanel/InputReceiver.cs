/*
 * Exposes press, drag and focus callbacks as C# events for GameInputMediator to observe. Each
 * public method passes its argument on unchanged, and each event starts with an empty handler so
 * forwarding never meets null.
 */
using System;
using UnityEngine;

namespace DRARITEC.UI.InputPanel
{
    public class InputReceiver : MonoBehaviour
    {
        public event Action<bool> Press = b => { };
        public event Action<Vector2> Drag = v2 => { };
        public event Action<bool> OnFocus = b => { };

        public void OnPress(bool isDown)
        {
            Press.Invoke(isDown);
        }

        public void OnDrag(Vector2 delta)
        {
            Drag.Invoke(delta);
        }

        public void OnApplicationFocus(bool hasFocus)
        {
            OnFocus.Invoke(hasFocus);
        }
    }
}
