using UnityEngine;

public class CityButton : ButtonBase 
{
	private City city;
	
	void Awake () 
	{
		clickHandler = onSortButtonClick;
	}
	
	public void bindSort(City city)
	{
		this.city = city ;
	}
	
	void onSortButtonClick()
	{
		city.show ();
	}
}
