/*
 * A button that opens the bound City's view when clicked; bindCity must run before the first
 * click.
 */
using UnityEngine;

public class CityButton : ButtonBase 
{
	private City city;
	
	void Awake () 
	{
		clickHandler = onCityButtonClick;
	}
	
	public void bindCity(City city)
	{
		this.city = city ;
	}
	
	void onCityButtonClick()
	{
		city.show ();
	}
}
