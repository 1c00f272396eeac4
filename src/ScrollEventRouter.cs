/*
 * Forwards drag events to one of two objects. OnBeginDrag picks vertical or horizontal from the
 * first delta, and each event then goes to the matching handler component on verticalScrollObj or
 * horizontalScrollObj. Drag deltas are scaled by GameDefine.SCROLL_EVENT_SENSITIVITY before
 * forwarding. After an end event the direction resets to vertical, so OnInitializePotentialDrag is
 * normally routed to the vertical object.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class ScrollEventRouter : MonoBehaviour,
        IInitializePotentialDragHandler,
        IBeginDragHandler,
        IEndDragHandler,
        IDragHandler
{
    public GameObject verticalScrollObj;            //縦スクロールの対象
    public GameObject horizontalScrollObj;          //横スクロールの対象

    private GameObject currentRouteTarget;          //現在フォーカスしているスクロール
    private bool isVertical = true;                 //縦かどうか

    private void routeToTarget<T>(Action<T> action) where T : IEventSystemHandler
    {
        // The target is chosen again on every call from the current isVertical.
        currentRouteTarget = isVertical ? verticalScrollObj : horizontalScrollObj;
        if (null != currentRouteTarget)
        {
            T handler = currentRouteTarget.GetComponent<T>();
            if (null != handler)
            {
                action(handler);
            }
        }
    }
    
    public void OnInitializePotentialDrag(PointerEventData eventData)
    {
        routeToTarget((IInitializePotentialDragHandler parent) =>
        {
            parent.OnInitializePotentialDrag(eventData);
        });
    }

    public void OnDrag(PointerEventData eventData)
    {
        // This changes the shared PointerEventData in place, so any code that reads this event's
        // delta afterward sees the scaled value.
        eventData.delta *= GameDefine.SCROLL_EVENT_SENSITIVITY;
        routeToTarget((IDragHandler parent) =>
        {
            parent.OnDrag(eventData);
        });
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // A tie counts as vertical: (3,3) goes to verticalScrollObj.
        if (Math.Abs(eventData.delta.x) > Math.Abs(eventData.delta.y))
        {
            //横にスクロールする場合
            isVertical = false;
        }
        else
        {
            //縦にスクロールする場合
            isVertical = true;
        }

        routeToTarget((IBeginDragHandler parent) =>
        {
            parent.OnBeginDrag(eventData);
        });
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        routeToTarget((IEndDragHandler parent) =>
        {
            parent.OnEndDrag(eventData);
        });
        // Reset after forwarding, so the end event itself still reaches the object that handled
        // the drag.
        isVertical = true;
    }
}
