/*
 * Picks the CanvasScaler match mode once, in Awake, from the height-to-width ratio of this
 * canvas's own rect.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasScalerAdjuster : MonoBehaviour
{
	//---------------------------------------------------
	private void Awake()
	{
		var scaler = this.gameObject.GetComponent<CanvasScaler>();
		var rectTransform = (RectTransform)this.transform;
		var ratio = rectTransform.rect.height / rectTransform.rect.width;

		// For example, 1080/1920 = 0.56 or 1536/2048 = 0.75 matches height (1), while 1920/1080 ≈
		// 1.78 matches width (0).
		if (ratio < 1.4f)
		{
			scaler.matchWidthOrHeight = 1.0f;
		}
		else
		{
			scaler.matchWidthOrHeight = 0.0f;
		}
	}
	//---------------------------------------------------
}
