// Stand-in for the Unity engine: StandaloneInputModule.
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// The input module for touches and the mouse: each frame it processes every touch, or the
    /// mouse's left button when no finger is down.
    /// </summary>
    public class StandaloneInputModule : PointerInputModule
    {
        public override void Process()
        {
            if (Input.touchCount > 0)
            {
                ProcessTouchEvents();
            }
            else
            {
                ProcessMouseEvent();
            }
        }

        private void ProcessTouchEvents()
        {
            for (var i = 0; i < Input.touchCount; i++)
            {
                var touch = Input.GetTouch(i);
                bool pressed;
                bool released;
                var data = GetTouchPointerEventData(touch, out pressed, out released);

                ProcessPress(data, pressed, released, true);

                if (!released)
                {
                    ProcessMove(data);
                    ProcessDrag(data);
                }
                else
                {
                    RemovePointerData(data);
                }
            }
        }

        private void ProcessMouseEvent()
        {
            PointerEventData data;
            var created = GetPointerData(kMouseLeftId, out data, true);
            Vector2 position = Input.mousePosition;
            if (created)
            {
                data.position = position;
            }

            data.delta = position - data.position;
            data.position = position;
            RaycastUnder(data);

            // Only the left button is processed in this stub, with no scroll events, unlike
            // Unity's module, which also handles the right and middle buttons and the scroll
            // wheel.
            ProcessPress(data, Input.GetMouseButtonDown(0), Input.GetMouseButtonUp(0), false);
            ProcessMove(data);
            ProcessDrag(data);
        }
    }
}
