// Stand-in for Unity's event system (UnityEngine.EventSystems.ExecuteEvents): sends an event to the handler components of a GameObject.
using System;

namespace UnityEngine.EventSystems
{
    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static T ValidateEventData<T>(BaseEventData data) where T : class
        {
            if (!(data is T t)) throw new ArgumentException($"Invalid type: {data.GetType()} passed to event expecting {typeof(T)}");
            return t;
        }

        public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get; } = (h, d) => h.OnPointerEnter(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, d) => h.OnPointerDown(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, d) => h.OnPointerUp(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IDragHandler> dragHandler { get; } = (h, d) => h.OnDrag(ValidateEventData<PointerEventData>(d));

        /// <summary>Calls functor on every component of target that implements T and is active and enabled; an exception in
        /// one handler is logged and the others still run. Returns whether any handler was found.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null || !target.activeInHierarchy) return false;
            var found = false;
            foreach (var component in target.GetComponents<Component>())
            {
                if (!ShouldSendToComponent<T>(component)) continue;
                found = true;
                try { functor((T)(object)component, eventData); }
                catch (Exception e) { Debug.LogException(e); }
            }
            return found;
        }

        /// <summary>Sends to root, or else to the first parent that handles T; returns the object that handled it.</summary>
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            for (var t = root == null ? null : root.transform; t != null; t = t.parent)
                if (Execute(t.gameObject, eventData, callbackFunction)) return t.gameObject;
            return null;
        }

        private static bool ShouldSendToComponent<T>(Component component)
        {
            if (component == null || !(component is T)) return false;
            return !(component is Behaviour behaviour) || behaviour.isActiveAndEnabled;
        }
    }
}
