/*
 * A ScrollRect whose dragging is switched by isDraggable; switching it off mid-drag ends the drag
 * on the next drag event, and only drags this class let begin reach the base class's end handler.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
 
public class CustomScrollRect : ScrollRect
{
    protected bool dragging = false;
    public bool isDraggable = true;
    public override void OnBeginDrag(PointerEventData eventData)
    {
        if(isDraggable)
        {
            dragging = true;
            base.OnBeginDrag(eventData);
        }
    }
    public override void OnDrag(PointerEventData eventData)
    {
        if (isDraggable)
        {
             base.OnDrag(eventData);
        }
        else if(dragging)
            OnEndDrag(eventData);
    }
    public override void OnEndDrag(PointerEventData eventData)
    {
        if(dragging)
            base.OnEndDrag(eventData);
        dragging = false;
    }
}
