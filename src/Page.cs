/*
 * Slides a UI page sideways: setupMovement records target, duration and start time, moveStep is
 * called repeatedly to move x toward the target, and correction snaps exactly onto it.
 */
using UnityEngine;

public class Page : MonoBehaviour {

	private RectTransform rectTrans;
	private float target;
	private float duration;
	private float beginPos;
	private float beginTime;

	void Awake () {
		rectTrans = GetComponent<RectTransform>();
	}

	public void setupMovement(float target,float duration){
		this.target = target;
		this.duration = duration;
		this.beginPos = rectTrans.localPosition.x;
		this.beginTime = Time.time;
	}

	public void moveStep(){
		float passTime = Time.time - beginTime;
		float ratio = passTime/duration;
		Mathf.Lerp(beginPos,target,ratio);
		// Lerps from the current x rather than beginPos, so motion eases out; Mathf.Lerp clamps
		// ratio at 1 once duration has passed.
		rectTrans.localPosition = new Vector3(Mathf.Lerp(rectTrans.localPosition.x,target,ratio),0,0);
	}


	public void correction(){
		rectTrans.localPosition = new Vector3(target,0,0);
	}
}
