/*
 * Lays out a button's text, and its icon if one is set, each time the component is enabled, in the
 * editor as well because of ExecuteInEditMode. With no text assigned, nothing is changed.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class ButtonContentFit : MonoBehaviour
{
	[Header("Image")]
	public Image buttonContentIcon;
	[Header("Text")]
	public Text buttonContentText;
	//---------------------------------------------------
	private void OnEnable()
	{
		// Text only: the text stretches over the whole button, keeping 18 units free at the bottom
		// edge.
		if (this.buttonContentText != null && this.buttonContentIcon == null)
		{
			this.buttonContentText.rectTransform.anchorMax = new Vector2(1f , 1f);
			this.buttonContentText.rectTransform.anchorMin = new Vector2(0,0);
			this.buttonContentText.rectTransform.offsetMax = Vector2.zero;
			this.buttonContentText.rectTransform.offsetMin = new Vector2(0,18);
		}
		else if(this.buttonContentText != null && this.buttonContentIcon !=null)
		{
			// Icon and text: the icon's left edge is pinned to the vertical middle of the button's
			// left side, 145 right and 12 up from there.
			this.buttonContentIcon.rectTransform.anchorMax = new Vector2(0,0.5f);
			this.buttonContentIcon.rectTransform.anchorMin = new Vector2(0,0.5f);
			this.buttonContentIcon.rectTransform.pivot = new Vector2 (0,0.5f);
			this.buttonContentIcon.rectTransform.anchoredPosition = new Vector2 (145,12);
			// The text stretches over the whole button but leaves 60 units on the left and 18 at
			// the bottom for the icon.
			this.buttonContentText.rectTransform.anchorMax = new Vector2(1f , 1f);
			this.buttonContentText.rectTransform.anchorMin = new Vector2(0,0);
			this.buttonContentText.rectTransform.offsetMax = Vector2.zero;
			this.buttonContentText.rectTransform.offsetMin = new Vector2(60,18);
		}
	}
	//---------------------------------------------------
}
