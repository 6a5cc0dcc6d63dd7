/*
 * Base drag handler that tracks whether a drag is in progress. The drag methods are virtual so
 * subclasses can extend them, and the pointer up and down handlers have empty bodies.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class MonsterDragView : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler
{
    private GameObject draggingObject;
    private List<GameObject> draggingList;
    private bool isDrag = false;

    public void OnPointerUp(PointerEventData e) {
    }

    public void OnPointerDown(PointerEventData e) {
    }

    public virtual void OnBeginDrag(PointerEventData e) {
        isDrag = true;
    }

    public virtual void OnDrag(PointerEventData e) {
    }

    public virtual void OnEndDrag(PointerEventData e) {
        isDrag = false;
    }
}
