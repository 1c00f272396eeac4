/*
 * Moves its parent page body up and down as a drag feeds offsets in, keeps it between 0 and
 * bannerHeight, and reports whether the inner scroll list should scroll. Start sizes the scroll
 * rect to the UIBound height minus the status bar, filter and footer heights.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PageDragable : MonoBehaviour {

	public float footerHeight;
	public float bannerHeight = 350.0f;
	public float filterHeight = 109.0f;

	RectTransform pageBodyRecttrans = null;
	LoopScrollRect subScrollRect = null;
	bool anchored = false;

	void Awake() {
		subScrollRect = gameObject.GetComponent<LoopScrollRect> ();
		pageBodyRecttrans = (RectTransform)gameObject.transform.parent;
	}

	void Start() {
		RectTransform uiBoundTransform = GameObject.Find ("UIBound").GetComponent<RectTransform> ();
		float statusBarHeight = TopBarManager.Instance.BG_RectTransform.rect.height;
		RectTransform scrollRectRecttrans = subScrollRect.GetComponent<RectTransform> ();
		scrollRectRecttrans.sizeDelta = new Vector2 (0, uiBoundTransform.rect.height - statusBarHeight - filterHeight - footerHeight);
	}

	public bool intercept(float offset) {
		// Offsets are scaled by 1.5. With the body at 300 and offset 40, newPos is 360 and clamps
		// to 350, so anchored is set and false is returned.
		float newPos = pageBodyRecttrans.localPosition.y + offset * 1.5f;
		float p = rangeClamp (newPos);
		pageBodyRecttrans.localPosition = new Vector3 (0, p, 0);
		if (offset > 0)
		{
			if (p == bannerHeight) {
				anchored = true;
			}
		
		} else {
			anchored = false;
		}

		return !anchored;
	}
	float rangeClamp(float value) {
		return Mathf.Min (Mathf.Max (0, value), bannerHeight);
	}
}
