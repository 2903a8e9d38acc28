// Stand-in for the Unity engine: ExecuteEvents (sending an event to an object's handlers).
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Sends an event to the handlers on an object: every component implementing the handler
    /// interface, when enabled and active. An exception in a handler is logged and the others
    /// still run.
    /// </summary>
    internal static class ExecuteEvents
    {
        public delegate void EventFunction<T>(T handler, PointerEventData eventData);

        public static readonly EventFunction<IPointerDownHandler> pointerDownHandler = (h, e) => h.OnPointerDown(e);
        public static readonly EventFunction<IPointerUpHandler> pointerUpHandler = (h, e) => h.OnPointerUp(e);
        public static readonly EventFunction<IPointerClickHandler> pointerClickHandler = (h, e) => h.OnPointerClick(e);
        public static readonly EventFunction<IInitializePotentialDragHandler> initializePotentialDrag = (h, e) => h.OnInitializePotentialDrag(e);
        public static readonly EventFunction<IBeginDragHandler> beginDragHandler = (h, e) => h.OnBeginDrag(e);
        public static readonly EventFunction<IDragHandler> dragHandler = (h, e) => h.OnDrag(e);
        public static readonly EventFunction<IEndDragHandler> endDragHandler = (h, e) => h.OnEndDrag(e);
        public static readonly EventFunction<IDropHandler> dropHandler = (h, e) => h.OnDrop(e);

        /// <summary>
        /// Calls the handlers on target; false when it has none.
        /// </summary>
        public static bool Execute<T>(GameObject target, PointerEventData eventData, EventFunction<T> function) where T : class, IEventSystemHandler
        {
            var handlers = GetHandlers<T>(target);
            foreach (var handler in handlers)
            {
                try
                {
                    function(handler, eventData);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }

            return handlers.Count > 0;
        }

        /// <summary>
        /// Sends the event to the first object from root up its parents that has a handler, and
        /// returns that object (null if none).
        /// </summary>
        public static GameObject ExecuteHierarchy<T>(GameObject root, PointerEventData eventData, EventFunction<T> function) where T : class, IEventSystemHandler
        {
            var target = GetEventHandler<T>(root);
            if (target == null)
            {
                return null;
            }

            Execute(target, eventData, function);
            return target;
        }

        /// <summary>
        /// The first object from root up its parents that has a handler of T.
        /// </summary>
        public static GameObject GetEventHandler<T>(GameObject root) where T : class, IEventSystemHandler
        {
            if (root == null)
            {
                return null;
            }

            for (var t = root.transform; t != null; t = t.parent)
            {
                if (GetHandlers<T>(t.gameObject).Count > 0)
                {
                    return t.gameObject;
                }
            }

            return null;
        }

        private static List<T> GetHandlers<T>(GameObject target) where T : class, IEventSystemHandler
        {
            var handlers = new List<T>();
            if (target == null)
            {
                return handlers;
            }

            foreach (var component in target.GetComponents<Component>())
            {
                var handler = component as T;
                if (handler == null)
                {
                    continue;
                }

                var behaviour = component as Behaviour;
                if (behaviour != null && !behaviour.isActiveAndEnabled)
                {
                    continue;
                }

                handlers.Add(handler);
            }

            return handlers;
        }
    }
}
