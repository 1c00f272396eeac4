/*
 * Builds a pop-up list for choosing a city from a byte-keyed name table and mirrors the choice
 * into the ShopUI on the root. setup must run before show, because it stores the root, the label
 * and the table, and writes the current city's name into the label. The first show creates the
 * pop-up with one option per table entry and checks the entry that matches ShopUI.city; later
 * calls only reactivate it. Picking a different option moves the check mark, updates the label and
 * ShopUI, calls cityChange, raises notifyOptionChanged and hides the pop-up.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class City {

	public event System.Action<byte> notifyOptionChanged;

	public Transform optionRoot;
	private ButtonBase cancelButton;
	private ButtonBase closeButton;
	private Transform root;
	private GameObject ui;

	private Dictionary<byte,string> dataSet;
	private CityOption currentOption;
	private Text optionText;
	
	private GameObject uiPrefab;
	private GameObject optionPrefab;
	
	private bool isCreate;
	
	public City(GameObject uiPrefab, GameObject optionPrefab)
	{
		this.uiPrefab = uiPrefab;
		this.optionPrefab = optionPrefab;
	}
	
	public void setup(Transform root,Text optionText,Dictionary<byte, string> dataSet)
	{
		this.root = root;
		this.dataSet = dataSet;
		this.optionText = optionText;
		ShopUI shopUI = root.GetComponent<ShopUI>();
		// Throws if the ShopUI's current city has no entry in dataSet.
		optionText.text = dataSet[(byte)shopUI.city];
	}
	
	private void createUI()
	{
		loadAndInstantiate();
		bindButton();

	}
	
	private void loadAndInstantiate()
	{
		ui = GameObject.Instantiate(uiPrefab);
		ui.transform.SetParent(root, false);

		optionRoot = ui.transform.Find("CityBody/CityGridBg/CityScrollRect/CityGrid");

		cancelButton = ui.transform.Find("CityBody/cancelButton").GetComponent<ButtonBase>();
		cancelButton.isCancel = true;
		closeButton = ui.GetComponent<ButtonBase>();
		closeButton.isCancel = true;

		ShopUI shopUI = root.GetComponent<ShopUI>();

		// This local shadows the field, and the field is assigned only after every option exists.
		CityOption currentOption = null;
		foreach (KeyValuePair< byte, string > pair in dataSet)
		{
			CityOption newOption = createOption(optionPrefab,pair.Key,pair.Value);
			if(newOption.option == shopUI.city)
			{
				currentOption = newOption;
				newOption.CheckMark.SetActive(true);
			}
			else
			{
				newOption.CheckMark.SetActive(false);
			}
		}
		this.currentOption = currentOption;
	}

	private void bindButton()
	{

		cancelButton.clickHandler = onClose;
		closeButton.clickHandler = onClose;
	}

	private CityOption createOption(GameObject prefab,byte option,string name)
	{
		GameObject newObj = GameObject.Instantiate(prefab);
		newObj.transform.SetParent(optionRoot, false);
		
		CityOption optionButton = newObj.GetComponent<CityOption>();
		optionButton.option = option;
		optionButton.optionName = name;


		// The lambda captures this option, so each button passes itself to onOptionSelected when
		// clicked.
		optionButton.clickHandler = (() => onOptionSelected(optionButton));
		return optionButton;
	}

	private void onOptionSelected(CityOption optionButton)
	{
		// Choosing the option that is already selected only closes the pop-up, with no update or
		// event.
		if (currentOption.option != optionButton.option)
		{
			currentOption.CheckMark.SetActive(false);
			currentOption = optionButton;
			currentOption.CheckMark.SetActive(true);
			optionText.text = currentOption.optionName;

			ShopUI shopUI = root.GetComponent<ShopUI>();
			shopUI.city = currentOption.option;
			shopUI.cityChange();

			if(null != notifyOptionChanged)
				notifyOptionChanged(currentOption.option);
			hide();
		}
		else
		{
			hide();
		}
		
	}
	
	private void onClose()
	{
		hide();
	}
	
	private void hide()
	{
		// Before the first show there is no ui, so hide does nothing.
		if( null != ui )
		{
			ui.GetComponent<PopUpEffect>().closeUI(false);
		}
	}
	
	public void show()
	{
		if(null == ui)
		{
			createUI();
		}
		ui.SetActive(true);

	}
}
