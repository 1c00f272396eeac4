/*
 * Routes a drag on this view either to targetScrollRect or to an object tagged "HorizontalScroll",
 * choosing by the direction of the first movement, and also drives the scroll rect's velocity
 * itself. OnBeginDrag picks the direction and records previousPos. OnDrag keeps currentPos up to
 * date. While dragging, Update turns the movement between those two positions into a smoothed
 * velocity and writes it into targetScrollRect, but only for vertical gestures. OnEndDrag resets
 * the direction to vertical. A click that arrives when no drag is in progress is passed on to the
 * first other object under the pointer that has a click handler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class DragSpeedApplier : MonoBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler
{
    public ScrollRect       targetScrollRect;
    /// <summary>
    /// Exposes m_Velocity, the smoothed value that Update recomputes every frame during a drag.
    /// </summary>
    public Vector2          velocity                        { get { return m_Velocity; } set { m_Velocity = value; } }
    private bool            m_Dragging;
    /// <summary>
    /// Starts true and is set back to true in OnEndDrag, so every gesture counts as vertical until
    /// OnBeginDrag decides otherwise.
    /// </summary>
    private bool            isVertical                      = true;
    private RectTransform   myViewRect;

    private Vector2         m_Velocity;
    private Vector2         currentPos                      = Vector2.zero;
    private Vector2         previousPos                     = Vector2.zero;

    public GameObject       horizontalScrollObj;            //横スクロールの対象

    void Awake()
    {
        // Positions are converted into this RectTransform's local space, so the object must carry
        // a RectTransform for the cast to succeed.
        myViewRect = (RectTransform)transform;
    }

    public void OnInitializePotentialDrag(PointerEventData eventData)
    {
        // Clearing both velocities when a touch might become a drag stops any leftover inertia in
        // the scroll rect.
        m_Velocity = Vector2.zero;
        targetScrollRect.velocity = m_Velocity;
        // Only currentPos is cleared here; previousPos gets its baseline later, in OnBeginDrag.
        currentPos = Vector3.zero;
    }

    // ドラッグ中
    public void OnDrag(PointerEventData eventData)
    {
        // In a horizontal gesture the drag goes only to the horizontal target and currentPos is
        // not updated; Update ignores the velocity in that case anyway.
        if (!isVertical)
        {
            routeToHorizontal((IDragHandler other) =>
            {
                other.OnDrag(eventData);
            });
            return;
        }

        // スクロールをさせる
        targetScrollRect.OnDrag(eventData);
        
        // Update compares this local pointer position with previousPos each frame to derive the
        // velocity.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(myViewRect, eventData.position, eventData.pressEventCamera, out currentPos);
    }

    /// <summary>
    /// 横スクロールへのルーティング
    /// </summary>
    /// <param name="action"></param>
    private void routeToHorizontal<T>(Action<T> action) where T : IEventSystemHandler
    {
        // horizontalScrollObj is looked up in OnBeginDrag; if no tagged object was hit, the
        // horizontal events are simply dropped.
        if (null != horizontalScrollObj)
        {
            T handler = horizontalScrollObj.GetComponent<T>();
            if (null != handler)
            {
                action(handler);
            }
        }
    }

    /// <summary>
    /// 横スクロールに変換する
    /// </summary>
    private void findHorizontalScrollRect(Vector2 touchPos)
    {
        // Cleared first so that a target from an earlier gesture is not reused when nothing tagged
        // lies under the pointer.
        horizontalScrollObj = null;
        PointerEventData ped = new PointerEventData(EventSystem.current);
        ped.position = touchPos;
        List<RaycastResult> rrList = new List<RaycastResult>();
        EventSystem.current.RaycastAll(ped, rrList);
        for (int i = 0; i < rrList.Count; i++)
        {
            RaycastResult target = rrList[i];
            // The first raycast result carrying the tag wins and the search stops.
            if (target.gameObject.tag.Equals("HorizontalScroll") )
            {
                horizontalScrollObj = target.gameObject;
                break;
            }
        }
    }

    // ドラッグ開始
    public void OnBeginDrag(PointerEventData eventData)
    {
        m_Dragging = true;

        // Decided from the first delta alone: (5,3) is horizontal, while (3,3) or (2,6) counts as
        // vertical, because ties fall to vertical.
        if (Math.Abs(eventData.delta.x) > Math.Abs(eventData.delta.y))
        {
            //横向き
            isVertical = false;
        }
        else
        {
            //縦向き
            isVertical = true;
        }

        if (!isVertical)
        {
            // The horizontal target is searched for once, at the begin position, and reused for
            // the rest of the gesture.
            findHorizontalScrollRect(eventData.position);
            routeToHorizontal((IBeginDragHandler other) =>
            {
                other.OnBeginDrag(eventData);
            });
            return;
        }

        // スクロールをさせる
        targetScrollRect.OnBeginDrag(eventData);

        // Sets the baseline position that Update subtracts from currentPos on the first dragging
        // frame.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(myViewRect, eventData.position, eventData.pressEventCamera, out previousPos);
    }

    //ドラッグ終了
    public void OnEndDrag(PointerEventData eventData)
    {
        // There is no return here, so in a horizontal gesture the end event reaches both the
        // horizontal target and targetScrollRect.
        if (!isVertical)
        {
            routeToHorizontal((IEndDragHandler other) =>
            {
                other.OnEndDrag(eventData);
            });
        }

        // スクロールをさせる
        targetScrollRect.OnEndDrag(eventData);

        m_Dragging = false;
        // Resets the direction so that the next gesture starts out vertical.
        isVertical = true;
    }

    /// <summary>
    /// クリック
    /// </summary>
    public void OnPointerClick(PointerEventData data)
    {
        // Clicks that arrive while a drag is in progress are ignored.
        if (m_Dragging)
        {
            return;
        }

        Vector2 touchPos = data.position;
        // A fresh raycast at the click position finds whatever lies under this view.
        PointerEventData ped = new PointerEventData(EventSystem.current);
        ped.position = touchPos;
        List<RaycastResult> rrList = new List<RaycastResult>();
        EventSystem.current.RaycastAll(ped, rrList);
        for (int i = 0; i < rrList.Count; i++)
        {
            RaycastResult target = rrList[i];
            // This object is skipped so that the click is not handed back to itself.
            if (target.gameObject == this.gameObject)
            {
                continue;
            }
            // GetComponentInParent also searches up the hit object's parents; the first handler
            // found receives the event and the loop ends.
            IPointerClickHandler handler = target.gameObject.GetComponentInParent<IPointerClickHandler>();
            if (null != handler)
            {
                handler.OnPointerClick(data);
                break;
            }
        }
    }

    void Update()
    {
        if (m_Dragging)
        {
            // Unscaled time keeps the velocity independent of Time.timeScale.
            var delta = Time.unscaledDeltaTime;
            // Example: a movement of (0,10) during a 0.02 s frame gives 2 × 10 / 0.02 = (0,1000).
            var velocity = 2f * (currentPos - previousPos) / delta;
            // With a 0.02 s frame, t = 0.2, so m_Velocity moves 20% of the way toward the new
            // value each frame; Lerp clamps t at 1 on long frames.
            m_Velocity = Vector3.Lerp(m_Velocity, velocity, delta * 10f);
            if (null != targetScrollRect)
            {
                if (isVertical)
                {
                    targetScrollRect.velocity = m_Velocity;
                }
            }
            // Moving the baseline forward makes the next frame measure only its own movement.
            previousPos = currentPos;
        }
    }
}
