/*
 * Drives one item cell in the bag UI in three modes: bag selection, exchange selection and the
 * expired list. setProductInfo, setExchangeCartProductInfo or setExpireProduct fills the cell and
 * wires its buttons to the matching handlers. The bag and exchange setups share setUIInfo, which
 * caches the cart id and starts the countdown that Update redraws each frame. Selection changes
 * write straight into the shared counters and id and name lists on Page_BagUI or
 * ExchangeElementUI. Those lists are the shared state the parent screens read.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System.Threading.Tasks;


public class BagProduct : MonoBehaviour {
	[Header("UIImage")]
	public UrlImage urlImage;
	public Image covorImg;
	public Image otherCovorImage;
	public Sprite[] expireSprite;
	public Image currencyImg;
	public GameObject objOperation;

	[Header("UIText")]
	public Text valueText;
	public Text limitTimeValueText;
	public Text productNameText;

	[Header ("GameObject")]
	public GameObject productInfoScreen;

	[Header ("ButtonBase")]
	public ButtonBase selectButton;
	public ButtonBase productInfoButton;
	public ButtonBase closeProductInfoUI;

	[Header ("Info")]
	private CartProductInfo productInfo;
	/// <summary>
	/// Copy of productInfo.cart_id, used as the key in every add and remove on the parent's
	/// chosen-id lists.
	/// </summary>
	private String bagProductId;
	/// <summary>
	/// Turns the Update countdown on; only setUIInfo sets it, so expired-list cells never count
	/// down.
	/// </summary>
	private bool setTime = false;

	[Header("Root")]
	public Page_BagUI bagUI;
	public ExchangeElementUI exchangeElementUI;
	public ExpireUI expireUI;

	/// <summary>
	/// Common setup for the bag and exchange modes. The countdown starts only when a time text is
	/// assigned. The icon load is started and not awaited. The cover follows productInfo.isSelect
	/// so a reused cell shows its item's own selection.
	/// </summary>
	private void setUIInfo()
	{
		bagProductId = productInfo.cart_id;
		if (limitTimeValueText != null){
			limitTimeValueText.gameObject.SetActive (true);
			setTime = true;
		}
		selectButton.isSpecial = true;

		TaskExtensions.forget (urlImage.setUrl (productInfo.icon, true));

		if (productInfo.isSelect == true)
		{
			covorImg.gameObject.SetActive (true);
		}else
		{
			covorImg.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Shows the remaining time in the largest whole unit. For example, 90 minutes left gives Days
	/// 0 and Hours 1, so the text is "1" plus the hour unit; 45 seconds left gives "45" plus the
	/// second unit.
	/// </summary>
	void Update(){
		if (setTime) {
			// Both the epoch and now carry the same extra 8 hours, so the shift cancels and
			// leftTime is expireTime minus the present moment.
			DateTime expireDate = new DateTime (1970, 1, 1, 8, 0, 0, DateTimeKind.Utc).AddMilliseconds (productInfo.expireTime);
			DateTime nowDate = DateTime.UtcNow.AddHours (8);
			TimeSpan leftTime = expireDate - nowDate;
			if (leftTime.Days >= 1) {
				limitTimeValueText.text = leftTime.Days.ToString () + LanguageService.Instance.getFromFile ("SWOP_PRODUCT_DAY", "天");
			} else if (leftTime.Days <= 0 && leftTime.Hours >= 1) {
				limitTimeValueText.text = leftTime.Hours.ToString () + LanguageService.Instance.getFromFile ("SWOP_PRODUCT_HOUR","小时");
			} else if (leftTime.Hours <= 0 && leftTime.Minutes >= 1) {
				limitTimeValueText.text = leftTime.Minutes.ToString () + LanguageService.Instance.getFromFile ("SWOP_PRODUCT_MINUTE","分钟");
			} else if (leftTime.Minutes <= 0 && leftTime.Seconds >= 0) {
				limitTimeValueText.text = leftTime.Seconds.ToString () + LanguageService.Instance.getFromFile ("SWOP_PRODUCT_SECOND","秒");
			} else {
				bagUI.bagList.Remove (productInfo);
				bagUI.bagFilterList.Remove (productInfo);
				if (bagUI.productIdChoose.Contains (productInfo.cart_id)) {
					if (productInfo.isGift ()) {
						bagUI.operationCount -= 1;
					}
					bagUI.selectProductNum -= 1;
					bagUI.productIdChoose.Remove (bagProductId);
					bagUI.productNameChoose.Remove (productInfo.name);
					bagUI.selectProductNumText.text = bagUI.selectProductNum.ToString ();
					// The chosen set changed, so the shipping quote shown on the bag page is
					// refreshed.
					calculateShipPrice ();
				}
				// Total count is shown against a capacity of 400.
				bagUI.totalProductText.text = bagUI.bagList.Count+"/400";
				bagUI.bagScrollRect.totalCount = bagUI.bagFilterList.Count;
				bagUI.bagScrollRect.RefreshCells ();
			}
		}
	}

	//背包抽屉
	public void setProductInfo(CartProductInfo info){
		productInfo = info;
		setUIInfo ();
		selectButton.clickHandler = bagSelect;
		selectButton.isSpecial = true;
		productInfoButton.clickHandler = chooseProductInfo;
		closeProductInfoUI.clickHandler = closeProductInfo;
		productNameText.text = Util.trimNewLine(productInfo.name);
		productInfoScreen.gameObject.SetActive (false);
		objOperation.SetActive (productInfo.isGift ()); 
		valueText.text = LanguageService.Instance.getFromFile("INTEGRAL_NAME","积分") + " " + string.Format ("{0:N0}", productInfo.integral);
	}

	/// <summary>
	/// Opens the item's detail panel; closeProductInfo hides it.
	/// </summary>
	void chooseProductInfo(){
		productInfoScreen.gameObject.SetActive (true);
	}

	/// <summary>
	/// Closes the detail panel and passes the tap through. It raycasts at the first touch and skips
	/// buttons whose handler is this method. It calls the first other button that has a handler, so
	/// one tap closes the panel and presses what lies under it. The loop stops at the first hit
	/// that is not such a button.
	/// </summary>
	void closeProductInfo(){
		// 点击的对象是否位于UI组件上
		Vector2 pos = Input.GetTouch(0).position;
		PointerEventData eventPosition = new PointerEventData(EventSystem.current);
		eventPosition.position = pos;
		List<RaycastResult> results = new List<RaycastResult>();
		EventSystem.current.RaycastAll(eventPosition, results);
		if(results.Count > 0)
		{
			foreach (RaycastResult o in results) {
				if (o.gameObject.GetComponent<ButtonBase> () != null) {
					if (o.gameObject.GetComponent<ButtonBase> ().clickHandler == closeProductInfo) {
						continue;
					}else if(o.gameObject.GetComponent<ButtonBase> ().clickHandler != null) 
					{
						o.gameObject.GetComponent<ButtonBase> ().clickHandler ();
						break;
					}
					break;
				}
				break;
			}
		}
		productInfoScreen.gameObject.SetActive (false);
	}

	//选中物品
	void bagSelect(){
		if (productInfo.isSelect)
		{
			AudioManager.Instance.playOnce (AudioManager.Instance.Cancel);
			productInfo.isSelect = false;
			if (productInfo.isGift ()) {
				bagUI.operationCount -= 1;
			}
			bagUI.selectProductNum -= 1;
			bagUI.productIdChoose.Remove (bagProductId);
			bagUI.productNameChoose.Remove (productInfo.name);
			bagUI.selectProductNumText.text = bagUI.selectProductNum.ToString ();
			covorImg.gameObject.SetActive (false);
		}else
		{
			AudioManager.Instance.playOnce (AudioManager.Instance.Click);
			productInfo.isSelect = true;
			if (productInfo.isGift ()) {
				bagUI.operationCount += 1;
			}
			bagUI.selectProductNum += 1;
			bagUI.productIdChoose.Add (bagProductId);
			bagUI.productNameChoose.Add (productInfo.name);
			bagUI.selectProductNumText.text = bagUI.selectProductNum.ToString ();
			covorImg.gameObject.SetActive (true);
		}
		Canvas.ForceUpdateCanvases ();
		if (bagUI.selectProductNum > 0) {
			calculateShipPrice ();
		} else {
			bagUI.setProductSelectValue (false, 0, 0);
		}
	}

	/// <summary>
	/// Asks the server for the shipping price of all chosen ids with city 0. A first item of -1
	/// leaves the page unchanged. A third item of 1 is the free-shipping case, shown with zero
	/// values. Otherwise the page gets the second and first items.
	/// </summary>
	async void calculateShipPrice(){
		var result = await ServerProxy.getShippingPrice (Util.toArray (bagUI.productIdChoose), 0);
		if (result.Item1 != -1) {
			if (result.Item3 == 1) {
				bagUI.setProductSelectValue (true, 0, 0);
			} else {
				bagUI.setProductSelectValue (false, result.Item2, result.Item1);
			}
		}
	}

	// 兑换商品
	public void setExchangeCartProductInfo(CartProductInfo info){
		productInfo = info;
		setUIInfo ();
		valueText.text = string.Format ("{0:N0}", productInfo.coinCost);
		selectButton.clickHandler = exchangeSelect;
		if (exchangeElementUI.newProductChooseIds.Contains (bagProductId)) {
			covorImg.gameObject.SetActive (true);
			otherCovorImage.gameObject.SetActive (false);
		} else if (exchangeElementUI.allChoosenProductId.Contains (bagProductId)) {
			covorImg.gameObject.SetActive (false);
			otherCovorImage.gameObject.SetActive (true);
			selectButton.clickHandler = null;
		} else {
			covorImg.gameObject.SetActive (false);
			otherCovorImage.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Toggles the item in newProductChooseIds, capped at conditionNeedCount. The counter reads
	/// "(chosen/needed)", for example "(2/3)". When the cap is reached a warning is shown and
	/// nothing is added.
	/// </summary>
	void exchangeSelect(){
		if (exchangeElementUI.newProductChooseIds.Contains (bagProductId)) {
			AudioManager.Instance.playOnce (AudioManager.Instance.Cancel);
			exchangeElementUI.newProductChooseIds.Remove (bagProductId);
			exchangeElementUI.conditionNowChooseCountText.text = "(" + exchangeElementUI.newProductChooseIds.Count.ToString () + "/" + exchangeElementUI.conditionNeedCount + ")";
			covorImg.gameObject.SetActive (false);
		} else {
			AudioManager.Instance.playOnce (AudioManager.Instance.Click);
			if (exchangeElementUI.conditionNeedCount == exchangeElementUI.newProductChooseIds.Count) {
				TaskExtensions.forget (SysInfoManager.Instance.showMsgBox (LanguageService.Instance.getFromFile ("SWOP_FULL_WARNING_INFO", "需求数量已满"), -1f, null, null, null));
				return;
			}
			exchangeElementUI.newProductChooseIds.Add (bagProductId);
			exchangeElementUI.conditionNowChooseCountText.text = "(" + exchangeElementUI.newProductChooseIds.Count.ToString () + "/" + exchangeElementUI.conditionNeedCount + ")";
			covorImg.gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// Expired-list mode skips setUIInfo, so there is no countdown and no select handler. isCoin
	/// picks expireSprite[0] with price, otherwise expireSprite[1] with points, so expireSprite
	/// needs at least two entries.
	/// </summary>
	public void setExpireProduct(CartProductInfo bagProductInfo,bool isCoin){
		productInfo = bagProductInfo;
		if (isCoin) {
			currencyImg.sprite = expireSprite [0];
			valueText.text = string.Format ("{0:N0}", bagProductInfo.price);
		} else {
			currencyImg.sprite = expireSprite [1];
			valueText.text = string.Format ("{0:N0}", bagProductInfo.integral);
		}

		TaskExtensions.forget (urlImage.setUrl (productInfo.icon, true));
		productNameText.text = Util.trimNewLine(productInfo.name);
		productInfoScreen.gameObject.SetActive (false);
		closeProductInfoUI.clickHandler = closeProductInfo;
		productInfoButton.clickHandler = chooseProductInfo;
	}
}
