/*
 * On click it first runs the optional clickHandler, then opens UserMenu and fills PlayerNameText
 * with the current player's name from DataStore.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MenuButton : MonoBehaviour, IPointerClickHandler
{
	public Action clickHandler;
	public GameObject UserMenu;
	public Text PlayerNameText;
	
	public void OnPointerClick(PointerEventData data)
	{
		if (null != clickHandler)
		{
			clickHandler();
		}
		UserMenu.SetActive(true);
		PlayerNameText.text = DataStore.player.name;
	}
}
