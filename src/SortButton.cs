/*
 * A button that opens the bound Sort popup on click; bindSort must be called first.
 */
using UnityEngine;

public class SortButton : ButtonBase 
{
	private Sort sort;
	
	void Awake () 
	{
		clickHandler = onSortButtonClick;
	}
	
	public void bindSort(Sort sort)
	{
		this.sort = sort ;
	}
	
	void onSortButtonClick()
	{
		sort.show ();
	}
}
