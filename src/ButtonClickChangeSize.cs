/*
 * Gives press feedback: the scale read in Awake is the rest size, pressing sets it to 90% on every
 * axis, and releasing restores it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonClickChangeSize : MonoBehaviour, IPointerDownHandler , IPointerUpHandler
{
    private RectTransform rectTransform;
    private Vector3 originScale = new Vector3(1.0f, 1.0f, 1.0f);

    void Awake()
    {
        rectTransform = this.gameObject.GetComponent<RectTransform>();
        originScale = rectTransform.localScale;
    }

    public void OnPointerUp(PointerEventData data)
    {
        rectTransform.localScale = new Vector3(originScale.x, originScale.y, originScale.z);
    }
    public void OnPointerDown(PointerEventData data)
    {
        rectTransform.localScale = new Vector3(originScale.x * 0.9f, originScale.y * 0.9f, originScale.z * 0.9f);
    }
}
