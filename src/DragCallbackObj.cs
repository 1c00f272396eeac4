/*
 * Turns a drag on this UI element into direction callbacks. OnBeginDrag records the pointer
 * position from the mouse or the first touch. Each OnDrag reports the absolute position, then
 * passes the change since the previous event to one directional callback. OnEndDrag resets the
 * state and calls endDragCallback, and beginMovePath records which axis the drag first moved on.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;


public class DragCallbackObj : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{

	public Action<Vector3> leftCallback;
	public Action<Vector3> rightCallback;
	public Action<Vector3> topCallback;
	public Action<Vector3> downCallback;
	public Action<Vector3> moveCallback;
	public Action endDragCallback;
	//0和其他:不曾开始移动,1:个体用X轴开始移动,2:个体用Y轴开始移动
	public int beginMovePath;

	private float originDragPositionX;
	private float originDragPositionY;

	private float startDragPositionX;
	private float startDragPositionY;

	private float currentDragPositionX;
	private float currentDragPositionY;

	private bool dragging;
	private float autoNextTime;


	public void OnBeginDrag(PointerEventData eventData)
	{
		dragging = true;
		if (Input.GetMouseButton(0))
		{
			startDragPositionX = Input.mousePosition.x;
			startDragPositionY = Input.mousePosition.y;
		}
		else if (Input.touchCount > 0)
		{
			// A touch sets the start only while in the Moved phase; otherwise the previous values
			// stay.
			if (Input.GetTouch(0).phase == TouchPhase.Moved)
			{
				startDragPositionX = Input.GetTouch(0).position.x;
				startDragPositionY = Input.GetTouch(0).position.y;
			}
		}
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (dragging)
		{
			if (Input.GetMouseButton(0))
			{
				currentDragPositionX = Input.mousePosition.x;
				currentDragPositionY = Input.mousePosition.y;

			}
			else if (Input.touchCount > 0)
			{
				if (Input.GetTouch(0).phase == TouchPhase.Moved)
				{
					currentDragPositionX = Input.GetTouch(0).position.x;
					currentDragPositionY = Input.GetTouch(0).position.y;
				}
			}
			if (moveCallback != null)
			{
				moveCallback(new Vector3(currentDragPositionX, currentDragPositionY, 0));
			}
			float dx = currentDragPositionX - startDragPositionX;
			float dy = currentDragPositionY - startDragPositionY;
			// Moving the start to the current point makes each dx and dy incremental rather than
			// total.
			startDragPositionX = currentDragPositionX;
			startDragPositionY = currentDragPositionY;
			// Vertical wins: any nonzero dy picks downCallback (dy above 0) or topCallback, and dx
			// decides only when dy is exactly 0. Example: (100,200) to (130,200) calls
			// leftCallback with (30,0,0); (100,200) to (130,201) calls downCallback.
			if (dy > 0)
			{
				// The axis is set only on the first move, before the null check, and is kept for
				// the whole drag.
				if (beginMovePath == 0)
				{
					beginMovePath = 2;
				}
				if (downCallback == null)
				{
					return;
				}

				downCallback(new Vector3(dx, dy, 0));
			}
			else if (dy < 0)
			{
				if (beginMovePath == 0)
				{
					beginMovePath = 2;
				}
				if (topCallback == null)
				{
					return;
				}

				topCallback(new Vector3(dx, dy, 0));
			}
			else if (dx > 0)
			{
				if (beginMovePath == 0)
				{
					beginMovePath = 1;
				}
				if (leftCallback == null)
				{
					return;
				}

				leftCallback(new Vector3(dx, dy, 0));
			}
			else if (dx < 0)
			{

				if (beginMovePath == 0)
				{
					beginMovePath = 1;
				}

				if (rightCallback == null)
				{
					return;
				}
				rightCallback(new Vector3(dx, dy, 0));
			}

		}
	}
	public void OnEndDrag(PointerEventData eventData)
	{
		dragging = false;
		beginMovePath = 0;
		if (endDragCallback == null)
		{
			return;
		}
		endDragCallback();
	}
}
