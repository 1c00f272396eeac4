/*
 * Styles a UI Text with an outline and a drop shadow drawn from a fixed palette. Awake gathers the
 * Text, Outline and Shadow on the same object and sets both effects to ignore the text's alpha. It
 * gives number fonts a thicker outline, then applies the palette entry picked by style. OnEnable
 * gives non-number text the language service's default font when it has none. applyStyle is called
 * only from Awake, so changing style later does nothing until the component awakes again, which
 * with ExecuteInEditMode also happens in the editor.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Palette choices; applyStyle maps each one to a text color plus one color shared by the shadow
/// and the outline.
/// </summary>
public enum FINGER_TEXT_STYLE
{
    GREY,
    WHITE,
    BROWN,
    BLUE,
    WHITE_NAME,
    DARK_BLUE,
    GREEN,
    YELLOW,
}

[RequireComponent(typeof(Shadow))]
[RequireComponent(typeof(Outline))]
[ExecuteInEditMode]
public class FingerTextEffect : MonoBehaviour {

	/// <summary>
	/// Number fonts get a 2-pixel outline instead of 1, a deeper shadow drop in the two white
	/// styles, and keep their own font in OnEnable.
	/// </summary>
	public bool isNumberFont;
	public FINGER_TEXT_STYLE style = FINGER_TEXT_STYLE.WHITE;
	
	private Outline outlineEffect;
	private Shadow shadowEffect;
	private Text text;

	void Awake()
	{
		shadowEffect = gameObject.GetComponent<Shadow>();
		outlineEffect = gameObject.GetComponent<Outline>();
		text = gameObject.GetComponent<Text>();
		outlineEffect = gameObject.GetComponent<Outline>();
		// With graphic alpha ignored, the effect opacity comes from the effect color alone rather
		// than being multiplied by the text's alpha.
		outlineEffect.useGraphicAlpha = false;
		outlineEffect.effectColor = Color.black;
		if(isNumberFont){
			outlineEffect.effectDistance = new Vector2(2,2);
		}else{
			outlineEffect.effectDistance = new Vector2(1,1);
		}
		shadowEffect = gameObject.GetComponent<Shadow>();
		shadowEffect.useGraphicAlpha = false;
		shadowEffect.effectColor = Color.black;
		applyStyle();
	}

	void OnEnable()
	{
		// Awake has already run before the first OnEnable, so text is set here; a font that is
		// already assigned is left in place.
		if (!isNumberFont && null == text.font)
			text.font = LanguageService.Instance.defaultFont;
	}

	void applyStyle() {
		switch (style)
		{
			case FINGER_TEXT_STYLE.GREY:
				text.color =  getStringColor("#3e3e3e");
				shadowEffect.effectColor =  getStringColor("#c4c4c4");
				outlineEffect.effectColor =  getStringColor("#c4c4c4");
				break;
			
			// Only the two white styles set a shadow offset, pushing it 5 pixels down for number
			// fonts and 2 otherwise; other styles keep the Shadow's existing offset.
			case FINGER_TEXT_STYLE.WHITE:
				text.color = getStringColor("#ffffff");
				if(isNumberFont){
					shadowEffect.effectDistance = new Vector2(0,-5);
				}else{
					shadowEffect.effectDistance = new Vector2(0,-2);
				}
				shadowEffect.effectColor = getStringColor("#7d0018");
				outlineEffect.effectColor =  getStringColor("#7d0018");
				break;
				
			case FINGER_TEXT_STYLE.BROWN:
				
				text.color = getStringColor("#9c3f00");
				shadowEffect.effectColor = getStringColor("#ffff50");
				outlineEffect.effectColor =  getStringColor("#ffff50");
				break;
				
			case FINGER_TEXT_STYLE.BLUE:
				
				text.color = getStringColor("#005176");
				shadowEffect.effectColor = getStringColor("#6affee");
				outlineEffect.effectColor =  getStringColor("#6affee");
				break;
			case FINGER_TEXT_STYLE.WHITE_NAME:
				
				text.color = getStringColor("#ffffff");
				if(isNumberFont){
					shadowEffect.effectDistance = new Vector2(0,-5);
				}else{
					shadowEffect.effectDistance = new Vector2(0,-2);
				}
				shadowEffect.effectColor = getStringColor("#5f1900");
				outlineEffect.effectColor =  getStringColor("#5f1900");
				break;
				
			case FINGER_TEXT_STYLE.DARK_BLUE:
				
				text.color = getStringColor("#01273c");
				shadowEffect.effectColor = getStringColor("#368278");
				outlineEffect.effectColor =  getStringColor("#368278");
				break;
				
			case FINGER_TEXT_STYLE.GREEN:
				text.color = getStringColor("#005046");
				shadowEffect.effectColor = getStringColor("#68ff9d");
				outlineEffect.effectColor =  getStringColor("#68ff9d");
				break;
				
			case FINGER_TEXT_STYLE.YELLOW:
				text.color = getStringColor("#ffff50");
				shadowEffect.effectColor = getStringColor("#5f1900");
				outlineEffect.effectColor =  getStringColor("#5f1900");
				break;
		}
	}
	/// <summary>
	/// Turns an HTML-style hex string such as "#ffffff" into a Color, ignoring the parse result
	/// flag.
	/// </summary>
	Color getStringColor(string strColor){
		Color color = new Color ();
		ColorUtility.TryParseHtmlString (strColor, out color);
		return color;
	}

}
