/*
 * Sets up the toolbar. CreateVerticalToolBar stores the root and builds the model and kind filters
 * from localized option lists. It registers them as groups 0 and 1 in a FilterManager whose change
 * event goes to the caller. It then gives each button its action, keeps visible only the buttons
 * that received one, and loads the header image when a head URL is saved. createFilter sets each
 * Filter up under uiRoot, so uiRoot must be assigned before the init methods run.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class ToolBarManager : MonoBehaviour 
{
	public GameObject filterUiPrefab;
	public GameObject filterOptionPrefab;

	public FilterButton modelFilterButton;
	public Text modelFilterButtonText;
	
	public FilterButton kindFilterButton;
	public Text kindFilterButtonText;

	public ButtonBase StoreButton;
	public ButtonBase RankingButton;
	public ButtonBase SwopButton;
	public ButtonBase ShopButton;
	public ButtonBase MailButton;
	public ButtonBase UserSettingButton;
	public ButtonBase ActivityButton;
	public ButtonBase MainFunctionButton;
	public UrlImage headerImage;

	

	private Transform uiRoot;

	private FilterManager filterGroup;


	/// <summary>
	/// Creates the filter.
	/// </summary>
	/// <returns>The filter.</returns>
	/// <param name="button">Button.</param>
	/// <param name="optionTxtName">Option text name.</param>
	/// <param name="dataSet">Data set.</param>
	/// <param name="filterType">Filter type.</param>
	private Filter createFilter(FilterButton button, Text optionTxtName, Dictionary<byte, string> dataSet, byte filterType)
	{
		// If the button is missing, the method logs and returns null, and that null is what gets
		// passed to addGroup.
		if (null != button)
		{
			Filter filter = new Filter(filterUiPrefab, filterOptionPrefab,filterType);
			button.bindFilter(filter);
			// The filter is bound to its button first, then set up under uiRoot with the button's
			// label and option list.
			filter.setup(uiRoot.transform, optionTxtName, dataSet);
			return filter;
		}
		Debug.Log("filterButton obj null");
		return null;
	}
	
	private Filter initModelFilter()
	{
		Dictionary<byte, string> dataSet = new Dictionary<byte, string>();
		// Each key is the option byte the filter reports through its group, and each label is
		// looked up from LanguageService by key.
		dataSet.Add(0, LanguageService.Instance.getFromFile("FILTER_MODE_ALL_MACHINE", "所有机台") );
		dataSet.Add(1, LanguageService.Instance.getFromFile("FILTER_MODE_WWG", "夹娃娃机") );
		dataSet.Add(2, LanguageService.Instance.getFromFile("FILTER_MODE_CUT_MACHINE", "Error") );
		dataSet.Add(3, LanguageService.Instance.getFromFile("FILTER_MODE_PUSH_COIN_MACHINE", "Error") );
		return createFilter(modelFilterButton, modelFilterButtonText, dataSet, 0);
	}
	
	private Filter initKindFilter()
	{
		Dictionary<byte, string> dataSet = new Dictionary<byte, string>();
		dataSet.Add(0, LanguageService.Instance.getFromFile("FILTER_KIND_ALL_PRODUCT", "所有商品") );
		dataSet.Add(1, LanguageService.Instance.getFromFile("FILTER_KIND_DOLL", "玩偶") );
		// Key 3 is added before key 2; the reported values come from the keys, not from the order
		// of insertion.
		dataSet.Add(3, LanguageService.Instance.getFromFile("FILTER_KIND_GROCERIES", "日用杂货") );
		dataSet.Add(2, LanguageService.Instance.getFromFile("FILTER_KIND_3C", "3C") );
		return createFilter(kindFilterButton, kindFilterButtonText, dataSet, 1);
	}


	/// <summary>
	/// Creates the vertical tool bar.
	/// </summary>
	/// <param name="root">Root.</param>
	/// <param name="onFilterValueChanged">On filter value changed.</param>
	/// <param name="StoreButtonAction">Store button action.</param>
	/// <param name="RankingButtonAction">Ranking button action.</param>
	/// <param name="SwopButtonAction">Swop button action.</param>
	/// <param name="ShopButtonAction">Shop button action.</param>
	/// <param name="MailButtonAction">Mail button action.</param>
	/// <param name="SettingButtonAction">Setting button action.</param>
	/// <param name="ActivityButtonAction">Activity button action.</param>
	public void CreateVerticalToolBar(Transform root, Action<Dictionary<byte, byte>> onFilterValueChanged
	                                 ,Action StoreButtonAction
	                                 ,Action RankingButtonAction
	                                 ,Action SwopButtonAction
	                                 ,Action ShopButtonAction, Action MailButtonAction, Action SettingButtonAction, Action ActivityButtonAction)
	{
		uiRoot = root;
		// Group kinds 0 and 1 match the filterType passed to the model and kind filters.
		filterGroup = new FilterManager();
		filterGroup.addGroup(0, initModelFilter());
		filterGroup.addGroup(1, initKindFilter());
		filterGroup.notifyFilterChanged += onFilterValueChanged;

		// A null action clears the handler and also hides the button, so passing null removes that
		// button from the bar.
		StoreButton.clickHandler = StoreButtonAction;
		StoreButton.gameObject.SetActive(!( null == StoreButtonAction ));
		RankingButton.clickHandler = RankingButtonAction;
		RankingButton.gameObject.SetActive(!( null == RankingButtonAction ));
		SwopButton.clickHandler = SwopButtonAction;
		SwopButton.gameObject.SetActive(!( null == SwopButtonAction ));
		ShopButton.clickHandler = ShopButtonAction;
		ShopButton.gameObject.SetActive(!( null == ShopButtonAction ));
		MailButton.clickHandler = MailButtonAction;
		MailButton.gameObject.SetActive(!( null == MailButtonAction ));
		UserSettingButton.clickHandler = SettingButtonAction;
		UserSettingButton.gameObject.SetActive(!( null == SettingButtonAction ));
		ActivityButton.clickHandler = ActivityButtonAction;
		ActivityButton.gameObject.SetActive(!( null == ActivityButtonAction ));

		// An empty headUrl means no header image is requested.
		if(string.Empty != Preferences.headUrl)
		{
			Debug.LogWarning("set Head Url: " + Preferences.headUrl);
			headerImage.setUrl(Preferences.headUrl, false);
		}
	}

	void Awake(){
	}
}
