/*
 * A singleton owns every top bar variant: the sub-page bars, the main-page bar and an empty bar,
 * with one shown at a time. changeLayer, changeToGameLayer and changeToEmptyLayer choose the
 * visible bar, and performChange animates whichever bar matches the current page. updateCurrency
 * writes the coin or point balance and its icon into the selected sub bar and the main bar.
 * currentLayerIndex links these calls, so it must point at a valid sub bar before updateCurrency
 * or performChange runs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;

public class TopBarManager : MonoBehaviour 
{
	private static TopBarManager instance = null;

	public static TopBarManager Instance {
		get {return instance;}
	}

	public TopSubBarUI[] subLayBars;
	public TopBarMain mainPageBar;
	public TopSubBarUI emptyPageBar;

	public 	RectTransform BG_RectTransform;
	
	public	int		currentLayerIndex = -1;
	
	[Header("CurrencyIcons")]
	public Sprite spriteIconCoin;
	public Sprite spriteIaconIntegral;
	
	public GameObject		maskGO;

	public GameObject currentLayerCoinGO;

	void Awake()
	{
		instance = this;
	}

	void OnEnable()
	{
		// Resetting to layer 0 on every enable sets currentLayerIndex before the next line reads
		// it.
		changeLayer(0);
		var topSubBar = subLayBars[currentLayerIndex];
		topSubBar.performIn ();
		setMask(false);
	}

	void OnDestroy()
	{
		instance = null;
	}

	public void performChange(bool isIn = false)
	{
		if (PageManager.Instance.isInPage(PageName.main)) {
			if(isIn)
				mainPageBar.performIn();
			else
				mainPageBar.performOut();
		} else if (PageManager.Instance.isInPage(PageName.replay)) {
			if(isIn)
				emptyPageBar.performIn();
			else
				emptyPageBar.performOut();
		} else {
			var topSubBar = subLayBars[currentLayerIndex];
			if(isIn)
				topSubBar.performIn ();
			else
				topSubBar.performOut ();
		}
	}
	
	public void changeLayer(int idx)
	{
		if(idx < 0)
		{
			Debug.LogError("change TopBar layer failed, idx: " + idx);
			return;
		}
		if(0 < subLayBars.Length)
		{
			// Too-large indexes clamp to the last bar: with 3 bars, idx 5 selects bar 2. With an
			// empty array, currentLayerIndex is left unchanged.
			idx = Mathf.Min(idx, subLayBars.Length-1);
			for(var i=0;i<subLayBars.Length;++i)
			{
				subLayBars[i].gameObject.SetActive(idx == i);
				if(idx == i) {
					currentLayerIndex = i;
					currentLayerCoinGO = subLayBars[i].currencyIcon.gameObject;
					updateCurrency();
				}
			}
		}
		emptyPageBar.gameObject.SetActive(false);
		mainPageBar.gameObject.SetActive(false);
	}

	public void changeToGameLayer()
	{
		emptyPageBar.gameObject.SetActive(false);
		mainPageBar.gameObject.SetActive(true);
		for(var i=0;i<subLayBars.Length;++i)
		{
			subLayBars[i].gameObject.SetActive(false);
		}

		updateCurrency();
	}

	public void changeToEmptyLayer()
	{
		emptyPageBar.gameObject.SetActive(true);
		mainPageBar.gameObject.SetActive(false);
		for(var i=0;i<subLayBars.Length;++i)
		{
			subLayBars[i].gameObject.SetActive(false);
		}
	}

	public void updateCurrency()
	{
		var currency = CurrencyKind.Coin;
		// Only the exchange page shows points; every other page, and a missing PageManager, shows
		// coins.
		if (null != PageManager.Instance && PageManager.Instance.isInPage (PageName.exchange)) {
			currency = CurrencyKind.Integral;
		} else {
			currency = CurrencyKind.Coin;
		}

		var count = 0;
		var icon = spriteIconCoin;
		switch (currency) 
		{
			case CurrencyKind.Coin: 
			{
				count = DataStore.player.coin;
				icon = spriteIconCoin;
			}
				break;
			case CurrencyKind.Integral:
			{
				count = DataStore.player.integral;
				icon = spriteIaconIntegral;
			}
				break;
		}

		var texCoin = (count > 0) ? count.ToString("#,#", CultureInfo.InvariantCulture) : "0";
		
		var topSubBar = subLayBars[currentLayerIndex];
		topSubBar.updateInviteRedPoint ();

		topSubBar.coin.text = texCoin;
		topSubBar.currencyIcon.sprite = icon;

		if(AppManager.isSimplify) {
			topSubBar.buttonPayment.gameObject.SetActive(false);
		}
		else {
			// The payment button shows only while coins are displayed.
			topSubBar.buttonPayment.gameObject.SetActive(currency == CurrencyKind.Coin);
		}
		
		// The main bar receives the same balance text.
		mainPageBar.textUserCoin.text = texCoin;
	}
	
	public void updateTopArcade()
	{
		mainPageBar.textArcade.text = DataStore.player.currentArcadeId.ToString();
	}
	
	public void setMask(bool show)
	{
		maskGO.SetActive(show);
	}
}
