/*
 * Runs the shop's shipping screen. It loads the player's cart and saved delivery details from
 * ServerProxy, shows the cart in a recycled scroll list, and lets the player sort it, pick a
 * delivery method and region, and send the selected items. Start wires every button, input field
 * and picker, then fires the two async loads, whose results fill the cart lists and the send
 * fields. Sorting runs through mergeSort, whose comparison reads the shared timeSort field, so
 * timeSort must be set before any sort. cityChange fetches the freight, which callShopSend and
 * confirmSendInfo check against the player's coins before sendListToServer submits the order and
 * reloads both lists.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class ShopUI : MonoBehaviour
{
	//UI element
	public GameObject sortUiPrefab;
	public GameObject sortOptionPrefab;
	public GameObject cityUiPrefab;
	public GameObject cityOptionPrefab;

	public SortButton timeSortButton;
	public Text timeSortOptionText;

	public SortButton chooseSendButton;
	public Text chooseSendOptionText;

	public CityButton cityChooseButton;
	public Text cityChooseText;

	public Text SelectProductNumText1;
	public Text SelectProductNumText2;
	public Text ChooseCount;
	public Text shippingPriceText;
	public Text shippingPriceInSendText;
	public Text noProduct;
	public Text moneyText;
	public Text monetTextInSend;

	public Image coinImg;
	public Image showSendCoinImg;

	//var
	public List<ShopProductInfo> cartList = new List<ShopProductInfo>();
	/// <summary>
	/// Holds the same items as cartList, which keeps the load order, but in the current sort order.
	/// The scroll cells index into this list, so scrollRect.totalCount must be reset whenever it is
	/// replaced.
	/// </summary>
	public List<ShopProductInfo> cartFilterList = new List<ShopProductInfo>();
	/// <summary>
	/// Ids passed to the shipping-price and send calls; this class only reads it.
	/// </summary>
	public List<string> cartId = new List<string>();
	public List<string> go = new List<string>();
	/// <summary>
	/// Count of chosen items. Zero blocks the send panel in callShopSend, and a successful send
	/// resets it to zero.
	/// </summary>
	public int SelectProductNum = 0;


	//other info
	public Toggle shopActivity;
	public Toggle tooBig;
	public Toggle tooHeavy;
	public Toggle differentWay;
	public Toggle needMoreBox;
	/// <summary>
	/// Shipping cost in coins from the last cityChange. It is compared with the player's coins
	/// before the send panel opens and again before submitting, and it is sent with the order.
	/// </summary>
	public int Frieght = 0;

	//filter
	public SortManager SortGroup;
	public CityManager CityGroup;


	//close button
	public ButtonBase ShopToSwopButton;
	public ButtonBase CloseShopButton;
	public ButtonBase ShippingKeepInfoButton;
	public ButtonBase ShopSendButton;

	public ButtonBase CloseShipKeepButton;
	public ButtonBase CloseShopSendButton;
	public ButtonBase ShippingPriceInfoButton;
	public ButtonBase CloseShippingPriceInfoButton;
	public ButtonBase ShopSendToServerButton;
	public ButtonBase CloseNotDoneYetButton;

	public ButtonBase CloseShipKeepScreen;
	public ButtonBase CloseShippingPriceScreen;
	public ButtonBase CloseShopSendScreen;
	public ButtonBase CloseNotDoneYetScreen;

	public ButtonBase gotoStoreButton;
	public ButtonBase closeNoEnoughCoinScreen;
	public ButtonBase closeNoEnoughCoinButton;


	public RectTransform ShopKeepFeelRuleInfo;
	public RectTransform ShopSend;
	public RectTransform ShippingPriceInfo;
	public RectTransform NotDoneYet;
	public RectTransform noEnoughCoinScreen;


	//user send info
	public Text RecipientName;
	public Text PhoneNumber;
	public Text EmailText;
	public Text AddressText;

	/// <summary>
	/// sendWay and city start from the saved send info and are sent with the order; city is also
	/// the key passed to getShippingPrice.
	/// </summary>
	public int sendWay = 0;
	public int city = 0;
	/// <summary>
	/// Sent with the order. cityChange sets it to 1 when the price reply's third item is 1, and to
	/// 0 otherwise.
	/// </summary>
	public int activeReason = 0;

	public InputField recipientInput;
	public InputField phoneInput;
	public InputField emailInput;
	public InputField addressInput;

	public string recipientNameToSend;
	public string phoneNumberToSend;
	public string emailToSend;
	public string addressToSend;

	//sort season
	public int timeSort = 0;

	//Scroll
	public UnityEngine.UI.LoopVerticalScrollRect scrollRect;

	// Start is called before the first frame update
	public void Start()
	{
		//close setting
		gameObject.GetComponent<ButtonBase> ().clickHandler = onCloseShopButtonClick;
		gameObject.GetComponent<ButtonBase> ().isCancel = true;

		// Each popup panel's root ButtonBase is fetched and given the same close handler as its
		// close button, so a click on the panel itself closes it.
		CloseShipKeepScreen = ShopKeepFeelRuleInfo.GetComponent<ButtonBase>();
		CloseShipKeepScreen.clickHandler = closeShopShipKeepRule;
		CloseShipKeepScreen.isCancel = true;

		CloseShippingPriceScreen = ShippingPriceInfo.GetComponent<ButtonBase>();
		CloseShippingPriceScreen.clickHandler = closeShippingPriceInfo;
		CloseShippingPriceScreen.isCancel = true;

		CloseShopSendScreen = ShopSend.GetComponent<ButtonBase>();
		CloseShopSendScreen.clickHandler = closeShopSend;
		CloseShopSendScreen.isCancel = true;

		CloseNotDoneYetScreen = NotDoneYet.GetComponent<ButtonBase>();
		CloseNotDoneYetScreen.clickHandler = closeNotDoneYet;
		CloseNotDoneYetScreen.isCancel = true;


		ShopToSwopButton.clickHandler = shopGoToSwop;

		CloseShopButton.clickHandler = onCloseShopButtonClick;
		CloseShopButton.isCancel = true;

		ShippingKeepInfoButton.clickHandler = showShopShipKeepRule;

		ShopSendButton.clickHandler = callShopSend;
		ShopSendButton.isSpecial = true;


		CloseShopSendButton.clickHandler = closeShopSend;
		CloseShopSendButton.isCancel = true;

		CloseShipKeepButton.clickHandler = closeShopShipKeepRule;
		CloseShipKeepButton.isCancel = true;

		ShippingPriceInfoButton.clickHandler = showShippingPriceInfo;

		CloseShippingPriceInfoButton.clickHandler = closeShippingPriceInfo;
		CloseShippingPriceInfoButton.isCancel = true;

		CloseNotDoneYetButton.clickHandler = closeNotDoneYet;
		CloseNotDoneYetButton.isCancel = true;
		
		gotoStoreButton.clickHandler = goToStore;
		gotoStoreButton.isSpecial = true;

		closeNoEnoughCoinButton.clickHandler = closeNoEnoughScreen;
		closeNoEnoughCoinButton.isCancel = true;

		closeNoEnoughCoinScreen.clickHandler  = closeNoEnoughScreen;
		closeNoEnoughCoinScreen.isCancel = true;

		ShopSendToServerButton.clickHandler = confirmSendInfo;
		ShopSendToServerButton.isSpecial = true;

		// other setting
		shippingPriceText.text = "0";
		// Start from a zero coin freight with the alternative money text hidden; cityChange
		// switches these again once a price arrives.
		shippingPriceInSendText.text = "0";

		coinImg.gameObject.SetActive(true);
		showSendCoinImg.gameObject.SetActive(true);

		moneyText.gameObject.SetActive(false);
		monetTextInSend.gameObject.SetActive(false);

		shippingPriceText.gameObject.SetActive(true);
		shippingPriceInSendText.gameObject.SetActive(true);

		tooBig.isOn = false;
		tooHeavy.isOn = false;
		shopActivity.isOn = false;
		differentWay.isOn = false;
		needMoreBox.isOn = false;
		Frieght = 0;
		activeReason = 0;

		// Shows the cart count over the fixed 400; requestCartList rewrites it with the real
		// count.
		ChooseCount.text = "0/400";

		SelectProductNumText1.text = "0";

		recipientInput.keyboardType = TouchScreenKeyboardType.Default;
		phoneInput.keyboardType = TouchScreenKeyboardType.PhonePad;
		emailInput.keyboardType = TouchScreenKeyboardType.EmailAddress;
		addressInput.keyboardType = TouchScreenKeyboardType.Default;

		// Each field copies its text into the matching send string when editing ends.
		// inputValueChange ignores empty text, so clearing a field keeps the previous value.
		recipientInput.onEndEdit.AddListener((string a) => { inputValueChange(ref recipientNameToSend, recipientInput.text); });
		phoneInput.onEndEdit.AddListener((string a) => { inputValueChange(ref phoneNumberToSend, phoneInput.text); });
		emailInput.onEndEdit.AddListener((string a) => { inputValueChange(ref emailToSend, emailInput.text); });
		addressInput.onEndEdit.AddListener((string a) => { inputValueChange(ref addressToSend, addressInput.text); });

		// Both calls are async void and return at their first await, so Start carries on before
		// the cart or the send info arrives.
		requestCartList();
		requestSendInfo();

		// The scroll list calls setShopProductInfo for each visible cell, passing the cell's index
		// into cartFilterList.
		scrollRect.setNewItemData = setShopProductInfo;

		// Group ids 0 and 1 become the keys of the dictionary passed to onSortValueChanged, which
		// reads key 0 as the sort choice and key 1 as the send way.
		SortGroup = new SortManager();
		SortGroup.addGroup(0, initSortScreen());
		SortGroup.addGroup(1, initSendWayScreen());
		SortGroup.notifyFilterChanged += onSortValueChanged;
	}

	
	/// <summary>
	/// On success, replaces both lists with the server's cart; a null reply leaves the current
	/// lists and screen untouched. The filtered copy is sorted with the current timeSort before the
	/// scroll list is refilled, so a reload keeps the chosen order.
	/// </summary>
	public async void requestCartList()
	{
		ShopProductInfo[] list = await ServerProxy.getShipperList();
		if (null != list)
		{
			cartList = new List<ShopProductInfo>();
			cartFilterList = new List<ShopProductInfo>();
			cartList.Clear();
			cartFilterList.Clear();

			for (int i = 0; i < list.Length; i++)
			{
				cartList.Add(list[i]);
				cartFilterList.Add(list[i]);
			}
			// An empty cart shows the no-product message; otherwise the message is hidden.
			if(cartList.Count == 0)
            {
				noProduct.gameObject.SetActive(true);
            }
			else
            {
				noProduct.gameObject.SetActive(false);
			}
			ChooseCount.text = cartList.Count.ToString() + "/400";
			cartFilterList = mergeSort(cartFilterList);
			// merge sorts case 3 by price ascending, so reversing gives the high-to-low order.
			if (timeSort == 3)
			{
				cartFilterList.Reverse();
			}

			scrollRect.totalCount = cartFilterList.Count;
			scrollRect.RefillCells();
		}
	}

	/// <summary>
	/// Copies saved delivery details into both the values to send and the display texts; on null
	/// they keep their old values. The city picker is built only once, after the first reply, so it
	/// exists only after this await completes.
	/// </summary>
	public async void requestSendInfo()
	{
		SendInfo sendInfo = await ServerProxy.sendInfoGet();
		if (null != sendInfo)
		{
			recipientNameToSend = sendInfo.name;
			phoneNumberToSend = sendInfo.phone;
			emailToSend = sendInfo.email;
			addressToSend = sendInfo.address;
			sendWay = sendInfo.how;
			city = sendInfo.city;
			RecipientName.text = sendInfo.name;
			PhoneNumber.text = sendInfo.phone;
			EmailText.text = sendInfo.email;
			AddressText.text = sendInfo.address;
		}
		else
		{
			Debug.Log("no SendInfo");
		}
		if (CityGroup == null)
		{
			CityGroup = new CityManager();
			CityGroup.addGroup(0, initCityScreen());
		}
	}


	/// <summary>
	/// Builds one Sort picker from the shared prefabs, binds it to its button and parents it under
	/// this object. When the button is missing it logs and returns null, and addGroup then receives
	/// that null.
	/// </summary>
	private Sort createSort(SortButton button,Text optionTxtName, Dictionary<byte, string> dataSet)
	{
		if (null != button)
		{
			Sort s = new Sort(sortUiPrefab, sortOptionPrefab);
			button.bindSort(s);
			s.setup(this.gameObject.transform, optionTxtName, dataSet);
			return s;
		}
		else
		{
			Debug.Log("filterButton obj null");
			return null;
		}
	}

	/// <summary>
	/// Works like createSort but builds the City picker from its own prefabs.
	/// </summary>
	private City createCity(CityButton button, Text optionTxtName, Dictionary<byte, string> dataSet)
	{
		if (null != button)
		{
			City c = new City(cityUiPrefab, cityOptionPrefab);
			button.bindCity(c);
			c.setup(this.gameObject.transform, optionTxtName, dataSet);
			return c;
		}
		else
		{
			Debug.Log("filterButton obj null");
			return null;
		}
	}

	/// <summary>
	/// Option keys 0 to 3 are the timeSort values that merge handles. Each label comes from
	/// LanguageService, with the given text as fallback.
	/// </summary>
	private Sort initSortScreen()
	{
		Dictionary<byte, string> map = new Dictionary<byte, string>();
		map.Add(0, LanguageService.Instance.getFromFile("SHOP_FILTER_TIMESORT", "时间少到多"));
		map.Add(1, LanguageService.Instance.getFromFile("SHOP_FILTER_SAME_POSITION", "同出货地"));
		map.Add(2, LanguageService.Instance.getFromFile("SHOP_FILTER_PRICE_LOW_TO_HIGH", "价值低到高"));
		map.Add(3, LanguageService.Instance.getFromFile("SHOP_FILTER_PRICE_HIGH_TO_LOW", "价值高到低"));

		return createSort(timeSortButton, timeSortOptionText, map);
	}
	/// <summary>
	/// Option keys 0 to 4 are the sendWay values sent with the order.
	/// </summary>
	private Sort initSendWayScreen()
	{
		Dictionary<byte, string> map = new Dictionary<byte, string>();

		map.Add(0, LanguageService.Instance.getFromFile("SHOP_SENDWAY_HOME_DILIVERY", "物流快递"));
		map.Add(1, LanguageService.Instance.getFromFile("SHOP_SENDWAY_POCKET_MAIL", "邮寄包裹"));
		map.Add(2, LanguageService.Instance.getFromFile("SHOP_SENDWAY_SEVEN", "7-11取货"));
		map.Add(3, LanguageService.Instance.getFromFile("SHOP_SENDWAY_FAMILY_MART", "全家取货"));
		map.Add(4, LanguageService.Instance.getFromFile("SHOP_SENDWAY_HI_LIFE", "莱尔富取货"));


		return createSort(chooseSendButton, chooseSendOptionText, map);
	}

	/// <summary>
	/// Keys are the region ids stored in city and sent to the server. They are not in display
	/// order, and Dictionary.Add throws if a key repeats.
	/// </summary>
	private City initCityScreen()
	{
		Dictionary<byte, string> map = new Dictionary<byte, string>();

		map.Add(11, LanguageService.Instance.getFromFile("HEBEI", "河北省"));
		map.Add(1, LanguageService.Instance.getFromFile("SHANXI", "山西省"));
		map.Add(25, LanguageService.Instance.getFromFile("LIAONING", "辽宁省"));
		map.Add(26, LanguageService.Instance.getFromFile("JILIN", "吉林省"));
		map.Add(27, LanguageService.Instance.getFromFile("HEILONGJIANG", "黑龙江省"));

		map.Add(2, LanguageService.Instance.getFromFile("JIANGSU", "江苏省"));
		map.Add(3, LanguageService.Instance.getFromFile("ZHEJIANG", "浙江省"));
		map.Add(4, LanguageService.Instance.getFromFile("ANHUI", "安徽省"));
		map.Add(5, LanguageService.Instance.getFromFile("FUJIAN", "福建省"));
		map.Add(6, LanguageService.Instance.getFromFile("JIANGXI", "江西省"));
		map.Add(7, LanguageService.Instance.getFromFile("SHANDONG", "山东省"));
		map.Add(8, LanguageService.Instance.getFromFile("HENAN", "河南省"));
		map.Add(9, LanguageService.Instance.getFromFile("HUBEI", "湖北省"));
		map.Add(10, LanguageService.Instance.getFromFile("HUNAN", "湖南省"));
		map.Add(0, LanguageService.Instance.getFromFile("GUANGDONG", "广东省"));
		map.Add(12, LanguageService.Instance.getFromFile("HAINAN", "海南省"));
		map.Add(13, LanguageService.Instance.getFromFile("SICHUAN", "四川省"));
		map.Add(14, LanguageService.Instance.getFromFile("GUIZHU", "贵州省"));
		map.Add(15, LanguageService.Instance.getFromFile("YUNNAN", "云南省"));
		map.Add(16, LanguageService.Instance.getFromFile("SHANNXI", "陕西省"));
		map.Add(30, LanguageService.Instance.getFromFile("GANSU", "甘肃省"));
		map.Add(31, LanguageService.Instance.getFromFile("QINGHAI", "青海省"));
		map.Add(32, LanguageService.Instance.getFromFile("NEIMONGGOL", "内蒙古"));
		map.Add(17, LanguageService.Instance.getFromFile("GUANGXI", "广西"));
		map.Add(28, LanguageService.Instance.getFromFile("XIZANG", "西藏"));
		map.Add(29, LanguageService.Instance.getFromFile("NINGXIA", "宁夏"));
		map.Add(18, LanguageService.Instance.getFromFile("XINJIANG", "新疆"));
		map.Add(19, LanguageService.Instance.getFromFile("BEIJING", "北京市"));
		map.Add(20, LanguageService.Instance.getFromFile("TIANJIN", "天津市"));
		map.Add(21, LanguageService.Instance.getFromFile("SHANGHAI", "上海市"));
		map.Add(22, LanguageService.Instance.getFromFile("CHONGQING", "重庆市"));
		map.Add(23, LanguageService.Instance.getFromFile("HONGKONG", "香港"));
		map.Add(24, LanguageService.Instance.getFromFile("MACAO", "澳门"));

		return createCity(cityChooseButton, cityChooseText, map);
	}

	/// <summary>
	/// Gives the cell a back-reference to this shop and the item at the same index in
	/// cartFilterList, so idx must be below totalCount.
	/// </summary>
	private void setShopProductInfo(GameObject obj, int idx)
	{
		var shopProduct = obj.GetComponent<ShopProduct>();
		shopProduct.shop = this;
		shopProduct.setCartInfo(cartFilterList[idx]);
	}

	/// <summary>
	/// Writes through ref into one of the four send strings; only non-empty text overwrites it.
	/// </summary>
	private void inputValueChange(ref string sendString, string txt)
	{
		if (txt != string.Empty)
		{
			sendString = txt;
		}
	}

	/*** sort season***/
	private void onSortValueChanged(Dictionary<byte, byte> dataSet)
	{
		// Key 0 comes from the sort group and key 1 from the send-way group, as registered in
		// Start; a missing key throws KeyNotFoundException.
		sortFilter(
			dataSet[0],
			dataSet[1]);
	}

	/// <summary>
	/// Acts on one change per call. If only sendWay differs, it is stored without re-sorting. If
	/// only timeSort differs, it is stored first, because merge reads it, and then the list is
	/// re-sorted and the scroll list refilled. When both differ, or neither, nothing is stored.
	/// </summary>
	private void sortFilter(int timeSort, int sendWay)
	{
		if (this.timeSort == timeSort && this.sendWay != sendWay)
		{
			this.sendWay = sendWay;
		}
		else if (this.timeSort != timeSort && this.sendWay == sendWay)
		{
			this.timeSort = timeSort;
			if (timeSort == 0)
			{
				cartFilterList = mergeSort(cartFilterList);
			}
			else if (timeSort == 1)
			{
				cartFilterList = mergeSort(cartFilterList);
			}
			else if (timeSort == 2)
			{
				cartFilterList = mergeSort(cartFilterList);
			}
			else if (timeSort == 3)
			{
				cartFilterList = mergeSort(cartFilterList);
				// Case 3 compares the same way as case 2, so the ascending result is reversed to
				// get high-to-low.
				cartFilterList.Reverse();
			}
			scrollRect.totalCount = cartFilterList.Count;
			scrollRect.RefillCells();
		}

	}

	/// <summary>
	/// Top-down merge sort that copies each half into new lists, so for two or more items the input
	/// list is left unchanged; a list of zero or one item is returned as the same object. Example
	/// by price with timeSort 2: [5,3,8] splits into [5] and [3,8], and merging gives [3,5,8].
	/// </summary>
	public List<ShopProductInfo> mergeSort(List<ShopProductInfo> list)
	{
		if (list.Count < 2)
		{
			return list;
		}

		int mid = list.Count / 2;

		List<ShopProductInfo> left = new List<ShopProductInfo>();
		List<ShopProductInfo> right = new List<ShopProductInfo>();
		for (int i = 0; i < mid; i++)
		{
			left.Add(list[i]);
		}

		for (int i = mid; i < list.Count; i++)
		{
			right.Add(list[i]);
		}

		left = mergeSort(left);
		right = mergeSort(right);

		return merge(left, right);
	}

	/// <summary>
	/// Repeatedly takes the smaller head of left and right, using the comparison chosen by
	/// timeSort, and removes it from its list, so both inputs end up emptied. Whatever remains is
	/// then appended. On a tie the right element goes first. Tracing [5] with [3,8]: 5&lt;3 fails,
	/// so 3 is taken; 5&lt;8, so 5 is taken; then 8 is appended.
	/// </summary>
	public List<ShopProductInfo> merge(List<ShopProductInfo> left, List<ShopProductInfo> right)
	{
		List<ShopProductInfo> newList = new List<ShopProductInfo>();

		// timeSort must be 0 to 3 here, since each pass has to remove one head element for the
		// loop to advance.
		while (left.Count > 0 && right.Count > 0)
		{
			if (timeSort == 0)
			{
				if (left[0].expireTime < right[0].expireTime)
				{
					newList.Add(left[0]);
					left.RemoveAt(0);
				}
				else
				{
					newList.Add(right[0]);
					right.RemoveAt(0);
				}
			}
			else if (timeSort == 1)
			{

				// Ordinal comparison orders addresses by character code, independent of culture.
				if (string.CompareOrdinal(left[0].address, right[0].address) < 0)
				{
					newList.Add(left[0]);
					left.RemoveAt(0);
				}
				else
				{
					newList.Add(right[0]);
					right.RemoveAt(0);
				}
			}
			else if (timeSort == 2)
			{
				if (left[0].price < right[0].price)
				{
					newList.Add(left[0]);
					left.RemoveAt(0);
				}
				else
				{
					newList.Add(right[0]);
					right.RemoveAt(0);
				}
			}
			else if (timeSort == 3)
			{
				if (left[0].price < right[0].price)
				{
					newList.Add(left[0]);
					left.RemoveAt(0);
				}
				else
				{
					newList.Add(right[0]);
					right.RemoveAt(0);
				}
			}
		}

		// At most one of the two lists still holds items here, and they are already in order.
		if (left.Count > 0)
		{
			for (int i = 0; i < left.Count; i++)
			{
				newList.Add(left[i]);
			}
		}

		if (right.Count > 0)
		{
			for (int j = 0; j < right.Count; j++)
			{
				newList.Add(right[j]);
			}
		}

		return newList;
	}
	/***end***/
	private void onCloseShopButtonClick()
    {
		// Asks BarMessage to refresh the shop count, then closes this screen through its
		// PopUpEffect with true; the popups below pass false.
		BarMessage.Instance.requestShopCount();

		gameObject.GetComponent<PopUpEffect>().closeUI(true);

	}

	/// <summary>
	/// Switches to the swop view through RoomClowManager, then closes the shop.
	/// </summary>
	private void shopGoToSwop()
    {
		RoomClowManager.Instance.onSwopClick();
		onCloseShopButtonClick();
	}
	private void showShopShipKeepRule()
	{
		ShopKeepFeelRuleInfo.gameObject.SetActive(true);
	}

	private void closeShopShipKeepRule()
	{
		ShopKeepFeelRuleInfo.GetComponent<PopUpEffect>().closeUI(false);
	}

	private void showShippingPriceInfo()
	{
		ShippingPriceInfo.gameObject.SetActive(true);
	}

	private void closeShippingPriceInfo()
	{
		ShippingPriceInfo.GetComponent<PopUpEffect>().closeUI(false);
	}

	/// <summary>
	/// Plays the click sound, then opens the send panel only when something is selected and the
	/// player's coins cover Frieght. Otherwise it shows the no-selection message or the
	/// not-enough-coins screen.
	/// </summary>
	private void callShopSend()
    {
		AudioManager.Instance.playOnce(AudioManager.Instance.Click_2);
		if (SelectProductNum == 0)
		{
			showNotSelectProduct();
		}
		else
		{
			if (DataStore.player.coin < Frieght)
			{
				noEnoughCoinScreen.gameObject.SetActive(true);
			}
			else
			{
				showShopSend();
			}
		}
	}

	/// <summary>
	/// Checks the coins again at submit time, since cityChange may have changed Frieght after the
	/// panel opened.
	/// </summary>
	private void confirmSendInfo()
	{
		AudioManager.Instance.playOnce(AudioManager.Instance.Buy);
		if (DataStore.player.coin < Frieght)
		{
			noEnoughCoinScreen.gameObject.SetActive(true);
		}
		else
		{
			sendListToServer().forget();
		}
	}

	private void goToStore()
	{
		RoomClowManager.Instance.onStoreClick();
	}

	/// <summary>
	/// Closes the coins popup, then colors the main freight text red if coins are still short and
	/// white otherwise; the freight text in the send panel keeps its color.
	/// </summary>
	private void closeNoEnoughScreen()
	{
		noEnoughCoinScreen.GetComponent<PopUpEffect>().closeUI(false);
		if(DataStore.player.coin < Frieght)
        {
			shippingPriceText.color = new Color(1, 0, 0);
        }
		else
        {
			shippingPriceText.color = new Color(1, 1, 1);
		}
		
	}
	/// <summary>
	/// Requires all four send strings to be non-empty, then a phone match, then an email match, and
	/// shows the matching message at the first failure. On success it saves the details with
	/// renewSend, sends the order, closes the send panel, reloads send info and cart without
	/// awaiting them, and resets the selection and freight display to zero.
	/// </summary>
	private async Task sendListToServer()
	{
		if (string.IsNullOrEmpty(recipientNameToSend) || string.IsNullOrEmpty(phoneNumberToSend) || string.IsNullOrEmpty(emailToSend) || string.IsNullOrEmpty(addressToSend))
		{
			NotDoneYet.gameObject.SetActive(true);
		}
		else
		{
			// The phone must start with one of the accepted prefixes and end with exactly eight
			// digits.
			if (! Regex.IsMatch(phoneNumberToSend, @"^((13[0-9])|(15[^4])|(18[^1])|(17[0-8])|(147))+\d{8}$"))
			{
				SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("SHOP_SEND_WRONG_PHONE", "手机号格式错误")).forget();
			}
			else if (! Regex.IsMatch(emailToSend, @"^(?("")("".+?""@)|(([0-9a-zA-Z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-zA-Z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-zA-Z][-\w]*[0-9a-zA-Z]\.)+[a-zA-Z]{2,6}))$"))
			{
				SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("SHOP_SEND_WRONG_EMAIL", "邮箱格式错误")).forget();
			}
			else
			{
				// The details are saved before shipperSend, so the order goes out with the same
				// details the server keeps.
				await ServerProxy.renewSend(recipientNameToSend, phoneNumberToSend, emailToSend, addressToSend, sendWay, city);

				await ServerProxy.shipperSend(recipientNameToSend, phoneNumberToSend, emailToSend, addressToSend, sendWay, city, Util.toArray(cartId), Frieght,activeReason);

				//送出订单成功，请耐心等待我们为您准备商店，打开记录可查询进度
				closeShopSend();
				SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("SHOP_SEND_SEND_SUCCESS", "寄送订单成功送出！\n将为您安排出货，请耐心等待\n查询发货情况，请前往\n设定→其他→购物车纪录")).forget();

				requestSendInfo();
				requestCartList();
				// Frieght and activeReason are not reset here; they keep their last values until
				// cityChange runs again.
				SelectProductNum = 0;

				shippingPriceText.gameObject.SetActive(true);
				shippingPriceInSendText.gameObject.SetActive(true);

				coinImg.gameObject.SetActive(true);
				showSendCoinImg.gameObject.SetActive(true);

				moneyText.gameObject.SetActive(false);
				monetTextInSend.gameObject.SetActive(false);

				shippingPriceText.text = "0";
				shippingPriceInSendText.text = "0";

				SelectProductNumText1.text = SelectProductNum.ToString();
				SelectProductNumText2.text = SelectProductNum.ToString();
			}
		}
		
	}

	/// <summary>
	/// Asks the server for the freight of the ids in cartId to the current city, and an Item1 of -1
	/// leaves everything unchanged. When Item3 is 1, the coin price is hidden, the money text is
	/// shown, Frieght becomes 0 and activeReason becomes 1. Otherwise the coin price is shown with
	/// thousands separators (12345 shows as 12,345 in an English culture), colored red when the
	/// player has fewer coins, and stored in Frieght.
	/// </summary>
	public async void cityChange()
    {
		var shipping = await ServerProxy.getShippingPrice(Util.toArray(cartId), city);

		if (shipping.Item1 != -1)
		{
			if (shipping.Item3 == 1)
			{
				shippingPriceText.gameObject.SetActive(false);
				shippingPriceInSendText.gameObject.SetActive(false);

				coinImg.gameObject.SetActive(false);
				showSendCoinImg.gameObject.SetActive(false);

				moneyText.gameObject.SetActive(true);
				monetTextInSend.gameObject.SetActive(true);
				activeReason = 1;
				Frieght = 0;
			}
			else
			{
				shippingPriceText.gameObject.SetActive(true);
				shippingPriceInSendText.gameObject.SetActive(true);

				coinImg.gameObject.SetActive(true);
				showSendCoinImg.gameObject.SetActive(true);

				moneyText.gameObject.SetActive(false);
				monetTextInSend.gameObject.SetActive(false);

				shippingPriceText.text = string.Format("{0:N0}", shipping.Item1);
				shippingPriceInSendText.text = string.Format("{0:N0}", shipping.Item1);

				activeReason = 0;

				if (DataStore.player.coin < shipping.Item1)
				{
					shippingPriceText.color = new Color(1, 0, 0);
					shippingPriceInSendText.color = new Color(1, 0, 0);
				}
				else
				{
					shippingPriceText.color = new Color(1, 1, 1);
					shippingPriceInSendText.color = new Color(1, 1, 1);
				}
				
				Frieght = shipping.Item1;
			}
		}
	}
	/// <summary>
	/// Shows the no-selection message box without awaiting it.
	/// </summary>
	private void showNotSelectProduct()
	{
		SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("SHOP_NOT_SELECT_INFO", "您尚未选择欲寄送的商品")).forget();
	}

	private void showShopSend()
	{
		ShopSend.gameObject.SetActive(true);
	}

	/// <summary>
	/// Closes the send panel through its PopUpEffect; sendListToServer also calls this after a
	/// successful send.
	/// </summary>
	private void closeShopSend()
	{
		ShopSend.GetComponent<PopUpEffect>().closeUI(false);
	}

	private void closeNotDoneYet()
	{
		NotDoneYet.GetComponent<PopUpEffect>().closeUI(false);
	}
} 
