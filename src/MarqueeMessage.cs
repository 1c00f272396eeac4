/*
 * A single banner entry that slides left at MarqueeManager.scrollSpeed units per second. It
 * destroys itself once its text has fully passed the left bound, and keeps the manager's liveCount
 * in step through OnEnable and OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class MarqueeMessage : MonoBehaviour {
    public RectTransform textRectTransform;
    public Text textContent;
	// Use this for initialization
	void Start () {
        reset ();
	}
    private void setHorizontalPos(float x){ 
        // With boundBorder 400, safeArea 50 and text 300 wide, the entry starts at x 450 and is
        // destroyed once x drops below -750, about 12 seconds at speed 100.
        if (x + getContentWidth() < -MarqueeManager.Instance.boundBorder - MarqueeManager.Instance.safeArea) {
            Destroy (gameObject);
            return;
        }
        Vector3 pos = transform.localPosition;
        pos.x = x;
        transform.localPosition = pos;
    }
    public void reset(){
        setHorizontalPos (MarqueeManager.Instance.boundBorder + MarqueeManager.Instance.safeArea);
    }
    void OnEnable(){
        MarqueeManager.Instance.liveCount++;
    }
	void Update () {
        var dis = Time.deltaTime * MarqueeManager.Instance.scrollSpeed;
        var x = transform.localPosition.x;
        x -= dis;
        setHorizontalPos (x);
	}
    void OnDestroy(){
        MarqueeManager.Instance.liveCount--;
    }

    public void setContent(string message){
        textContent.text = message;
    }
    public void setVerticalPos(float y){
        Vector3 pos = transform.localPosition;
        pos.y = y;
        transform.localPosition = pos;
    }
    public void setColor(Color32 color){
        textContent.color = color;
    }
    float getContentWidth(){
        return textRectTransform.rect.width;
    }
    public float getTailPos(){
        return getContentWidth () + transform.localPosition.x;
    }
}
