/*
 * Runs the shipping confirmation popup for a set of bag items. The caller reaches it through
 * Instance, fills productIdList and productNameList, then calls showUI. showUI asks the server for
 * the price and shipping flags for the player's city, then lists the item names. requestSend
 * checks coins and the address, submits the order and reports the result. It then runs
 * closeUIAction and destroys the popup, which clears the cached instance.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System.Collections;
using System.Threading.Tasks;

public class BagSendUI : MonoBehaviour {
	/// <summary>
	/// Cached popup; OnDestroy resets it so the next access builds a fresh one.
	/// </summary>
	private static BagSendUI instance = null;

	[Header("UIText")]
	public Text shipPriceText;
	public Text chooseNumberText;

	[Header ("UIImage")]
	public Image[] shipInfoCheckMarkGroup;

	[Header ("ButtonBase")]
	public ButtonBase sendButton;
	public ButtonBase closeButton;
	public ButtonBase sendInfoButton;
	public ButtonBase closeInfoUI;

	[Header ("GameObject")]
	private GameObject uiObj;
	public GameObject shipInfoScreen;
	public GameObject sendInfoPrefab;
	public Transform sendInfoRoot;

	[Header ("Info")]
	public List<String> productNameList ;
	public List<String> productIdList;

	/// <summary>
	/// Set by requestShip from the server reply; requestSend passes shipActivity and shipPrice on
	/// when placing the order.
	/// </summary>
	private bool shipActivity = false;
	private bool needMoreBox = false;
	private bool tooBig = false;
	private bool tooHeavy = false;

	private int shipPrice;

	public Action closeUIAction;

	/// <summary>
	/// Loads the popup prefab and creates it under the scene object named "UIBound" on first
	/// access, which must exist.
	/// </summary>
	public static BagSendUI Instance {
		get {
			if (null == instance) {
				GameObject uiObj = Resources.Load ("NewUIPrefabs/Bag/pop_deliver") as GameObject;
				Transform parent = GameObject.Find ("UIBound").transform;
				GameObject obj = Util.createGameObjWithPrefab (uiObj, parent);
				instance = obj.GetComponent<BagSendUI> ();
				instance.uiObj = obj;
			}
			return instance;
		}
	}

	void Awake(){
		sendInfoButton.clickHandler = openProductInfo;
		sendButton.clickHandler = requestSend;
		closeButton.clickHandler = closeUI;
		closeButton.isCancel = true;
		closeInfoUI.clickHandler = closeInfo;
	}

	void OnDestroy(){
		instance = null;
	}

	/// <summary>
	/// The count text comes from productIdList, but the rows come from productNameList, so both
	/// lists should be filled in the same order before this call.
	/// </summary>
	public void showUI(){
		chooseNumberText.text = productIdList.Count.ToString ();
		shipInfoScreen.gameObject.SetActive (false);
		requestShip ();
		setSendPrefab ();
	}

	void setSendPrefab(){
		for (int i = 0; i < productNameList.Count; i++) {
			SendPrefab sendPrefab = Util.createGameObjWithPrefab (sendInfoPrefab, sendInfoRoot).GetComponent<SendPrefab>();
			sendPrefab.sendProductCodeText.text = (i + 1).ToString ();
			sendPrefab.sendProductNameText.text = Util.trimNewLine(productNameList [i]);
		}
	}

	void closeUI(){
		Destroy (uiObj);
	}

	/// <summary>
	/// Uses city 0 when no address is stored. With an empty id list it returns early, leaving
	/// shipPrice at its last value. The price turns red when the player's coins are below it.
	/// </summary>
	async public void requestShip(){
		int cityId = 0;
		if (DataStore.player.sendInfo != null) {
			cityId = DataStore.player.sendInfo.city;
		}
		if (productIdList.Count == 0) {
			return;
		}
		var result = await ServerProxy.getShippingPrice (Util.toArray (productIdList), cityId);
		if (this == null) return;	// closed before the price came
		if (result.Item1 != -1) {
			if (result.Item3 == 1) {
				shipActivity = true;
				shipPrice = 0;
				shipPriceText.text =LanguageService.Instance.getFromFile ("SHOP_NO_SHIP","包邮");
			} else {
				shipActivity = false;
				shipPrice = result.Item1;
				shipPriceText.text = string.Format ("{0:N0}",shipPrice);
			}
			if (DataStore.player.coin < shipPrice) {
				shipPriceText.color = new Color (1, 0, 0);
			} else {
				shipPriceText.color = new Color (0.302f, 0.302f, 0.302f);
			}
		}
		// The second result item is a bit field; any nonzero value marks the box flag. The lowest
		// bit is too big and the next is too heavy. For example, 2 sets only tooHeavy on a
		// little-endian device.
		if (result.Item2 == 0) {
			needMoreBox = false;
			tooBig = false;
			tooHeavy = false;
		} else {
			Debug.Log (result.Item2);
			byte[] bytes = BitConverter.GetBytes (result.Item2);
			BitArray bitArray = new BitArray (bytes);
			needMoreBox = true;
			tooBig = bitArray [0];
			tooHeavy = bitArray [1];
		}
		// Check marks are indexed as activity, too big, too heavy, more boxes, so the array needs
		// four entries.
		shipInfoCheckMarkGroup [0].gameObject.SetActive (shipActivity);
		shipInfoCheckMarkGroup [1].gameObject.SetActive (tooBig);
		shipInfoCheckMarkGroup [2].gameObject.SetActive (tooHeavy);
		shipInfoCheckMarkGroup [3].gameObject.SetActive (needMoreBox);
	}

	void openProductInfo(){
		shipInfoScreen.gameObject.SetActive (true);
	}

	/// <summary>
	/// Same tap pass-through as the bag cell's detail panel, but it falls back to the mouse
	/// position when there is no touch.
	/// </summary>
	void closeInfo(){
		// 点击的对象是否位于UI组件上
		Vector2 pos = Input.touchCount > 0 ? Input.GetTouch(0).position : (Vector2)Input.mousePosition;
		PointerEventData eventPosition = new PointerEventData(EventSystem.current);
		eventPosition.position = pos;
		List<RaycastResult> results = new List<RaycastResult>();
		EventSystem.current.RaycastAll(eventPosition, results);
		if(results.Count > 0)
		{
			foreach (RaycastResult o in results) {
				if (o.gameObject.GetComponent<ButtonBase> () != null) {
					if (o.gameObject.GetComponent<ButtonBase> ().clickHandler == closeInfo) {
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
		shipInfoScreen.gameObject.SetActive (false);
	}

	/// <summary>
	/// Compares coins with the shipPrice from the latest quote. If sendInfo is missing or fails
	/// formatCheck, nothing happens and the popup stays open. After any server result,
	/// closeUIAction runs before the popup is destroyed, so the caller can refresh its lists.
	/// </summary>
	async void requestSend(){
		if (DataStore.player.coin < shipPrice) {
			if(AppManager.isSimplify){
				TaskExtensions.forget (SysInfoManager.Instance.showMsgBox (LanguageService.Instance.getFromFile ("SYSINFO_NOT_ENOUGH_COIN","抓抓币不足"), 3f, null, null, null));
			}else{
				TaskExtensions.forget (SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("NO_ENOUGH_COIN", "抓抓币不足\n是否前往充值?"),
					-1f, null, () => gotoExchange(), () => { }
				));
			}
			return;
		}
		if (DataStore.player.sendInfo != null && DataStore.player.sendInfo.formatCheck()) {
			int shipActivityint;
			if (shipActivity) {
				shipActivityint = 1;
			} else {
				shipActivityint = 0;
			}
			Result result = await ServerProxy.shipperSend (DataStore.player.sendInfo, Util.toArray (productIdList), shipPrice, shipActivityint);
			if (result == Result.OK) {
				TaskExtensions.forget (SysInfoManager.Instance.showMsgBox (LanguageService.Instance.getFromFile ("SHOP_SEND_SEND_SUCCESS","寄送订单成功送出！\n将为您安排出货，请耐心等待\n查询发货情况，请前往\n设定→其他→购物车纪录"), 3f, null, null, null));
			} else if (result == Result.ERR_INVALID_LEVEL) {
				if (AppManager.isSimplify) {
					TaskExtensions.forget (SysInfoManager.Instance.showMsgBox (LanguageService.Instance.getFromFile ("SHOP_SEND_FAILED", "寄送失败！请再次尝试"), 3f, null, null, null));
				} else {
					TaskExtensions.forget (SysInfoManager.Instance.showMsgBox (LanguageService.Instance.getFromFile ("BAG_SEND_LEVEL_NEED", "您的等级未达发货所需等级"), 3f, null, null, null));
				}
			} else if(result == Result.ERR_INVALID_REQUEST)
			{
				TaskExtensions.forget (SysInfoManager.Instance.showMsgBox (LanguageService.Instance.getFromFile ("SHOP_SEND_EXPIRE", "您选择的物品中有过期商品,请重新选择！"), 3f, null, null, null));
			}else {
				TaskExtensions.forget (SysInfoManager.Instance.showMsgBox (LanguageService.Instance.getFromFile ("SHOP_SEND_FAILED", "寄送失败！请再次尝试"), 3f, null, null, null));
			}
			if (closeUIAction != null) {
				closeUIAction ();
			}
			closeUI ();
		}
	}

	/// <summary>
	/// Opens the payment page and closes the popup.
	/// </summary>
	void gotoExchange(){
		TaskExtensions.forget (PageManager.Instance.nextPage (PageName.payment));
		closeUI ();
	}
}
