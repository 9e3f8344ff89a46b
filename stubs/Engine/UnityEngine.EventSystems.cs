// Stand-in for UnityEngine.EventSystems: the drag handler interfaces, PointerEventData and an
// EventSystem whose RaycastAll gives the touched object and its ancestors. Not Unity's code.
using System.Collections.Generic;
using StandIn;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public Vector2 delta;
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class EventSystem
    {
        public static EventSystem current { get; } = new EventSystem();

        /// <summary>The object under this frame's touch, then each of its ancestors.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            for (GameObject obj = Engine.touchThisFrame; obj != null; obj = obj.transform.parent == null ? null : obj.transform.parent.gameObject)
                raycastResults.Add(new RaycastResult { gameObject = obj });
        }
    }
}
