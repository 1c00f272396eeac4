/*
 * A single-choice sort popup. setup stores the root, the label and the data, then sets the label's
 * starting text. The first show instantiates uiPrefab under root, finds its parts by child path,
 * creates one SortOption per dataSet entry and sets both the cancel button and the backdrop to
 * close the popup. Picking a different option moves the check mark, updates the label and raises
 * notifyOptionChanged with the option byte. Every pick closes the popup. The name of the label's
 * GameObject selects the mode: send way, tied to the root's ShopUI; time sort; or a default list.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class Sort 
{
	private Transform root;
	private GameObject ui;
	public Transform optionRoot;
	private ButtonBase cancelButton;
	private ButtonBase closeButton;
	private Text sortTitle;
	private RectTransform FilterUiBg;

	private Dictionary<byte, string> dataSet;
	private SortOption currentOption;
	private Text optionText;
	private string filterText;
	private GameObject uiPrefab;
	private GameObject optionPrefab;

	public event Action<byte> notifyOptionChanged;
	
	public Sort(GameObject uiPrefab,GameObject optionPrefab)
	{
		this.uiPrefab = uiPrefab;
		this.optionPrefab = optionPrefab;
	}

	public void setup(Transform root, Text optionText, Dictionary<byte, string> dataSet)
	{
		this.root = root;
		this.dataSet = dataSet;
		this.optionText = optionText;
		// In send way mode the label shows the ShopUI's current sendWay, so that value must be a
		// key of dataSet.
		if(optionText.name == "SendWayText")
		{
			ShopUI shopUI = this.root.GetComponent<ShopUI>();
			optionText.text = dataSet[(byte)shopUI.sendWay];
			filterText = optionText.name;
		}
		else if(optionText.name == "TimeSortButtonTxt")
		{
			// In time sort mode the label text passed in is left unchanged.
			filterText = optionText.name;
		}
		else
		{
			// Any other list labels itself with the entry keyed 0, so dataSet needs key 0.
			optionText.text = dataSet[0];
		}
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
		// These child paths must exist in uiPrefab; otherwise the following GetComponent calls
		// have nothing to act on.
		optionRoot = ui.transform.Find("SortBody/sortGrid");
		cancelButton = ui.transform.Find("SortBody/cancelButton").GetComponent<ButtonBase>();
		cancelButton.isCancel = true;
		sortTitle = ui.transform.Find("SortBody/titleText").GetComponent<Text>();
		closeButton = ui.GetComponent<ButtonBase>();
		closeButton.isCancel = true;
 
		// If no case matches, the title keeps the text from the prefab.
		if(filterText == "SendWayText")
		{
			sortTitle.text = LanguageService.Instance.getFromFile("SHOP_FILTER_TITLE", "选择寄送方式");
		}
		else if(filterText == "TimeSortButtonTxt")
		{
			sortTitle.text = LanguageService.Instance.getFromFile("SWOP_FILTER_TITLE", "选择寄送方式");
		}
		else if(this.root.GetComponent<SwopUI>() != null)
		{
			sortTitle.text = LanguageService.Instance.getFromFile("SWOP_FILTER_TITLE", "选择寄送方式");
		}

		SortOption checkedOption = null;
		foreach(KeyValuePair<byte, string> data in dataSet)
		{
			SortOption newOption = createOption(optionPrefab, data.Key, data.Value);
			// The send way starts at the shop's own; other lists at their first entry.
			if(null == checkedOption || (filterText == "SendWayText" && data.Key == root.GetComponent<ShopUI>().sendWay))
			{
				// This removes the default mark when the shop's send way turns up later in the
				// list. For example, with keys 0, 1 and 2 and a sendWay of 2, key 0 is marked
				// first, then key 2 takes the mark and key 0 is cleared.
				if(null != checkedOption) checkedOption.CheckMark.SetActive(false);
				checkedOption = newOption;
				newOption.CheckMark.SetActive(true);
			}
			else 
			{
				newOption.CheckMark.SetActive(false);
			}
		}
		// With an empty dataSet, currentOption stays null.
		currentOption = checkedOption;
		
		// This refreshes canvas layout so the new option rows are laid out before the background
		// RectTransform is read.
		UnityEngine.Canvas.ForceUpdateCanvases();
		FilterUiBg = ui.transform.Find("SortBody/SortUIBg").GetComponent<RectTransform>();
	}
		
	private void bindButton()
	{
		// Cancel and the backdrop both close the popup without changing the selection.
		cancelButton.clickHandler = onClose;
		closeButton.clickHandler = onClose;
	}

	private SortOption createOption(GameObject prefab, byte option, string name)
	{
		GameObject newObj = GameObject.Instantiate(prefab);
		newObj.transform.SetParent(optionRoot, false);
		SortOption optionButton = newObj.GetComponent<SortOption>();
		optionButton.option = option;
		optionButton.optionName = name;
		optionButton.clickHandler = () => {onOptionSelected(optionButton);};
		return optionButton;
	}
	
	private void onOptionSelected(SortOption optionButton)
	{
		// Picking the option that is already checked only closes the popup and raises no event.
		if(currentOption.option != optionButton.option)
		{
			currentOption.CheckMark.SetActive(false);
			currentOption = optionButton;
			currentOption.CheckMark.SetActive(true);
			optionText.text = currentOption.optionName;
			if (null != notifyOptionChanged)
			{
				notifyOptionChanged(currentOption.option);
			}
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
		if (null != ui)
		{
			// Closing goes through the popup's PopUpEffect, so ui must carry that component.
			ui.GetComponent<PopUpEffect>().closeUI(false);
		}
	}
	
	public void show()
	{
		// ui is null only until the first show, so the popup is built once and reused after that.
		if (null == ui)
		{
			createUI();
		}
		ui.SetActive(true);
	}
}
