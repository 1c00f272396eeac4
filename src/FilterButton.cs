/*
 * A button that activates the bound Filter's filterBar when clicked; bindFilter must be called
 * first.
 */
using UnityEngine;

public class FilterButton : ButtonBase 
{
	private Filter filter;
	
	void Awake () 
	{
		clickHandler = onFilterButtonClick;
	}
	
	public void bindFilter(Filter filter)
	{
		this.filter = filter ;
	}
	
	void onFilterButtonClick()
	{
		filter.filterBar.gameObject.SetActive(true);
	}
}
