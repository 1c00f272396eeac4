/*
 * A button whose click flips the active state of the assigned object.
 */
using UnityEngine;

// toggle to show and disshow the gameobject in inspector clickHandler  

public class ToggleObjButton : ButtonBase 
{
	public GameObject obj;

	void Awake()
	{
		clickHandler = toggle;
	}

	void toggle()
	{
		obj.SetActive(!obj.activeSelf);
	}
}
