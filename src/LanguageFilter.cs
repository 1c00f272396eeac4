/*
 * A language picker popup. setup labels the button with the saved language, and the first show
 * builds one option per dataSet entry under optionRoot before activating uiPrefab. Picking a
 * different option moves the check mark and stores the choice in Preferences.language. It then
 * reloads language data, reveals restartAPP and hides the popup. Picking the current option only
 * hides the popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class LanguageFilter
{
	public Transform optionRoot;
	private Dictionary<byte, string> dataSet;
	private LanguageFilterOption currentOption;
	private Text optionText;
	public GameObject uiPrefab;
	public RectTransform restartAPP;
	public GameObject optionPrefab;
	private bool isCreate = false;
	
	public event Action<byte> notifyOptionChanged;
	
	public void setup(Transform root, Text optionText, Dictionary<byte, string> dataSet)
	{
		this.dataSet = dataSet;
		this.optionText = optionText;

		// If no key equals Preferences.language, the label keeps whatever text it already had.
		foreach(byte index in dataSet.Keys)
		{
			if(index == Preferences.language)
			{
				optionText.text = dataSet[index];
			}
		}
	}
	
	private void createUI()
	{
		loadAndInstantiate();
	}

	private void loadAndInstantiate()
	{
		bool first = true;
		LanguageFilterOption firstOption = null;
		foreach(KeyValuePair<byte,string> data in dataSet)
		{
			LanguageFilterOption option = createOption(optionPrefab, data.Key, data.Value);
			if(first)
			{
				first = false;
				firstOption = option;
			}
			// Only the entry whose key matches the saved language starts checked; all others are
			// cleared.
			if(data.Key == Preferences.language)
			{
				currentOption = option;
				currentOption.CheckMark.SetActive(true);
			}
			else
			{
				option.CheckMark.SetActive(false);
			}
		}
		// When no key matches, the first created entry becomes checked, so dataSet needs at least
		// one entry here.
		if(null == currentOption)
		{
			currentOption = firstOption;
			currentOption.CheckMark.SetActive(true);
		}
		
		// This prevents later show calls from instantiating the options again.
		isCreate = true;
	}
	
	private LanguageFilterOption createOption(GameObject prefab, byte option, string name)
	{
		GameObject ins = GameObject.Instantiate(prefab);
		ins.transform.SetParent(optionRoot, false);
		LanguageFilterOption optionButton = ins.GetComponent<LanguageFilterOption>();
		optionButton.option = option;
		optionButton.optionName = name;
		// The lambda captures this particular button, so a click reports exactly which option was
		// pressed.
		optionButton.clickHandler = () => {onOptionSelected(optionButton);};
		return optionButton;
	}
	
	private void onOptionSelected(LanguageFilterOption optionButton)
	{
		// Options are compared by their byte value, not by object identity.
		if(currentOption.option != optionButton.option)
		{
			currentOption.CheckMark.SetActive(false);
			currentOption = optionButton;
			currentOption.CheckMark.SetActive(true);
			optionText.text = currentOption.optionName;
			Preferences.language = currentOption.option;
			LanguageService.Instance.setupLanguageData().forget ();
			// restartAPP is only shown after a real language change, never when the current option
			// is picked again.
			restartAPP.gameObject.SetActive(true);
			hide();
		}
		else
		{
			hide();
		}
	}
	
	private void hide()
	{
		if (null != uiPrefab)
		{
			uiPrefab.SetActive(false);
		}
	}

	public void show()
	{
		// The options are built once, on the first show, because setup does not create them.
		if (false == isCreate)
		{
			createUI();
		}
		uiPrefab.SetActive(true);
	}
}
