/*
 * Turns raw presses, drags and focus changes from an InputReceiver into game input events in
 * screen-normalised coordinates. Initialize takes the receiver from _instancedGI and subscribes
 * the handlers. After that, each press or drag divides the pointer position by the screen size and
 * raises the matching event, unless SetInputEnabled(false) has turned input off.
 */
using System;
using UnityEngine;

namespace DRARITEC.UI.InputPanel
{
    public class GameInputMediator : IGuiPanel, IGameUIInput
    {
        private GameObject _instancedGI;
        private InputReceiver _receiver;

        /// <summary>
        /// Every event starts with an empty handler, so Invoke never meets a null delegate, even
        /// with no subscribers.
        /// </summary>
        public event Action<float> OnZoom = f => { };
        public event Action<Vector2, Vector2> OnDrag = (v2, v22) => { };
        public event Action<Vector2> OnPressDown = vector2 => { };
        public event Action<Vector2> OnPressUp = vector2 => { };
        public event Action<Vector2> OnSingleTap = vector2 => { };
        public event Action<bool> OnApplicationFocus = b => { };

        private bool _inputenabled = true;

        public void SetInputEnabled(bool inputEnabled)
        {
            _inputenabled = inputEnabled;
        }

        public GuiPanelID GuiPanelId
        {
            get { return GuiPanelID.GameInput; }
        }

        public void Show()
        {
        }

        public void Hide()
        {
        }

        public void Initialize(Transform uiRoot)
        {
            if (_instancedGI != null)
                _receiver = _instancedGI.GetComponent<InputReceiver>();

            // Without a receiver, nothing is subscribed and this mediator raises no press, drag or
            // focus events.
            if (_receiver == null)
            {
                Debug.LogError("Cant find Input Receiver component");
                return;
            }

            _receiver.Press += OnPress;
            _receiver.Drag += OnDragged;
            _receiver.OnFocus += OnFocus;
        }

        private void OnPress(bool isDown)
        {
            // Disabling input drops presses and drags, but focus changes still pass through.
            if (!_inputenabled)
                return;

            Vector2 pressPosition = Input.mousePosition;
            // The position is read from Input.mousePosition rather than from the event. A pointer
            // at (540, 960) on a 1080 by 1920 screen gives (0.5, 0.5).
            Vector2 normalized = new Vector2(pressPosition.x / Screen.width, pressPosition.y / Screen.height);
            if (isDown)
                OnPressDown.Invoke(normalized);
            else
                OnPressUp.Invoke(normalized);
        }

        private void OnDragged(Vector2 delta)
        {
            if (!_inputenabled)
                return;

            float width = Screen.width;
            float height = Screen.height;
            // A drag with more than one finger down is dropped, so multi-touch gestures never
            // reach OnDrag.
            if (Input.touches.Length > 1)
                return;

            // The delta is scaled to screen fractions as well: a 108 pixel horizontal move on a
            // 1080-wide screen gives a delta x of 0.1.
            Vector2 normalizedDelta = new Vector2(delta.x / width, delta.y / height);
            // A mouse drag has no touch; the pointer is then the mouse.
            Vector2 touchPosition = Input.touchCount > 0 ? Input.touches[0].position : (Vector2)Input.mousePosition;
            Vector2 normalizedPosition = new Vector2(touchPosition.x / width, touchPosition.y / height);
            OnDrag.Invoke(normalizedDelta, normalizedPosition);
        }

        private void OnFocus(bool hasFocus)
        {
            OnApplicationFocus.Invoke(hasFocus);
        }
    }
}
