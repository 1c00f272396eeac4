/*
 * Drives a popup with a continue view, which counts down, and a time-up view, shown when setTime
 * receives 0 or the startContinueCountDown coroutine ends. Each time it is enabled, it returns to
 * the continue view and, unless AppManager.isSimplify, re-checks whether today's share reward
 * applies. For bound players, the share button captures the catch image and opens the share
 * screen. A finished share goes to shareSuccessCallBack, which claims the reward only when
 * dailyFlag is set.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using System;

public class ShareBoxUI : MonoBehaviour
{
	public ButtonBase shareCatchButton;


	public GameObject continueGrupObj;
	public GameObject timeUpGrupObj;


	public ButtonBase closeShareBoxButton_timeUp;
	
	public GameTimeCount continueTimeText;
	
	public RectTransform shareScreen;
	public ButtonBase closeShareScreenButton;
	
	public ButtonBase shareToFriendButton;
	public ButtonBase shareToMyAreaButton;
	public ButtonBase cancelShareButton;

	public UrlImage productImage;
	public Text productName;

	public GameObject firstShareObj;
	public Text firstShareText;

	/// <summary>
	/// Set only by ShowMyDailyShare; shareSuccessCallBack reads it to decide whether to request the
	/// reward.
	/// </summary>
	[HideInInspector]
	public bool dailyFlag = false;

	private void OnEnable ()
	{
		continueGrupObj.SetActive (true);
		timeUpGrupObj.SetActive (false);

        if (AppManager.isSimplify)
        {
            firstShareObj.SetActive(false);
        }
        else
        {
		    ShowMyDailyShare ();
        }

		productImage.targetImage.enabled = true;
	}

	public void Start ()
	{
        if (AppManager.isSimplify)
        {
            shareCatchButton.gameObject.SetActive(false);
        }
		// The handler is wired even when the button is hidden above.
		shareCatchButton.clickHandler = ShowMyCatchScreen;
		shareCatchButton.isCancel = true;
		
		
		
		closeShareBoxButton_timeUp.clickHandler = Close;
		closeShareBoxButton_timeUp.isCancel = true;


		closeShareScreenButton.clickHandler = CloseShareScreen;
		closeShareScreenButton.isCancel = true;

		shareToFriendButton.clickHandler = shareWeiXinFriend;
		shareToMyAreaButton.clickHandler = shareWeiXinGroup;
		cancelShareButton.clickHandler = CloseShareScreen;
		cancelShareButton.isCancel = true;

		TaskExtensions.forget (productImage.setUrl (DataStore.currentRoomInfo.icon, true));
		productName.text = Util.trimNewLine(DataStore.currentRoomInfo.name);
	}
	
	public void Close ()
	{
		gameObject.SetActive (false);
	}

	public void ShowAccountBinding()
	{
		BindBoxUI.GetInstance (gameObject.GetComponent<Transform>());
	}

	void onWxBind(LoginType type, string name, List<string> userInfo, string unionId)
	{
		ShowShareCatch ();
	}

	public void ShowShareCatch ()
	{
		shareScreen.gameObject.SetActive (true);
	}
	
	public void CloseShareScreen ()
	{
		shareScreen.GetComponent<PopUpEffect> ().closeUI (false);
	}


	/// <summary>
	/// Does nothing for bound players; without the app installed, it shows a message and skips
	/// login.
	/// </summary>
	public void BindToWeiXin ()
	{
		if (!DataStore.player.binded) {

			if (!WeiXinSDK.Instance.isInstalled) {
				TaskExtensions.forget (SysInfoManager.Instance.showMsgBox ("亲，您还没有安装微信", -1f, null, null, null));
				return;
			}

			WeiXinSDK.Instance.login (onWxBind);
		}
	}
	
	public void shareWeiXinGroup()
	{
		// If the captured file is missing, nothing is sent and the share screen stays open.
		if (System.IO.File.Exists (CatchImg.Instance.dataPath)) {
			WeiXinSDK.Instance.share (1, CatchImg.Instance.dataPath, shareSuccessCallBack);
			CloseShareScreen ();
		}

	}
	
	public void shareWeiXinFriend()
	{

		if (System.IO.File.Exists (CatchImg.Instance.dataPath)) {
			WeiXinSDK.Instance.share (0, CatchImg.Instance.dataPath, shareSuccessCallBack);
			CloseShareScreen ();
		}
	}


	public void share ()
	{
			ShowShareCatch ();
	}


	public void nativeShare() {
		string link = string.Empty;
		if (System.IO.File.Exists (CaptureImg.Instance.dataPath)) {
			NativeShare.Share (link, CaptureImg.Instance.dataPath, string.Empty, string.Empty, "image/png", true, string.Empty);
			// Called as soon as NativeShare.Share returns, with no completion result.
			shareSuccessCallBack ();
		}
	}

	public async void shareSuccessCallBack()
	{
		// The popup closes after the server call either way. Setting lastShareTime to nowTick on
		// success makes the next ShowMyDailyShare hide the reward.
		if (dailyFlag) {
			var result = await ServerProxy.shareGet();

			if(result == Result.Success) {
                TaskExtensions.forget(SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("SYSINFO_SHARE_SUCCESS", "分享成功!\n奖励已寄到您的收件箱"), -1f, null, null, null));
				DataStore.player.lastShareTime = DataStore.nowTick;
			}
		}

		Close ();
	}

	public void ShowMyDailyShare()
	{
		dailyFlag = false;
		firstShareObj.SetActive(false);
		
		// The reward shows only if lastShareTime, divided by 1000, is not today and shareCoinGet
		// is positive.
		if(!Util.equalDate(DataStore.player.lastShareTime/1000) && DataStore.player.shareCoinGet > 0) {
			dailyFlag = true;
			firstShareObj.SetActive(true);
			firstShareText.text = DataStore.player.shareCoinGet + string.Empty;
		}
	}
	
	public async void ShowMyCatchScreen()
	{
        Debug.Log("ShowMyCatchScreen binded: " + DataStore.player.binded);
		if(DataStore.player.binded) {
			// The share buttons check the file at CatchImg.Instance.dataPath, so the capture is
			// awaited first.
			await CatchImg.Instance.getCatchImg();
			this.share ();
		}
		else {
            
			string bindMsg = LanguageService.Instance.getFromFile("SHARE_DAILY_TO_BIND", "您的帳號未綁定\n分享需要綁定帳號");
            BindBoxUI.GetInstance(this.gameObject.transform).setMsg(bindMsg);
			
		}
	}

	public void onTimeOut()
	{
		continueGrupObj.SetActive (false);
		timeUpGrupObj.SetActive (true);
	}
	
	public void setTime(int time)
	{

		continueTimeText.setTime (time);
		
		// Only an exact 0 switches views; negative values do not.
		if(time == 0) {
			onTimeOut();	
		}
	}


	public IEnumerator startContinueCountDown(float time, System.Action callback = null)
	{
		
		float endTime = Time.time + time;
		
		while(endTime > Time.time) {
			
			// Remaining time is truncated, so 2.95 seconds shows 2 and the last fraction of a
			// second shows 0. The display refreshes about every 0.1 seconds.
			continueTimeText.setTime((int)(endTime - Time.time));
			yield return new WaitForSeconds(0.1f);
		}
		
		onTimeOut();
		
		if(callback != null) {
			callback();
		}
		
		yield return null;
	}

	
}
