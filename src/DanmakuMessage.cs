/*
 * Scrolls one chat message from right to left across its parent. init places it at the right
 * boundary, and each Update moves it left by scrollSpeed times the frame time. setHorizontalPos
 * destroys the object once its right end passes the left boundary. Callers set the text, colour,
 * size and vertical position, and read getTailPos.
 */
using UnityEngine;
using UnityEngine.UI;

public class DanmakuMessage : MonoBehaviour {

    public RectTransform textRectTransform;
    public Text textContent;

    private float boundBorder;
    private float safeArea;
    private float scrollSpeed;

    /// <summary>
    /// Example: with boundBorder 500, safeArea 20 and a width of 200, the message starts at x 520
    /// and is destroyed once x drops below -720.
    /// </summary>
    private void setHorizontalPos(float x) {
        if (x + getContentWidth() < -boundBorder - safeArea) {
            Destroy(this.gameObject);
        }
        else {
            var pos = transform.localPosition;
            pos.x = x;
            transform.localPosition = pos;
        }
    }

    public void init(float boundBorder,
                     float safeArea,
                     float scrollSpeed) {
        this.boundBorder = boundBorder;
        this.safeArea = safeArea;
        this.scrollSpeed = scrollSpeed;
        setHorizontalPos(this.boundBorder + this.safeArea);
    }

    void Update() {
        var delta = Time.deltaTime * scrollSpeed;
        var pos = transform.localPosition;
        var nextX = pos.x - delta;
        setHorizontalPos(nextX);
    }

    public void setContent(string message) {
        textContent.text = message;
    }

    public void setVerticalAPos3D(float y) {
        var resultAPos = textRectTransform.anchoredPosition3D;
        resultAPos.y = y;
        textRectTransform.anchoredPosition3D = resultAPos;
    }

    public void setColor(Color32 color) {
        textContent.color = color;
    }

    public void setTextSize(int size) {
        textContent.fontSize = size;
    }

    float getContentWidth() {
        return textRectTransform.rect.width;
    }

    /// <summary>
    /// Right edge in local x, found by adding the text width to the left position.
    /// </summary>
    public float getTailPos() {
        return getContentWidth() + transform.localPosition.x;
    }
}
