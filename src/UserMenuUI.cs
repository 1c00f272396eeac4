/*
 * Drives the user settings popup: a tabbed menu with account, system and notification pages, plus
 * confirm popups for exit, logout, binding, invites and sharing. Start wires each ButtonBase to a
 * handler, creates one Android Java controller object that the share handlers keep using, and
 * fills the labels, toggles and volume bar from DataStore and Preferences. The tab methods share
 * ChangeMenuContent, which hides every page and tints the top buttons before the caller shows its
 * own page and whitens its own button. Toggle pairs write their Preferences flag and animate their
 * checkmarks through changeCheckMarkSize. The volume slider, mute button and fill images stay in
 * step through VolumeChange.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.IO;

public class UserMenuUI : MonoBehaviour
{
	/// <summary>
	/// The next four fields feed createLanguage: the option prefab, the button the filter is bound
	/// to, the text passed as the option label, and the grid the options are placed under.
	/// </summary>
	public GameObject LanguageoptionPrefab;
	public LanguageFilterButton languageButton;
	public Text languageName;
	public GameObject languageGrid;
	
	public ButtonBase CloseUserMenuButton;
	public ButtonBase AccountButton;
	public ButtonBase AccountBindingButton;
	public ButtonBase CloseMenuAccountBindingButton;
	public ButtonBase SystemButton;
	public ButtonBase QualityHighButton;
	public ButtonBase QualityLowButton;
	public ButtonBase CloseMenuSystemLanguageButton;
	public ButtonBase RestartAppOkButton;
	public ButtonBase closeMenuAccountBinding;
	public ButtonBase closeMenuChangeName;
	public ButtonBase closeMenuSystemLanguage;
	public ButtonBase closeRestartApp;
	public ButtonBase closeLogoutApp;
	public ButtonBase closeExitApp;
	public Toggle SystemQuality_H;
	public Toggle SystemQuality_L;
	
	public Slider VolumeSlide;
	public Image[] VolumeFill;
	public Sprite VolumeMuteImg;
	public Sprite VolumeUnMuteImg;
	public ButtonBase VolumeMuteButton;
	/// <summary>
	/// True when the bar shows zero segments. VolumeChange and InitVolume set it, and VolumeMute
	/// reads it to choose between muting and restoring.
	/// </summary>
	private bool isMute;
	
	public ButtonBase NotifyButton;
	public ButtonBase ActivityOnButton;
	public ButtonBase ActivityOffButton;
	public ButtonBase NewProductOnButton;
	public ButtonBase NewProductOffButton;
	public ButtonBase OccupiedExpireOnButton;
	public ButtonBase OccupiedExpireOffButton;
	public ButtonBase ShoppingCartExpireOnButton;
	public ButtonBase ShoppingCartExpireOffButton;
	
	public Toggle ActivityNotify_on;
	public Toggle ActivityNotify_off;
	public Toggle NewProduct_on;
	public Toggle NewProduct_off;
	public Toggle OccupiedExpire_on;
	public Toggle OccupiedExpire_off;
	public Toggle ShoppingCartExpire_on;
	public Toggle ShoppingCartExpire_off;
	
	public ButtonBase MenuOtherButton;
	public ButtonBase ExitButton;
	public ButtonBase ExitAppCancelButton;
	public ButtonBase ExitAppOkButton;
	
	public Text playerNameText;
	public Text accountId;
	public Text AccountBindingType;
	public ButtonBase WeiXinBindButton;
	public ButtonBase AccountLogoutButton;
	public ButtonBase LogoutOKButton;
	public ButtonBase LogoutCancelButton;

	public ButtonBase openMyInvite;
	public ButtonBase openInputInvite;
	public GameObject cantInputInvite;
	
	
	public InputField inputInviteCodeField;
	public ButtonBase sendInviteCodeButton;
	public ButtonBase closeInputInviteCodeButton;
	public ButtonBase closeInputInviteCode;

	
	public ButtonBase inviteSuccessOkButton;
	public ButtonBase closeInviteSuccessButton;

	public ButtonBase gotoMailBoxButton;
	public ButtonBase gotoBindButton;

	public ButtonBase closeNeedToBindButton;
	public ButtonBase needToBindOkButton;

	/// <summary>
	/// Holds the code last committed in inputInviteCodeField. The onEndEdit listener fills it, so
	/// it changes when editing ends rather than on each keystroke. The close path and the failure
	/// paths reset it to empty.
	/// </summary>
	public string inputInviteCode;

	public Text invitePlayerNum;
	public Text myInviteCode;
	
	public ButtonBase shareInviteCodeButton;

	public ButtonBase closeMyInviteButton;
	public ButtonBase closeMyInvite;
	public ButtonBase closeShareScreenButton;
	public ButtonBase shareToFriendButton;
	public ButtonBase shareToMyAreaButton;
	public ButtonBase cancelShareButton;


	/// <summary>
	/// Created once in Start and used by the two share handlers, which do nothing while it is null.
	/// </summary>
	private AndroidJavaObject weixin = null;
	string FBID;
	
	public RectTransform MenuAccount;
	public RectTransform ExitApp;
	public RectTransform LogoutAccount;
	public RectTransform MenuAccountBinding;
	public RectTransform MenuSystem;
	public RectTransform MenuSystemLanguage;
	public RectTransform RestartApp;
	public RectTransform TopButtons;
	public RectTransform MenuNotify;
	public RectTransform myInviteScreen;
	public RectTransform inputInviteScreen;
	public RectTransform inviteSuccessScreen;
	public RectTransform needToBindScreen;
	public RectTransform shareScreen;
	/// <summary>
	/// Built in Start with a single group, index 0, which holds the filter returned by
	/// initLanguageScreen.
	/// </summary>
	private LanguageFilterManager languageGroup = null;
	/// <summary>
	/// Runs on every enable, so the menu reopens on the account page each time, with its turn-page
	/// sound, and the invite-locked notice is hidden again.
	/// </summary>
	void OnEnable() {
		ShowMenuAccount();
		
		if(null != cantInputInvite) {
			cantInputInvite.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// On the first enable OnEnable has already run ShowMenuAccount, so the two lines at the end
	/// that hide the system and notify pages repeat what ChangeMenuContent did. Otherwise this
	/// method only wires handlers and fills the views.
	/// </summary>
	public void Start() {

		CloseUserMenuButton.clickHandler = Close;
		CloseUserMenuButton.isCancel = true;
		
		AccountButton.clickHandler = ShowMenuAccount;
		AccountButton.isSpecial = true;

		AccountBindingButton.clickHandler = ShowAccountBinding;
		WeiXinBindButton.clickHandler = BindToWeiXin;
		AccountLogoutButton.clickHandler = ShowLogout;
		LogoutOKButton.clickHandler = LogoutGame;
		LogoutCancelButton.clickHandler = CancelLogoutGame;
		LogoutCancelButton.isCancel = true;
		CloseMenuAccountBindingButton.clickHandler = CloseAccountBinding;
		CloseMenuAccountBindingButton.isCancel = true;
		
		// The menu root is itself a cancel button, so a click on it closes the whole menu the same
		// way CloseUserMenuButton does.
		gameObject.GetComponent<ButtonBase>().clickHandler = Close;
		gameObject.GetComponent<ButtonBase>().isCancel = true;

		SystemButton.clickHandler = ShowMenuSystem;
		SystemButton.isSpecial = true;
	
		// The listener is attached before InitVolume runs. Setting the stored volume there
		// therefore also runs VolumeChange, which sends the level to AudioManager whenever it
		// differs from the slider's current value.
		VolumeSlide.onValueChanged.AddListener((a=>VolumeChange()));
		VolumeMuteButton.clickHandler = VolumeMute;
		InitVolume();
		
		QualityHighButton.clickHandler = Quality_H;
		QualityLowButton.clickHandler = Quality_L;
		CloseMenuSystemLanguageButton.clickHandler = CloseSystemLanguage;
		CloseMenuSystemLanguageButton.isCancel = true;
		RestartAppOkButton.clickHandler = CloseRestartApp;
		
		NotifyButton.clickHandler = ShowMenuNotify;
		NotifyButton.isSpecial = true;
		ActivityOnButton.clickHandler = ActivityNotifyOn;
		ActivityOffButton.clickHandler = ActivityNotifyOff;
		NewProductOnButton.clickHandler = NewProductOn;
		NewProductOffButton.clickHandler = NewProductOff;
		OccupiedExpireOnButton.clickHandler = OccupiedExpireOn;
		OccupiedExpireOffButton.clickHandler = OccupiedExpireOff;
		ShoppingCartExpireOnButton.clickHandler = ShoppingCartExpireOn;
		ShoppingCartExpireOffButton.clickHandler = ShoppingCartExpireOff;
		
		
		MenuOtherButton.clickHandler = ShowMenuOther;
		MenuOtherButton.isSpecial = true;
		
		ExitButton.clickHandler = ShowExitApp;
		ExitAppCancelButton.clickHandler = CloseExitApp;
		ExitAppCancelButton.isCancel = true;
		ExitAppOkButton.clickHandler = DoExitApp;
		ExitAppOkButton.isCancel = true;

		closeMenuAccountBinding.clickHandler = CloseAccountBinding;
		closeMenuAccountBinding.isCancel = true;
		closeMenuSystemLanguage.clickHandler = CloseSystemLanguage;
		closeMenuSystemLanguage.isCancel = true;
		closeRestartApp.clickHandler = CloseRestartApp;
		closeRestartApp.isCancel = true;
		closeLogoutApp.clickHandler = CancelLogoutGame;
		closeLogoutApp.isCancel = true;
		closeExitApp.clickHandler = CloseExitApp;
		closeExitApp.isCancel = true;
		
		// The lambda passes the field by reference, so inputValueChange writes the finished text
		// straight into inputInviteCode.
		inputInviteCodeField.onEndEdit.AddListener((a=>inputValueChange(ref inputInviteCode, inputInviteCodeField.text)));
		openMyInvite.clickHandler = showMyInviteScreen;
		openMyInvite.isSpecial = true;
		closeMyInviteButton.clickHandler = closeMyInviteScreen;
		closeMyInviteButton.isCancel = true;
		closeMyInvite.clickHandler = closeMyInviteScreen;
		closeMyInvite.isCancel = true;
		
		openInputInvite.clickHandler = showInputInviteScreen;
		openInputInvite.isSpecial = true;
		closeInputInviteCodeButton.clickHandler = closeInputInviteScreen;
		closeInputInviteCodeButton.isCancel = true;
		closeInputInviteCode.clickHandler = closeInputInviteScreen;
		closeInputInviteCode.isCancel = true;
		sendInviteCodeButton.clickHandler = sendInviteCode;
		sendInviteCodeButton.isSpecial = true;

		shareInviteCodeButton.clickHandler = shareInviteCode;
		shareInviteCodeButton.isSpecial = true;
		closeShareScreenButton.clickHandler = closeShareScreen;
		closeShareScreenButton.isCancel = true;
		
		gotoMailBoxButton.clickHandler = gotoMail;
		gotoMailBoxButton.isSpecial = true;
		inviteSuccessOkButton.clickHandler = closeInviteSuccessScreen;
		inviteSuccessOkButton.isCancel = true;
		closeInviteSuccessButton.clickHandler = closeInviteSuccessScreen;
		closeInviteSuccessButton.isCancel = true;
		
		closeNeedToBindButton.clickHandler = closeNeedToBind;
		closeNeedToBindButton.isCancel = true;
		needToBindOkButton.clickHandler = closeNeedToBind;
		needToBindOkButton.isCancel = true;
		gotoBindButton.clickHandler = gotoBind;
		gotoBindButton.isSpecial = true;

		shareToFriendButton.clickHandler = shareWeiXinFriend;
		shareToFriendButton.isSpecial = true;
		shareToMyAreaButton.clickHandler = shareWeiXinGroup;
		shareToMyAreaButton.isSpecial = true;
		cancelShareButton.clickHandler = closeShareScreen;
		cancelShareButton.isCancel = true;
		
		weixin = new AndroidJavaObject("com.finger.wwg.wxapi.WeiXinController");
	
		playerNameText.text = DataStore.player.name;
		accountId.text = DataStore.player.accountId;
		myInviteCode.text = DataStore.player.invite;
		// showMyInviteScreen later replaces this text with the server's refreshed count and limit.
		invitePlayerNum.text = LanguageService.Instance.getFromFile("USER_MENU_INVITE_NUM","已邀请人数") + " " + DataStore.player.inviteNum + "/10";

		// There are three cases, chosen by binding state. A bound player who has not been invited
		// sees the invite-input button. A bound player who has been invited has it hidden. An
		// unbound player sees the binding button instead. The binding button is hidden whenever a
		// bind id is stored.
		if(Preferences.bindId != string.Empty && false == DataStore.player.hasInvite) {
			AccountBindingType.text = LanguageService.Instance.getFromFile("WEI_XIN","微信");
			AccountBindingButton.gameObject.SetActive(false);
			openInputInvite.gameObject.SetActive(true);
		}
		else if(Preferences.bindId != string.Empty && true == DataStore.player.hasInvite){
			AccountBindingType.text = LanguageService.Instance.getFromFile("WEI_XIN","微信");
			AccountBindingButton.gameObject.SetActive(false);
			openInputInvite.gameObject.SetActive(false);
		}
		else if(Preferences.bindId == string.Empty) {
			AccountBindingType.text = LanguageService.Instance.getFromFile("USER_MENU_BIND_TYPE","未綁定");
			AccountBindingButton.gameObject.SetActive(true);
			openInputInvite.gameObject.SetActive(false);
		}
			
		// Each on/off pair is set so that exactly one toggle is on, matching its Preferences flag.
		// The handlers below rely on this to tell which side is current.
		if(Preferences.activityNotify) {
			ActivityNotify_on.isOn = true;
			ActivityNotify_off.isOn = false;
		}
		else {
			ActivityNotify_on.isOn = false;
			ActivityNotify_off.isOn = true;
		}
		
		if(Preferences.newProductNotify) {
			NewProduct_on.isOn = true;
			NewProduct_off.isOn = false;
		}
		else {
			NewProduct_on.isOn = false;
			NewProduct_off.isOn = true;
		}
		
		if(Preferences.occupiedNotify) {
			OccupiedExpire_on.isOn = true;
			OccupiedExpire_off.isOn = false;
		}
		else {
			OccupiedExpire_on.isOn = false;
			OccupiedExpire_off.isOn = true;
		}
	
		if(Preferences.productOverNotify) {
			ShoppingCartExpire_on.isOn = true;
			ShoppingCartExpire_off.isOn = false;
		}
		else {
			ShoppingCartExpire_on.isOn = false;
			ShoppingCartExpire_off.isOn = true;
		}
		
		if(Preferences.screenQuality) {
			SystemQuality_H.isOn = true;
			SystemQuality_L.isOn = false;
		}
		else {
			SystemQuality_H.isOn = false;
			SystemQuality_L.isOn = true;
		}
		
		// If languageButton is not assigned, addGroup receives null, because createLanguage only
		// logs in that case.
		languageGroup = new LanguageFilterManager();
		languageGroup.addGroup(0,initLanguageScreen());
		
		MenuSystem.gameObject.SetActive(false);
		MenuNotify.gameObject.SetActive(false);
	}
	
	// CloseUserMenu
	public void Close() {
		// The root's PopUpEffect is closed with true, while every sub-popup in this class passes
		// false.
		gameObject.GetComponent<PopUpEffect>().closeUI(true);
	}
	
	// Exit
	public void ShowExitApp() {
		ExitApp.gameObject.SetActive(true);
	}
	public void CloseExitApp() {
		ExitApp.GetComponent<PopUpEffect>().closeUI(false);
	}
	public void DoExitApp() {
		Application.Quit();
	}
	
	// Account
	public void ShowMenuAccount() {
		// ChangeMenuContent must run first. It hides all pages and tints every top button, and the
		// lines after it reopen this page and whiten only this tab's images. In the other order,
		// this tab would end up tinted and hidden.
		AudioManager.Instance.playOnce(AudioManager.Instance.TurnPage);
		ChangeMenuContent();
		MenuAccount.gameObject.SetActive(true);
		Image[] buttonImgs = AccountButton.GetComponentsInChildren<Image>();
		foreach(Image img in buttonImgs) {
			img.color = Color.white;
		}
		
	}
	public void ShowAccountBinding() {
		MenuAccountBinding.gameObject.SetActive(true);
	}
	public void CloseAccountBinding() {
		MenuAccountBinding.GetComponent<PopUpEffect>().closeUI(false);
	}
	
	/// <summary>
	/// The login flow starts only when no bind id is stored; once the account is bound, a click
	/// does nothing. It uses a fresh Java controller object rather than the one created in Start.
	/// </summary>
	public void BindToWeiXin() {
		if(Preferences.bindId == string.Empty) {
			AndroidJavaObject weixin = new AndroidJavaObject("com.finger.wwg.wxapi.WeiXinController");
			weixin.Call("loginWX");
		}
	}

	public void ShowLogout() {
		LogoutAccount.gameObject.SetActive(true);
	}
	/// <summary>
	/// Both branches close the socket and clear the account preferences; only a bound account also
	/// calls logOutWX. The change to the login scene is awaited last, after the local account state
	/// has been cleared.
	/// </summary>
	public async void LogoutGame() {
		//登出
		if(Preferences.bindId != string.Empty) {				
			WebSocketManager.Instance.closeSocket();	
			AndroidJavaObject weixin = new AndroidJavaObject("com.finger.wwg.wxapi.WeiXinController");
			weixin.Call("logOutWX");
			Preferences.clearAccountPref();
		}
		else {
			WebSocketManager.Instance.closeSocket();	
			Preferences.clearAccountPref();
		}
		await AppManager.changeScene(GameDefine.SCENE_LOGIN);
	}
	public void CancelLogoutGame() {
		LogoutAccount.GetComponent<PopUpEffect>().closeUI(false);
	}
	
	public void showInputInviteScreen() {
		inputInviteScreen.gameObject.SetActive(true);
	}
	/// <summary>
	/// Clears both the field and the stored code, so a reopened screen starts empty and
	/// sendInviteCode cannot resend an old value.
	/// </summary>
	public void closeInputInviteScreen() {
		inputInviteCodeField.text = string.Empty;
		inputInviteCode = string.Empty;
		inputInviteScreen.GetComponent<PopUpEffect>().closeUI(false);
	}

	/// <summary>
	/// Unbound players get the need-to-bind popup instead. For bound players the screen opens
	/// before the server call, so it is visible while the count refreshes. A failed refresh shows
	/// -/- in place of the numbers.
	/// </summary>
	public async void showMyInviteScreen() {
		if(Preferences.bindId != string.Empty){
			myInviteScreen.gameObject.SetActive(true);

			var ret = await ServerProxy.refreshPlayerInvite();
			if(ret == Result.SUCCESS) {
				invitePlayerNum.text = LanguageService.Instance.getFromFile("USER_MENU_INVITE_NUM","已邀请人数") + " " + DataStore.player.inviteNum  + "/" +  DataStore.player.inviteLimit;
			}
			else {
				invitePlayerNum.text = LanguageService.Instance.getFromFile("USER_MENU_INVITE_NUM","已邀请人数") + " -/-";
			}
			// The share handlers read this cached image, so it is generated only when no file
			// exists yet for the player's invite code.
			if(!System.IO.File.Exists(Application.temporaryCachePath + "/" + DataStore.player.invite + ".jpg")) {
				CaptureImg.Instance.getInviteCodeImg();
			}
		}
	
		else {
			needToBindScreen.gameObject.SetActive(true);
		}
	}

	public void closeMyInviteScreen() {
		myInviteScreen.GetComponent<PopUpEffect>().closeUI(false);
	}
	/// <summary>
	/// Sends the code committed by onEndEdit. On success the player is marked as invited, the
	/// invite button is hidden, and BarMessage is asked for a new mail count when an instance
	/// exists. Each known error code, and the fallback, clears the input and shows its own message
	/// box. An empty code shows only the empty-field message and never reaches the server.
	/// </summary>
	public async void sendInviteCode() {
		if(inputInviteCode != string.Empty) {
			var ret = await ServerProxy.sendInvite(inputInviteCode);
			if(ret == Result.SUCCESS) {
				inviteSuccessScreen.gameObject.SetActive(true);
				DataStore.player.hasInvite = true;
				openInputInvite.gameObject.SetActive(false);
				if(null != BarMessage.Instance) {
					BarMessage.Instance.requestMailCount();
				}
			}
			else if(ret == Result.ERR_INVALID_REQUEST) {
				inputInviteCodeField.text = string.Empty;
				inputInviteCode = string.Empty;
				await SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("SYSINFO_INVITE_OVER","此邀请码已达邀请上限\n请换一个"));
			}
			else if(ret == Result.ERR_INVALID_RECEIPT) {
				inputInviteCodeField.text = string.Empty;
				inputInviteCode = string.Empty;
				await SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("SYSINFO_INVITE_WRONG","输入的邀请码为自身邀请码\n请换一个"));
			}
			else {
				inputInviteCodeField.text = string.Empty;
				inputInviteCode = string.Empty;
				await SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("SYSINFO_NO_INVITECODE","查无此邀请码\n请重新检查"));
			}
		}
		else {
			await SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("SYSINFO_INPUT_EMPTY","输入栏位不可为空"));
		}
	}
	public void closeNeedToBind() {
		needToBindScreen.GetComponent<PopUpEffect>().closeUI(false);
	}
	/// <summary>
	/// Swaps the need-to-bind popup for the binding panel, so the player can bind and then return
	/// to invites.
	/// </summary>
	public void gotoBind() {
		closeNeedToBind();
		ShowAccountBinding();
	}

	/// <summary>
	/// Hands off to RoomClowManager's mail handler, then closes the whole menu.
	/// </summary>
	public void gotoMail() {
		RoomClowManager.Instance.onMailClick();
		Close();
	}
	
	public void shareInviteCode() {
		shareScreen.gameObject.SetActive(true);
	}
	public void closeShareScreen() {
		shareScreen.GetComponent<PopUpEffect>().closeUI(false);
	}
	/// <summary>
	/// The call passes one comma-separated string: a leading 1 for this button (shareWeiXinFriend
	/// uses 0), an empty middle field, then the cached image path. If the image is missing or no
	/// Java object exists, nothing happens and the share screen stays open.
	/// </summary>
	public void shareWeiXinGroup() {
		string path = Application.temporaryCachePath + "/" + DataStore.player.invite + ".jpg";
		if(System.IO.File.Exists(path)) {
			if(weixin != null) {
				weixin.Call("WXShare", 1 + ",," + Application.temporaryCachePath + "/" + DataStore.player.invite + ".jpg");
				closeShareScreen();
			}
		}
	}
	/// <summary>
	/// Same as shareWeiXinGroup, except that the first field is 0.
	/// </summary>
	public void shareWeiXinFriend() {
		string path = Application.temporaryCachePath + "/" + DataStore.player.invite + ".jpg";
		if(System.IO.File.Exists(path)) {
			if(weixin != null) {
				weixin.Call("WXShare", 0 + ",," + Application.temporaryCachePath + "/" + DataStore.player.invite + ".jpg");
				closeShareScreen();
			}
		}
	}
	/// <summary>
	/// Closes the success popup and the input screen behind it together.
	/// </summary>
	public void closeInviteSuccessScreen() {
		inviteSuccessScreen.GetComponent<PopUpEffect>().closeUI(false);
		inputInviteScreen.GetComponent<PopUpEffect>().closeUI(false);
	}

	private void inputValueChange(ref string sendString, string txt) {
		sendString = txt;
	}
	
	// System
	public void ShowMenuSystem() {
		AudioManager.Instance.playOnce(AudioManager.Instance.TurnPage);
		ChangeMenuContent();
		MenuSystem.gameObject.SetActive(true);
		Image[] buttonImgs = SystemButton.GetComponentsInChildren<Image>();
		foreach(Image img in buttonImgs) {
			img.color = Color.white;
		}
	}
	
	/// <summary>
	/// Muting sets the slider to zero, which fires onValueChanged, so VolumeChange also runs and
	/// sets isMute. Unmuting always restores half volume, not the earlier level. Example with 5
	/// fill images: the step is 0.2, 0.5 / 0.2 rounds up to 3 segments, and AudioManager gets 0.6
	/// for both values.
	/// </summary>
	public void VolumeMute() {
		if(!isMute) {
			VolumeSlide.value = 0;
			for(int i = 0; i < VolumeFill.Length; i++) {
				VolumeFill[i].gameObject.SetActive(false);
			}
			VolumeMuteButton.GetComponent<Image>().sprite = VolumeMuteImg;
			AudioManager.Instance.onVolumeChanged(0,0);
		}
		else {
			VolumeSlide.value = 0.5f;
			float step = 1.0f / VolumeFill.Length;
			int rep = Mathf.Clamp(Mathf.CeilToInt(VolumeSlide.value / step), 0, VolumeFill.Length);
			for(int i = 0; i < rep; i++) {
				VolumeFill[i].gameObject.SetActive(true);
			}
			VolumeMuteButton.GetComponent<Image>().sprite = VolumeUnMuteImg;
			float volume = (float)rep / (float)VolumeFill.Length;
			float sound = (float)rep / (float)VolumeFill.Length;
			AudioManager.Instance.onVolumeChanged(sound,volume);
		}
	}
	
	/// <summary>
	/// Quantises the slider into segments: rep is the slider value divided by the step, rounded up,
	/// then clamped to the array length. Example with 4 images: the step is 0.25, and a value of
	/// 0.3 gives ceil(1.2) = 2, so two images show and AudioManager gets 0.5 for both sound and
	/// volume. Only a value of 0 or below gives zero segments, which switches the button to the
	/// mute icon.
	/// </summary>
	public void VolumeChange() {

		float step = 1.0f / VolumeFill.Length;
		int rep = Mathf.Clamp(Mathf.CeilToInt(VolumeSlide.value / step), 0, VolumeFill.Length);
		float volume = (float)rep / (float)VolumeFill.Length;
		float sound = (float)rep / (float)VolumeFill.Length;
		AudioManager.Instance.onVolumeChanged(sound,volume);
	
		// All images are hidden first and then the first rep are shown again, so lowering the
		// slider turns off the higher segments.
		for(int i = 0; i < VolumeFill.Length; i++) {
			VolumeFill[i].gameObject.SetActive(false);
		}
		for(int i = 0; i < rep; i++) {
			VolumeFill[i].gameObject.SetActive(true);
		}
		
		if(rep == 0) {
			VolumeMuteButton.GetComponent<Image>().sprite = VolumeMuteImg;
			isMute = true;
		}
		else if(rep > 0) {
			VolumeMuteButton.GetComponent<Image>().sprite = VolumeUnMuteImg;
			isMute = false;
		}

	}
	/// <summary>
	/// Uses the same segment rule as VolumeChange on the stored volume, and sets the icon and
	/// isMute. It does not call AudioManager itself.
	/// </summary>
	public void InitVolume() {
		VolumeSlide.value = Preferences.soundVolume;
		
		float step = 1.0f / VolumeFill.Length;
		int rep = Mathf.Clamp(Mathf.CeilToInt(VolumeSlide.value / step), 0, VolumeFill.Length);
		
		for(int i = 0; i < VolumeFill.Length; i++) {
			VolumeFill[i].gameObject.SetActive(false);
		}
		for(int i = 0; i < rep; i++) {
			VolumeFill[i].gameObject.SetActive(true);
		}
		if(rep == 0) {
			VolumeMuteButton.GetComponent<Image>().sprite = VolumeMuteImg;
			isMute = true;
		}
		else if(rep > 0) {
			VolumeMuteButton.GetComponent<Image>().sprite = VolumeUnMuteImg;
			isMute = false;
		}
	}

	/// <summary>
	/// Acts only when the low toggle is on, so clicking the option that is already selected leaves
	/// the setting and the animation alone.
	/// </summary>
	public void Quality_H () {
		if(SystemQuality_L.isOn) {
			SystemQuality_H.isOn = true;
			SystemQuality_L.isOn = false;
			Preferences.screenQuality = true;
			StartCoroutine(changeCheckMarkSize(SystemQuality_H.graphic.gameObject,SystemQuality_L.graphic.gameObject));
		}
	}
	
	public void Quality_L () {
		if(SystemQuality_H.isOn) {
			SystemQuality_L.isOn = true;
			SystemQuality_H.isOn = false;
			Preferences.screenQuality = false;
			StartCoroutine(changeCheckMarkSize(SystemQuality_L.graphic.gameObject,SystemQuality_H.graphic.gameObject));
		}
	}
	

	/// <summary>
	/// When button is missing, this logs and returns null. Otherwise it binds a new LanguageFilter
	/// to the button, gives it the language popup, the option grid, the restart popup and the
	/// option prefab, and then builds its options from dataSet.
	/// </summary>
	private LanguageFilter createLanguage(LanguageFilterButton button, Text optionTxtName, Dictionary<byte,string> dataSet) {
		if(null != button) {
			LanguageFilter instance = new LanguageFilter();
			button.bindLanguage(instance);
			instance.uiPrefab = MenuSystemLanguage.gameObject;
			instance.optionRoot = languageGrid.transform;
			instance.restartAPP = RestartApp;
			instance.optionPrefab = LanguageoptionPrefab;
			instance.setup(languageGrid.transform, optionTxtName, dataSet);
			return instance;
		}
		else {
			Debug.Log("languageButton obj null");
			return null;
		}
	}
	
	/// <summary>
	/// Only one language option, key 1, is offered. Its label comes from the language file, with a
	/// built-in fallback.
	/// </summary>
	private LanguageFilter initLanguageScreen() {
		Dictionary<byte,string> dataSetsLanguage = new Dictionary<byte,string>();
		dataSetsLanguage.Add(1,LanguageService.Instance.getFromFile("SIMPLIFIED_CHINESE","简体中文"));
		return createLanguage(languageButton, languageName, dataSetsLanguage);
	}
	public void CloseSystemLanguage() {
		MenuSystemLanguage.GetComponent<PopUpEffect>().closeUI(false);
	}
	public void ShowRestartApp() {
		RestartApp.gameObject.SetActive(true);
	}
	public void CloseRestartApp() {
		RestartApp.GetComponent<PopUpEffect>().closeUI(false);
	}
	
	// Notify
	
	public void ShowMenuNotify() {
		AudioManager.Instance.playOnce(AudioManager.Instance.TurnPage);
		ChangeMenuContent();
		MenuNotify.gameObject.SetActive(true);
		Image[] buttonImgs = NotifyButton.GetComponentsInChildren<Image>();
		foreach(Image img in buttonImgs) {
			img.color = Color.white;
		}
	}
	
	/// <summary>
	/// Follows the same pattern as the quality pair. The guard on the opposite toggle makes a
	/// repeated click a no-op, and the checkmark that grows is passed first to the coroutine.
	/// </summary>
	public void ActivityNotifyOn () {
		if(ActivityNotify_off.isOn) {
			ActivityNotify_on.isOn = true;
			ActivityNotify_off.isOn = false;
			Preferences.activityNotify = true;
			StartCoroutine(changeCheckMarkSize(ActivityNotify_on.graphic.gameObject,ActivityNotify_off.graphic.gameObject));
		}
	}
	
	public void ActivityNotifyOff () {
		if(ActivityNotify_on.isOn) {
			ActivityNotify_off.isOn = true;
			ActivityNotify_on.isOn = false;
			Preferences.activityNotify = false;
			StartCoroutine(changeCheckMarkSize(ActivityNotify_off.graphic.gameObject,ActivityNotify_on.graphic.gameObject));
		}
	}
	
	public void NewProductOn () {
		if(NewProduct_off.isOn) {
			NewProduct_on.isOn = true;
			NewProduct_off.isOn = false;
			Preferences.newProductNotify = true;
			StartCoroutine(changeCheckMarkSize(NewProduct_on.graphic.gameObject,NewProduct_off.graphic.gameObject));
		}
	}
	
	public void NewProductOff () {
		if(NewProduct_on.isOn) {
			NewProduct_off.isOn = true;
			NewProduct_on.isOn = false;
			Preferences.newProductNotify = false;
			StartCoroutine(changeCheckMarkSize(NewProduct_off.graphic.gameObject,NewProduct_on.graphic.gameObject));
		}
	}
	
	public void OccupiedExpireOn () {
		if(OccupiedExpire_off.isOn) {
			OccupiedExpire_on.isOn = true;
			OccupiedExpire_off.isOn = false;
			Preferences.occupiedNotify = true;
			StartCoroutine(changeCheckMarkSize(OccupiedExpire_on.graphic.gameObject,OccupiedExpire_off.graphic.gameObject));
		}
	}
	
	public void OccupiedExpireOff () {
		if(OccupiedExpire_on.isOn) {
			OccupiedExpire_off.isOn = true;
			OccupiedExpire_on.isOn = false;
			Preferences.occupiedNotify = false;
			StartCoroutine(changeCheckMarkSize(OccupiedExpire_off.graphic.gameObject,OccupiedExpire_on.graphic.gameObject));
		}
	}
	
	public void ShoppingCartExpireOn () {
		if(ShoppingCartExpire_off.isOn) {
			ShoppingCartExpire_on.isOn = true;
			ShoppingCartExpire_off.isOn = false;
			Preferences.productOverNotify = true;
			StartCoroutine(changeCheckMarkSize(ShoppingCartExpire_on.graphic.gameObject,ShoppingCartExpire_off.graphic.gameObject));
		}
	}
	public void ShoppingCartExpireOff () {
		if(ShoppingCartExpire_on.isOn) {
			ShoppingCartExpire_off.isOn = true;
			ShoppingCartExpire_on.isOn = false;
			Preferences.productOverNotify = false;
			StartCoroutine(changeCheckMarkSize(ShoppingCartExpire_off.graphic.gameObject,ShoppingCartExpire_on.graphic.gameObject));
		}
	}
	
	// The latest change of a pair of checkmarks; an earlier one still scaling them stops.
	private Dictionary<GameObject, object> checkMarkChange = new Dictionary<GameObject, object>();

	/// <summary>
	/// Creates a fresh token object and stores it for both checkmarks, so any older run on either
	/// one sees a different token and leaves its loop. becomeBig is reset to zero first, even if it
	/// was partly grown. Each frame, both scales move 0.2 toward their targets; the distance from
	/// zero to one is about 1.73, so a full swap takes 9 frames.
	/// </summary>
	public IEnumerator changeCheckMarkSize(GameObject becomeBig, GameObject becomeSmall) {
		var change = new object();
		checkMarkChange[becomeBig] = checkMarkChange[becomeSmall] = change;
		becomeBig.transform.localScale = Vector3.zero;
		while(checkMarkChange[becomeBig] == change && (becomeBig.transform.localScale != Vector3.one || becomeSmall.transform.localScale != Vector3.zero)) {
			becomeBig.transform.localScale = Vector3.MoveTowards(becomeBig.transform.localScale,Vector3.one,0.2f);
			becomeSmall.transform.localScale = Vector3.MoveTowards(becomeSmall.transform.localScale,Vector3.zero,0.2f);
			yield return new WaitForEndOfFrame();
		}
	}
	
	// Other
	public void ShowMenuOther() {
		AudioManager.Instance.playOnce(AudioManager.Instance.TurnPage);
		depositURL.Instance.OpenURL(DataStore.webPage + "/?session=" + DataStore.session.sid + "&redirect=home");
	}
	
	/// <summary>
	/// The three tab methods share this method. It resets every top button image to one fixed tint,
	/// which the caller then overrides for its own tab.
	/// </summary>
	public void ChangeMenuContent() {
		MenuAccount.gameObject.SetActive(false);
		MenuSystem.gameObject.SetActive(false);
		MenuNotify.gameObject.SetActive(false);
		
		Image[] topButtons = TopButtons.GetComponentsInChildren<Image>();
		foreach(Image img in topButtons) {
			img.color = new Color(0.7098f,0.7058f,0.6862f);
		}
	}

}
