/*
 * Drives the top status bar: it shows the player's name, coin, VIP and alms figures from
 * DataStore, keeps the shop and unread-mail badges current by polling the server every 30 seconds,
 * and raises a warning when held products are about to expire. Awake publishes the component as a
 * static Instance so other scripts can call infoChange after player data changes. Start wires the
 * buttons, sends the first activity, shop and mail requests, and binds the scroll view's cell
 * callback. openProductChangeToMoney later feeds that callback by filling expireProductInfo.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class BarMessage : MonoBehaviour
{
	public GameObject shopCount;
	public GameObject mailCount;
	public GameObject productChangeToMoneyScreen;
	public GameObject ExpireItemScreen;
	public GameObject activityScreen;
	public ButtonBase addMoneyButton;
	public ButtonBase closeproductChangeToMoneyScreen;
	public ButtonBase productInfoButton;
	public ButtonBase closeExpireItemScreen;
	public ButtonBase closeExpireItemScreenButton;
	public Text closeWarningScreenRemainTime;
	public Text playerName;
	public Text TicketText;
	public Text CoinText;
	public Text VipText;
	public Text almsCount;
	public Text exchangeCoinText;
	float refreshTime;
	/// <summary>
	/// Set in Awake, so the last instance to wake wins. Callers such as the rename flow check it
	/// for null before use.
	/// </summary>
	public static BarMessage Instance;
	public LoopVerticalScrollRect scrollRect;
	public List<ShopProductInfo> expireProductInfo;
	public List<ActivityInfo> activityInfo ;

	void Awake(){
		Instance =  this;
	}

	// Use this for initialization
	void Start () {
		playerName.text = DataStore.player.name;
		CoinText.text =  Util.convertToMoneyString(DataStore.player.coin);
		VipText.text = DataStore.player.vip.ToString();
		// The alms value is shown with a fixed "/3" suffix, both here and in infoChange.
		almsCount.text = DataStore.player.alms + "/3";
		closeproductChangeToMoneyScreen.clickHandler = closeProductChangeToMoney;
		closeproductChangeToMoneyScreen.isCancel = true;
		productInfoButton.clickHandler = getProductInfo;
		productInfoButton.isSpecial = true;
		addMoneyButton.clickHandler = addMoney;
		addMoneyButton.isSpecial = true;
		closeExpireItemScreen.clickHandler = closeExpireItem;
		closeExpireItemScreen.isCancel = true;
		closeExpireItemScreenButton.clickHandler = closeExpireItem;
		closeExpireItemScreenButton.isCancel = true;
		requestJumperActivityInfoList();
		requestShopCount();
		requestMailCount();
		// The scroll view calls this for each cell it fills, passing the cell object and its index
		// into expireProductInfo.
		scrollRect.setNewItemData = setExpireProductInfo;
	}
	
	// Update is called once per frame
	void Update () {
		// refreshTime adds up frame time until it reaches 30 seconds, then resets and both badges
		// are requested again. The first poll after Start therefore comes about 30 seconds later.
		if(refreshTime < 30f) {
			refreshTime += Time.deltaTime;
		} else {
			refreshTime = 0f;
			requestShopCount();
			requestMailCount();
		}
	}

	public void findNextJumperActivity(int index){
		// An index at or beyond the list count does nothing. Otherwise a new Activity popup is
		// created under this object and given its entry, its index and this component as root.
		if(index < activityInfo.Count){
			Activity sc = Util.createGameObjWithPrefab(activityScreen,this.gameObject.transform).GetComponent<Activity>();
			sc.info = activityInfo[index];
			sc.num = index;
			sc.root=this;
			sc.setInfo();
		}
	}

	void addMoney(){
		AudioManager.Instance.playOnce(AudioManager.Instance.Buy);
		RoomClowManager.Instance.onStoreClick();
	}

	public void infoChange(){
		playerName.text = DataStore.player.name;
		CoinText.text =  Util.convertToMoneyString(DataStore.player.coin);
		VipText.text = DataStore.player.vip.ToString();
		almsCount.text = DataStore.player.alms + "/3";
	}

	async public void requestJumperActivityInfoList(){
		ActivityInfo[] al;

		// This runs only when Util.equalDate accepts the stored lastLoginTime. requestShopCount
		// rewrites that value whenever the same check fails.
		if (Util.equalDate(Preferences.lastLoginTime)){
			al = await ServerProxy.getActivityList(true);
			// A null or empty reply returns early and leaves any earlier list untouched. Otherwise
			// the list is rebuilt and the first entry is shown.
			if (al != null && al.Length > 0) {
				activityInfo = new List<ActivityInfo>();
				activityInfo.Clear();
				for(int i = 0; i < al.Length; i++){
					activityInfo.Add(al[i]);
				}
			}
			else
			{
				return;
			}

			findNextJumperActivity(0);
		}
	}

	async public void requestShopCount(){
		ShopProductInfo[] spi = await ServerProxy.getShipperList();
		// Badge rules: 0 hides the badge, 1 to 98 show the count, and 99 or more show "99".
		// requestMailCount uses the same rules.
		if(spi.Length > 0 && spi.Length < 99) {
			shopCount.SetActive(true);
			shopCount.GetComponentInChildren<Text>().text = spi.Length.ToString();
		} else if(spi.Length >=99) {
			shopCount.SetActive(true);
			shopCount.GetComponentInChildren<Text>().text = "99";
		} else {
			shopCount.SetActive(false);
		}
		// When productOverNotify is true, a warning opens if any item has 7 or fewer whole days
		// left. Otherwise the check runs only when equalDate fails, and it uses fewer than 7. In
		// both cases at most one warning opens, because the loop breaks.
		if (Preferences.productOverNotify)
		{
			for (int x = 0; x < spi.Length; x++)
			{
				DateTime expireTime;

				DateTime now = DateTime.Now;
				// expireTime is milliseconds since the Unix epoch in UTC, converted to local time.
				// TimeSpan.Days truncates, so 7 days 20 hours gives 7, and an item that has
				// already expired gives a negative value and also triggers the warning.
				expireTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(spi[x].expireTime);
				expireTime = expireTime.ToLocalTime();
				TimeSpan leftTime = expireTime - now;

				if (leftTime.Days <= 7)
				{
					expireWarningScreenOpen();
					break;
				}
			}
			Preferences.productOverNotify = false;
		}
		else
		{
			if (!Util.equalDate(Preferences.lastLoginTime))
			{
				for (int x = 0; x < spi.Length; x++)
				{
					DateTime expireTime;

					DateTime now = DateTime.Now;
					expireTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(spi[x].expireTime);
					expireTime = expireTime.ToLocalTime();
					TimeSpan leftTime = expireTime - now;

					if (leftTime.Days < 7)
					{
						expireWarningScreenOpen();
						break;
					}
				}
				Preferences.productOverNotify = false;
			}
		}

		// Runs after the checks above so that they still see the old lastLoginTime.
		if (!Util.equalDate(Preferences.lastLoginTime))
		{
			Preferences.lastLoginTime = (int)DataStore.nowTick;
		}

	}

	async public void openProductChangeToMoney() {
		Tuple<ShopProductInfo[], int > spi;
		productChangeToMoneyScreen.gameObject.SetActive(true);
		spi = await ServerProxy.getExpireList();
		// An empty reply leaves the screen open with whatever the scroll view last showed.
		if (spi.Item1.Length > 0) {
			expireProductInfo = new List<ShopProductInfo>();
			expireProductInfo.Clear();
			if(spi.Item2 != 0) {
				// N0 adds group separators for the current culture; for example, 12500 becomes
				// "x12,500" under en-US.
				exchangeCoinText.text= "x" + string.Format("{0:N0}", spi.Item2);
				}
				else {
				Debug.Log("數值錯誤");
			}
			for(int i = 0; i < spi.Item1.Length; i++){
				expireProductInfo.Add(spi.Item1[i]);
			}
			
			// Setting totalCount and then calling RefillCells makes the scroll view rebuild its
			// cells, each filled through setExpireProductInfo.
			scrollRect.totalCount = expireProductInfo.Count;
			scrollRect.RefillCells();
		}
	}

	public void closeExpireItem(){
		ExpireItemScreen.GetComponent<PopUpEffect>().closeUI();
	}

	public void setExpireProductInfo(GameObject obj, int idx) {
		ShopProduct sp = obj.GetComponent<ShopProduct>();
		sp.barMessage = this;
		sp.setExpireProduct(expireProductInfo[idx]);
	}

	public void expireWarningScreenOpen(){
		// Stops every coroutine running on this component before the message box opens.
		StopAllCoroutines();
		SysInfoManager.Instance.showMsgBox(
			LanguageService.Instance.getFromFile("VERTICAL_BAR_OVERTIME_WARNING", "您的购物车中,有商品即将过期\n超过保存时间,将以商品价值的100%\n自动折换成抓抓币返还\n是否要立即寄送?"),10, null,
			() => {
				// Confirming opens the shop, and the other callback does nothing.
				// productOverNotify is cleared in both cases, right after the box is shown.
				RoomClowManager.Instance.onShopClick();
			}, () => {
			}).forget();
		Preferences.productOverNotify = false;
	}

	public void closeProductChangeToMoney ()
	{
		productChangeToMoneyScreen.GetComponent<PopUpEffect>().closeUI();
	}

	public void getProductInfo ()
	{
		ExpireItemScreen.gameObject.SetActive(true);
	}

	async public void requestMailCount() {
		MailListInfo[] mli = await ServerProxy.getMailList();
		int mailCountInt = 0;
		// Only entries with isRead false are counted.
		for (int i = 0; i < mli.Length; i++ ) {
			if (!mli[i].isRead) {
				mailCountInt += 1;
			}
		}
		
		if(mailCountInt > 0 && mailCountInt < 99) {
			this.mailCount.SetActive(true);
			this.mailCount.GetComponentInChildren<Text>().text = mailCountInt.ToString();
		} else if(mailCountInt >= 99) {
			this.mailCount.SetActive(true);
			this.mailCount.GetComponentInChildren<Text>().text = "99";
		} else {
			this.mailCount.SetActive(false);
		}
	}
}
