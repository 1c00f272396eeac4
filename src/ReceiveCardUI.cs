/*
 * Shows a popup for claiming the daily coins of a week card, a month card or both, then claims
 * them from the server. showUI fills the panels and adds each present card's daily amount to
 * moneyBuf. The receive button requests each card's coins in turn and plays a coin-fly animation
 * toward the top bar. It then either offers renewal of cards with no days left or moves on to the
 * next lobby message, and finally destroys the popup. Instance creates the popup on first use, and
 * OnDestroy clears it so the next use builds a new one.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReceiveCardUI : MonoBehaviour
{
	/// <summary>
	/// Cached popup; null until Instance is first read and again after the popup is destroyed.
	/// </summary>
	private static ReceiveCardUI instance = null;
	public GameObject weekObj;
	public GameObject monthObj;
	public GameObject weekAndMonthObj;

	public GameObject weekMsgObj;
	public Text weekName;
	public Text weekTime;
	public Text weekCoin;

	public GameObject monthMsgObj;
	public Text monthName;
	public Text monthTime;
	public Text monthCoin;

	public ButtonBase receiveBt;
	public Text btText;
	public GameObject coinFlyObj;

	private StoreStuffInfo weekInfo;
	private StoreStuffInfo monthInfo;
	/// <summary>
	/// Coin total shown on the button and passed to the coin animation; showUI adds to it and
	/// nothing in this class resets it.
	/// </summary>
	private int moneyBuf;
	//--------------------------------------------------
	public static ReceiveCardUI Instance
	{
		get
		{
			if (null == instance)
			{
				// Builds the popup from the prefab under the scene object named UIBound, so that
				// object must exist when Instance is first read.
				GameObject prefab = Resources.Load("NewUIPrefabs/pop_feedback") as GameObject;
				Transform root = GameObject.Find("UIBound").transform;
				GameObject uiObj = Util.createGameObjWithPrefab(prefab, root);
				instance = uiObj.GetComponent<ReceiveCardUI>();
			}
			return instance;
		}
	}
	//--------------------------------------------------
	private void OnDestroy()
	{
		instance = null;
	}
	//--------------------------------------------------
	public void showUI(StoreStuffInfo weekInfo, StoreStuffInfo monthInfo)
	{
		this.weekInfo = weekInfo;
		this.monthInfo = monthInfo;

		// Every panel starts hidden, so only the cards passed in this call are shown.
		this.weekObj.SetActive(false);
		this.weekMsgObj.SetActive(false);
		this.monthObj.SetActive(false);
		this.monthMsgObj.SetActive(false);
		this.weekAndMonthObj.SetActive(false);
		this.receiveBt.clickHandler = receiveCallback;

		if (weekInfo != null)
		{
			weekObj.SetActive(true);
			weekMsgObj.SetActive(true);
			moneyBuf += weekInfo.dailyGet;

			weekName.text = weekInfo.name;
			// The remaining-days text uses expireDayCount on the player's stored expiry for this
			// card.
			weekTime.text = string.Format(LanguageService.Instance.getFromFile("PAYMENT_CARD_POP_TIME", "剩余{0}天"), expireDayCount(DataStore.player.weekCardExpire));
			weekCoin.text = weekInfo.dailyGet.ToString();
		}

		if (monthInfo != null)
		{
			monthObj.SetActive(true);
			monthMsgObj.SetActive(true);
			moneyBuf += monthInfo.dailyGet;

			monthName.text = monthInfo.name;
			monthTime.text = string.Format(LanguageService.Instance.getFromFile("PAYMENT_CARD_POP_TIME", "剩余{0}天"), expireDayCount(DataStore.player.monthCardExpire));
			monthCoin.text = monthInfo.dailyGet.ToString();
		}

		// With both cards, the two single-card headers are hidden again in favour of the combined
		// one; both message panels stay visible.
		if (weekInfo != null && monthInfo != null)
		{
			weekObj.SetActive(false);
			monthObj.SetActive(false);
			weekAndMonthObj.SetActive(true);
		}

		btText.text = moneyBuf.ToString();
	}
	//--------------------------------------------------
	private async void receiveCallback()
	{
		// The button component is disabled before the awaits and never re-enabled here, since
		// every completion path ends in closeUI.
		receiveBt.enabled = false;
		bool weekMsgFlag = false;
		bool monthMsgFlag = false;
		// Coin count before any claim; this is the starting value for the animation.
		int beforeCoin = DataStore.player.coin;
		string msgBuf = string.Empty;

		if (weekInfo != null)
		{
			// Claims are sent one after another, week first. A card is listed for renewal only if
			// its claim succeeded and, reading the expiry after the await, no days remain.
			Result weekTimeResult = await ServerProxy.getCardMoney(2);
			if (weekTimeResult == Result.Success)
			{
				if (expireDayCount(DataStore.player.weekCardExpire) <= 0)
				{
					weekMsgFlag = true;
					msgBuf += weekInfo.name + " ";
				}
			}
		}
		if (monthInfo != null)
		{
			Result monthTimeResult = await ServerProxy.getCardMoney(3);
			if (monthTimeResult == Result.Success)
			{
				if (expireDayCount(DataStore.player.monthCardExpire) <= 0)
				{
					monthMsgFlag = true;
					msgBuf += monthInfo.name + " ";
				}
			}
		}
		// Coins fly from coinFlyObj to the top bar's coin icon, whatever the claim results were.
		CoinFly.Instance.setPos(coinFlyObj.transform.position, TopBarManager.Instance.currentLayerCoinGO.transform.position);
		CoinFly.Instance.setBufCoin(beforeCoin, moneyBuf);
		// When the animation ends, any expired cards are named in a message box. Buying closes the
		// popup and opens the payment page, while dismissing only closes it. With nothing expired,
		// the next lobby message is shown and the popup closes.
		CoinFly.Instance.onAllFinish = (i) =>
		{
			if (weekMsgFlag || monthMsgFlag) {
				string msg = string.Format(LanguageService.Instance.getFromFile("PAYMENT_CARD_TIMEUP", "{0}已經到期了,馬上續費,繼續抓吧!"), msgBuf);
				string btMsg = LanguageService.Instance.getFromFile("PAYMENT_BUY", "马上购买");
				TaskExtensions.forget(SysInfoManager.Instance.showMsgBox(msg, -1, btMsg, () =>{
					closeUI();
					TaskExtensions.forget(PageManager.Instance.nextPage(PageName.payment));
				}, () =>{
					closeUI();
				}));
			} else {
				LobbyMessage.nextMessage();
				closeUI();
			}
		};
		CoinFly.Instance.Emit();
	}
	//--------------------------------------------------
	private void closeUI()
	{
		// Refreshes the top bar's currency display before the popup destroys itself, which clears
		// Instance through OnDestroy.
		TopBarManager.Instance.updateCurrency();
		GameObject.Destroy(this.gameObject);
	}
	//--------------------------------------------------
	private int expireDayCount(double expireTime)
	{
		// serverTime is in seconds; times 1000 gives the milliseconds that AddMilliseconds
		// expects.
		long nowTimeMSec = DataStore.serverTime * 1000;
		// Takes the current time plus one day, shifts it by the local standard UTC offset and
		// truncates it to midnight, so the count is measured from the start of tomorrow.
		System.DateTime nowDayTime = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc).AddMilliseconds(nowTimeMSec + (24 * 60 * 60 * 1000));
		nowDayTime += System.TimeZoneInfo.Local.BaseUtcOffset;
		nowDayTime = new System.DateTime(nowDayTime.Year, nowDayTime.Month, nowDayTime.Day);
		// The expiry is in milliseconds since 1970 and gets the same local offset.
		System.DateTime expireDate = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc).AddMilliseconds(expireTime);
		expireDate += System.TimeZoneInfo.Local.BaseUtcOffset;
		// Partial days round up. For example, with now at 15:00 on day D, the base is D+1 00:00.
		// An expiry at D+3 10:00 gives 2.42 days, so 3. An expiry at D 20:00 gives -0.17, so 0,
		// which the claim callback treats as expired.
		return (int)System.Math.Ceiling((new System.TimeSpan(expireDate.Ticks - nowDayTime.Ticks)).TotalDays);
	}
	//--------------------------------------------------
}
