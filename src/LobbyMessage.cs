/*
 * Runs the lobby's notices one after another through a static queue of steps. Enabling the lobby
 * refills the queue and fires the first step. Each step either shows some UI or, when it has
 * nothing to show, calls nextMessage itself, so the chain only moves on when a step or its UI asks
 * for the next one. At the same time, requests that are not awaited refresh the bag, mail,
 * exchange and store counts in Preferences, and any of them may turn redPointHint back on. None of
 * this runs when AppManager.isSimplify is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CustomData;
using System;

public class LobbyMessage : MonoBehaviour {

	public GameObject expireUIPrefab;
	/// <summary>
	/// Static so that the static nextMessage and addOrFireMessage can reach it. A count above zero
	/// means notices are still waiting to be shown.
	/// </summary>
	private static Queue<Action> orderedMessage = new Queue<Action>();

	private void setOrderedMessage(){
		// Clearing first means that enabling the lobby again restarts from daily sign-in instead
		// of adding a second run after leftover steps.
		orderedMessage.Clear();
		orderedMessage.Enqueue(checkDailySignIn);
		orderedMessage.Enqueue(showJumperActivity);
		orderedMessage.Enqueue(requestExpireList);
		orderedMessage.Enqueue(checkLevel);
		orderedMessage.Enqueue(syncTaskData);
		orderedMessage.Enqueue(checkCard);
		orderedMessage.Enqueue(checkGift);
	}

	/// <summary>
	/// While steps are waiting, the action goes to the end and runs after them; once the queue is
	/// empty it is triggered at once.
	/// </summary>
	public static void addOrFireMessage(Action action){
		if (orderedMessage.Count > 0) {
			orderedMessage.Enqueue(action);
		} else {
			action.trigger();
		}
	}

	void OnEnable(){
		// Reset before the background requests start, so only this visit's results can turn it
		// back on.
		DataStore.player.redPointHint = false;
		// Must be read before the next line overwrites LoginTime, or lastLoginTime would always be
		// the current login.
		DataStore.player.lastLoginTime = long.Parse(Preferences.LoginTime);
		Preferences.LoginTime = DataStore.nowTick.ToString();

		// 審核中則不觸發以下訊息
		if (AppManager.isSimplify) {
			return;
		}

		// Filling the queue must come before nextMessage, or there would be nothing to fire.
		setOrderedMessage();
		nextMessage();
		syncSendInfo();
		requestBagCount();
		requestMail();
		requestExchangeProduct();
		requestPurchaseList();
	}

	void OnDisable(){
		GiftRoot.instance.show(false);
	}

	/// <summary>
	/// Each call dequeues and triggers exactly one step and does nothing when the queue is empty,
	/// so every extra call skips a step.
	/// </summary>
	public static void nextMessage(){
		if (orderedMessage.Count > 0) {
			Action next = orderedMessage.Dequeue();
			next.trigger();
		}
	}

	async private void showJumperActivity(){
		await RoomActivityBanner.Instance.requestActivityInfo();
		JumperActivityManager.nextJumperActivity();
	}

	//get server message

	async private void checkDailySignIn(){
		// When a result arrives, the four tuple values go to the sign-in board and the queue is
		// not advanced here.
		var result = await ServerProxy.getDailySignIn ();
		if (result != null) {
			//setDailySginInBoard
			DailySpinGame.Instance.setInit (result.Item1, result.Item2, result.Item3,result.Item4);
		} else {
			nextMessage ();
		}
	}

	async private void syncSendInfo(){
		var ts = new System.Threading.CancellationTokenSource ();
		try{
			await ServerProxy.sendInfoGet (ts.Token); 
		} catch {
			Debug.LogWarning ("取得寄送資訊失敗");
		}	
	}

	private void checkLevel(){
		// Starts the level sync without awaiting it, and this method does not call nextMessage.
		ServerProxy.syncLevel ().forget ();
	}

	async public static void requestBagCount(){
		int count = 0;
		var ts = new System.Threading.CancellationTokenSource ();
		try{
			CartProductInfo[] productInfo = await ServerProxy.getShipperList(ts.Token);
			// A null list or an exception leaves the earlier bagCount in place.
			if (productInfo != null) {
				count = productInfo.Length;
				Preferences.bagCount = count;
			}	
		} catch {
			Debug.LogWarning ("取得玩家背包失敗");
		}
	}

	async public static void requestMail(){
		int count = 0;
		MailListInfo[] mailInfo = await ServerProxy.getMailList();
		if(mailInfo != null){
			for (int i = 0; i < mailInfo.Length; i++) {
				// Only mail with the MAIL_NEW status is counted: with 3 mails of which 2 are new,
				// mailCount becomes 2 and the hint is set.
				if (mailInfo [i].status == (int)MAIL_STATUS.MAIL_NEW) {
					count++;
				}
			}
			Preferences.mailCount = count;
			if(count > 0) DataStore.player.redPointHint = true;
		}
	}

	async private void requestExchangeProduct(){
		System.Threading.CancellationTokenSource ts = null;
		List<string> list = null;
		try{
			// Set to false before the request, so the flag reflects only this fetch; an exception
			// leaves it false.
			Preferences.newExchangeProduct = false;
			list = new List<string> ();
			list.Clear ();

			ts = new System.Threading.CancellationTokenSource ();
			var exchangeInfo = await ServerProxy.getSwopList(ts.Token);
			if (exchangeInfo != null) {
				for (int i = 0; i < exchangeInfo.Item1.Length; i++) {
					var key = Util.exchangeProductPreferenceKey (exchangeInfo.Item1 [i].id);
					var currentTime = DataStore.nowTick;
					// A per-product PlayerPrefs key marks the product as seen. Only an id seen for
					// the first time raises the flag and the hint, and the same id is no longer
					// new on later visits.
					if (!PlayerPrefs.HasKey (key)) {
						Preferences.newExchangeProduct = true;
						PlayerPrefs.SetFloat (key, currentTime);
						DataStore.player.redPointHint = true;
					}
					list.Add (exchangeInfo.Item1 [i].id);
				}
			}
		} catch {
			Debug.LogWarning ("取得兌換清單失敗");
		}
	}

	async private void requestPurchaseList(){
		// Uses the same first-seen key scheme as the exchange list, but with store product ids.
		Preferences.newPurchaseProduct = false;
		var list = new List<string> ();
		list.Clear ();

		var storeInfo = await ServerProxy.getStoreInfoList();
		if (storeInfo != null) {
			for (int i = 0; i < storeInfo.Length; i++) {
				var key = Util.purchaseProductPreferenceKey(storeInfo [i].id);
				var currentTime = DataStore.nowTick;
				if (!PlayerPrefs.HasKey (key)) {
					Preferences.newPurchaseProduct = true;
					PlayerPrefs.SetFloat (key, currentTime);
					DataStore.player.redPointHint = true;
				}
				list.Add (storeInfo [i].id);
			}
		}

	}

	private static void updateCachedMissionPoint(int newMissionPoint) {
		var deltaMissionPoint = newMissionPoint - DataStore.player.clientCachedMissionPoint;

		var isPassTomorrow = Util.equalDate (DataStore.player.lastLoginTime); // 是否為隔日登入
		if(!isPassTomorrow || (isPassTomorrow && DataStore.player.clientCachedMissionPoint!=0 && deltaMissionPoint > 0)){
			// 滿足以下兩條件的任一，即表示行為等同登入之初次同步數據
			// 1. 今日第一次登入
			// 2  玩家今日登入過，且客戶端內部快取的活躍值不為0(非登入之初次同步數據)，且有增減數值(當日有提高活躍度)
		}
		// The stored value becomes the baseline for the delta on the next call.
		DataStore.player.clientCachedMissionPoint = newMissionPoint; // 重置客戶端緩存任務點
	}


	async public static void syncTaskData(){
		var ts = new System.Threading.CancellationTokenSource ();
		try{
			var missionData = await ServerProxy.getMission(ts.Token);
			if (missionData != null) {
				int missionPoint = missionData.Item1;
				updateCachedMissionPoint (missionPoint);

				int chest = 0;
				var chestData = new List<TaskChestData>();
				chestData.Clear();
				if (missionData.Item3 != null) {
					chestData = missionData.Item3.toList<TaskChestData>();
				}
				for (int i = 0; i < chestData.Count; i++){
					// Counts unopened chests the points already cover: with 60 points and unopened
					// chests needing 50 and 100, chest is 1.
					if(chestData[i].open == 0 && chestData[i].pointNeed <= missionPoint)
						chest++;
				}

				// The prompt appears only when claimable chests exist and their number differs
				// from last time. Its confirm button opens the mission page, and its other
				// callback advances the queue.
				bool chestChange = Preferences.missionChest != chest;
				Preferences.missionChest = chest;
				if (chest > 0 && chestChange) {
					DataStore.player.redPointHint = true;
					var message = LanguageService.Instance.getFromFile ("TASK_CHEST_AVAILABLE", "猫儿提醒您\n活跃值足够领取新奖励球啦\n快来看看！").toNewLine();
					SysInfoManager.Instance.showMsgBox (message, -1, LanguageService.Instance.getFromFile ("GO_TO_GET_IT", "前往领取"),
						() => { PageManager.Instance.nextPage(PageName.mission).forget(); },
						() => { LobbyMessage.nextMessage(); }
					).forget();
				} else {
					LobbyMessage.nextMessage();
				}
			} else {
				LobbyMessage.nextMessage();
			}
		}catch{
			Debug.LogWarning ("syncTaskData interrupt");
			LobbyMessage.nextMessage();
		}
	}

	async private void requestExpireList(){
		var dataInfo = await ServerProxy.getExpireList();
		if (dataInfo == null) { 
			LobbyMessage.nextMessage();
			return;
		}

		var expireInfoList = new List<CartProductInfo>();
		expireInfoList.Clear();
		// Copies the products so ExpireUI receives a List, and a dataInfo.Item3 of 1 marks the
		// currency as coin.
		for (int i = 0; i < dataInfo.Item1.Length; i++) {
			expireInfoList.Add (dataInfo.Item1 [i]);
		}

		if (expireInfoList.Count > 0) {
			// The UI is placed under this object's parent, and advancing the queue is left to it.
			ExpireUI Ui = Util.createGameObjWithPrefab (expireUIPrefab, gameObject.transform.parent).GetComponent<ExpireUI>();
			Ui.expireList = expireInfoList;
			Ui.exchangeCurrency = dataInfo.Item2;
			Ui.isCoin = dataInfo.Item3 == 1 ? true : false;
			Ui.setUIInfo();
		} else {
			LobbyMessage.nextMessage();
		}
	}

	async public static void checkGift(){
		DataStore.cache.storeStuffInfo = await ServerProxy.getGiftPurchase();
		// The last queued step; it shows only the first gift whose id passes
		// Preferences.checkGiftShow and does not call nextMessage.
		if (DataStore.cache.storeStuffInfo != null && DataStore.cache.storeStuffInfo.Length > 0) {
			GiftRoot.instance.show (true);
			GiftRoot.instance.init ();
			for (int i = 0; i < DataStore.cache.storeStuffInfo.Length; i++) {
				if (Preferences.checkGiftShow (DataStore.cache.storeStuffInfo [i].id)) {
					GiftManager.Instance.ShowDetail (i);
					break;
				}
			}
		}
	}

	async private void checkCard(){
		StoreStuffInfo weekCard = null;
		StoreStuffInfo monthCard = null;
		bool isNone = true;

		// serverTime is multiplied by 1000 before it is compared with the expire values.
		var localTime = DataStore.serverTime * 1000;
		// The store list is fetched only if at least one card is unexpired with its get flag still
		// 0.
		if ((DataStore.player.weekCardExpire > localTime && DataStore.player.weekGet == 0) || 
			(DataStore.player.monthCardExpire > localTime && DataStore.player.monthGet == 0)) {
			
			var info = await ServerProxy.getStoreInfoList();
			if (info != null) {
				for (int i = 0; i < info.Length; i++) {
					if (info [i].type == STORE_STUFF_TYPE.WEEKCARD && 
						DataStore.player.weekCardExpire > localTime && DataStore.player.weekGet == 0) {
						isNone = false;
						weekCard = info [i];
					} else if (info [i].type == STORE_STUFF_TYPE.MONTHCARD && 
						DataStore.player.monthCardExpire > localTime && DataStore.player.monthGet == 0) {
						isNone = false;
						monthCard = info [i];
					}
				}
			}
		}
		// isNone also stays true when the store list is null or holds no matching card type. A
		// card that does not qualify is passed on as null.
		if (isNone) {
			LobbyMessage.nextMessage ();
		} else {
			ReceiveCardUI.Instance.showUI (weekCard, monthCard);
		}
	}

}
