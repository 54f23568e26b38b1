// Stand-in for Unity's event system: the pointer handler interfaces, pointer event data, the UI
// behaviour base, and ExecuteEvents, through which the host's input reaches the handlers.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class PointerEventData
    {
        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public bool dragging { get; set; }
    }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    /// <summary>Host-facing: delivers pointer events to the handlers on game objects, as Unity's input module does.</summary>
    public static class ExecuteEvents
    {
        /// <summary>Calls functor on every active and enabled component of target that implements T; true if any did.</summary>
        public static bool Execute<T>(GameObject target, PointerEventData eventData, Action<T, PointerEventData> functor)
        {
            if (target == null || !target.activeInHierarchy) return false;
            List<T> handlers = new List<T>();
            foreach (T handler in target.GetComponents<T>())
            {
                if (!(handler is Behaviour b) || b.isActiveAndEnabled) handlers.Add(handler);
            }
            foreach (T handler in handlers)
            {
                try { functor(handler, eventData); }
                catch (Exception e) { Debug.LogException(e); }
            }
            return handlers.Count > 0;
        }

        /// <summary>Executes on target or, failing that, on its nearest parent that handles T; returns the object that did.</summary>
        public static GameObject ExecuteHierarchy<T>(GameObject target, PointerEventData eventData, Action<T, PointerEventData> functor)
        {
            for (Transform t = target == null ? null : target.transform; t != null; t = t.parent)
            {
                if (Execute(t.gameObject, eventData, functor)) return t.gameObject;
            }
            return null;
        }
    }
}
