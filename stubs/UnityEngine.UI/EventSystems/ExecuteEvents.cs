// Stand-in for UnityEngine.UI (Unity's UI package, not available here): ExecuteEvents, sending an event to the handlers on a
// GameObject (enabled components only) or on the first object up the hierarchy that has one; a handler's exception is logged
// and the others still run, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Unity's ExecuteEvents also offers dropHandler, updateSelectedHandler, moveHandler,
    /// submitHandler and cancelHandler, and the public CanHandleEvent and GetEventChain; this stub
    /// has none of them.
    /// </summary>
    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerEnterHandler> pointerEnterHandler
        {
            // Event data that is not a PointerEventData makes this cast throw
            // InvalidCastException; Unity's ValidateEventData throws ArgumentException instead.
            // Execute catches and logs either one.
            get { return (handler, eventData) => handler.OnPointerEnter((PointerEventData)eventData); }
        }

        public static EventFunction<IPointerExitHandler> pointerExitHandler
        {
            get { return (handler, eventData) => handler.OnPointerExit((PointerEventData)eventData); }
        }

        public static EventFunction<IPointerDownHandler> pointerDownHandler
        {
            get { return (handler, eventData) => handler.OnPointerDown((PointerEventData)eventData); }
        }

        public static EventFunction<IPointerUpHandler> pointerUpHandler
        {
            get { return (handler, eventData) => handler.OnPointerUp((PointerEventData)eventData); }
        }

        public static EventFunction<IPointerClickHandler> pointerClickHandler
        {
            get { return (handler, eventData) => handler.OnPointerClick((PointerEventData)eventData); }
        }

        public static EventFunction<IInitializePotentialDragHandler> initializePotentialDrag
        {
            get { return (handler, eventData) => handler.OnInitializePotentialDrag((PointerEventData)eventData); }
        }

        public static EventFunction<IBeginDragHandler> beginDragHandler
        {
            get { return (handler, eventData) => handler.OnBeginDrag((PointerEventData)eventData); }
        }

        public static EventFunction<IDragHandler> dragHandler
        {
            get { return (handler, eventData) => handler.OnDrag((PointerEventData)eventData); }
        }

        public static EventFunction<IEndDragHandler> endDragHandler
        {
            get { return (handler, eventData) => handler.OnEndDrag((PointerEventData)eventData); }
        }

        public static EventFunction<IScrollHandler> scrollHandler
        {
            get { return (handler, eventData) => handler.OnScroll((PointerEventData)eventData); }
        }

        public static EventFunction<ISelectHandler> selectHandler
        {
            get { return (handler, eventData) => handler.OnSelect(eventData); }
        }

        public static EventFunction<IDeselectHandler> deselectHandler
        {
            get { return (handler, eventData) => handler.OnDeselect(eventData); }
        }

        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            List<T> handlers = Handlers<T>(target);
            foreach (T handler in handlers)
            {
                try
                {
                    functor(handler, eventData);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return handlers.Count > 0;
        }

        // Sends to the first object from root upwards that handles the event; returns it, or null.
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
            {
                if (Execute(t.gameObject, eventData, callbackFunction))
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        // The first object from root upwards with an enabled handler of T, or null.
        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
            {
                if (Handlers<T>(t.gameObject).Count > 0)
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        private static List<T> Handlers<T>(GameObject target)
        {
            List<T> handlers = new List<T>();
            if (target == null || !target.activeInHierarchy)
            {
                return handlers;
            }
            foreach (Component c in target.GetComponents<Component>())
            {
                if (c is T handler && (!(c is Behaviour b) || b.isActiveAndEnabled))
                {
                    handlers.Add(handler);
                }
            }
            return handlers;
        }
    }
}
