/*
 * A button that opens the bound LanguageFilter's popup on click; bindLanguage must be called
 * before the first click.
 */
using UnityEngine;

public class LanguageFilterButton : ButtonBase 
{
	private LanguageFilter languageFilter;
	
	void Awake () 
	{
		clickHandler = onLanguageButtonClick;
	}
	
	public void bindLanguage(LanguageFilter languageFilter)
	{
		this.languageFilter = languageFilter;
	}
	
	void onLanguageButtonClick()
	{
		languageFilter.show();
	}
	
}
