/*
 * Forwards begin-drag, drag and end-drag events received by this UI element to the shared
 * ScrollRect held by ScrollRectManager, so dragging over the element scrolls that view.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragInRectCtrl : MonoBehaviour, IDragHandler,IBeginDragHandler , IEndDragHandler{

    private UnityEngine.UI.ScrollRect scrollRect
    {
        get
        {
            return ScrollRectManager.scrollRect;
        }
    }
    public void OnBeginDrag(PointerEventData eventData)
    {

        scrollRect.OnBeginDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        scrollRect.OnDrag(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        scrollRect.OnEndDrag(eventData);
    }

}
