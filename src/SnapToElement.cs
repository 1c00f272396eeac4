using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Snaps a horizontal scroll view to its nearest element: while the finger drags, minElenNum
/// follows the element closest to the view's centre; once it lets go, the panel glides onto it.
/// </summary>
public class snapToElement : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    public RectTransform scrollPanel;
    public RectTransform[] elements;
    public float snapSpeed = 10f;

    [HideInInspector]
    public bool dragging;
    [HideInInspector]
    public int minElenNum;

    void Update()
    {
        if (elements == null || elements.Length == 0)
        {
            return;
        }
        float minDistance = float.MaxValue;
        for (int i = 0; i < elements.Length; i++)
        {
            float distance = Mathf.Abs(scrollPanel.anchoredPosition.x + elements[i].localPosition.x);
            if (distance < minDistance)
            {
                minDistance = distance;
                minElenNum = i;
            }
        }
        if (!dragging)
        {
            Vector2 target = new Vector2(-elements[minElenNum].localPosition.x, scrollPanel.anchoredPosition.y);
            scrollPanel.anchoredPosition = Vector2.Lerp(scrollPanel.anchoredPosition, target, Time.deltaTime * snapSpeed);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        dragging = true;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        dragging = false;
    }
}
