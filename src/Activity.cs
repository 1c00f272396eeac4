/*
 * A single activity popup, driven by the fields set before setInfo is called. setInfo binds every
 * close button and the popup's own ButtonBase to closeActivity, loads the activity image from
 * info.img, and shows either a Go button bound to one of the goto methods or only the third close
 * button, chosen by info.goTo. Closing asks root for the activity at index num+1 and then closes
 * this popup through PopUpEffect. The "don't show again" button writes or deletes a PlayerPrefs
 * entry keyed by the activity id and animates the toggle's checkmark.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class Activity : MonoBehaviour
{
	public ButtonBase CloseActivityButton;
	public ButtonBase closeActivityButton2;
	public ButtonBase closeActivityButton3;
	public ButtonBase GoToActivityButton;
	public Toggle DontShowAgain;
	public ButtonBase DontShowAgainButton;
	/// <summary>
	/// Supplies the image (img), the Go target (goTo), the room id or link (address) and the
	/// preference key source (_id).
	/// </summary>
	public ActivityInfo info;
	/// <summary>
	/// root and num are read only in closeActivity, to ask for the activity after this one.
	/// </summary>
	public BarMessage root;
	public UrlImage url;
	public int num;
	
	/// <summary>
	/// Needs info and url assigned first, because it reads info.img and info.goTo immediately.
	/// </summary>
	public void setInfo()
	{
		//--- 設定物件
		CloseActivityButton.clickHandler = closeActivity;
		CloseActivityButton.isCancel = true;
		closeActivityButton2.clickHandler = closeActivity;
		closeActivityButton2.isCancel = true;
		closeActivityButton3.clickHandler = closeActivity;
		closeActivityButton3.isCancel = true;
		// Hidden by default; only the NOTHING branch below turns it back on.
		closeActivityButton3.gameObject.SetActive(false);
		DontShowAgainButton.clickHandler = dontShow;
		DontShowAgainButton.isCancel = true;
		gameObject.GetComponent<ButtonBase>().clickHandler = closeActivity;
		gameObject.GetComponent<ButtonBase>().isCancel = true;
		
		// The toggle always starts unchecked here, whatever value is already stored in PlayerPrefs
		// for this activity.
		DontShowAgain.isOn = false;
		url.setUrl(info.img, true);

		// Every known goTo except NOTHING shows Go and the second close button and binds Go to the
		// matching method. NOTHING shows only the third close button. An unknown value is only
		// logged, so button 3 stays hidden and Go keeps whatever state the prefab had.
		if(info.goTo == ACTIVITY_TYPE.NOTHING)
		{
			GoToActivityButton.gameObject.SetActive(false);
			closeActivityButton2.gameObject.SetActive(false);
			closeActivityButton3.gameObject.SetActive(true);
		}
		else if(info.goTo == ACTIVITY_TYPE.STORE)
		{
			GoToActivityButton.gameObject.SetActive(true);
			closeActivityButton2.gameObject.SetActive(true);
			closeActivityButton3.gameObject.SetActive(false);
			GoToActivityButton.clickHandler = gotoStore;
		}
		else if(info.goTo == ACTIVITY_TYPE.CART)
		{
			GoToActivityButton.gameObject.SetActive(true);
			closeActivityButton2.gameObject.SetActive(true);
			closeActivityButton3.gameObject.SetActive(false);
			GoToActivityButton.clickHandler = gotoCart;
		}
		else if(info.goTo == ACTIVITY_TYPE.CHANGE)
		{
			GoToActivityButton.gameObject.SetActive(true);
			closeActivityButton2.gameObject.SetActive(true);
			closeActivityButton3.gameObject.SetActive(false);
			GoToActivityButton.clickHandler = gotoSwop;
		}
		else if(info.goTo == ACTIVITY_TYPE.RANK)
		{
			GoToActivityButton.gameObject.SetActive(true);
			closeActivityButton2.gameObject.SetActive(true);
			closeActivityButton3.gameObject.SetActive(false);
			GoToActivityButton.clickHandler = gotoRank;
		}
		else if(info.goTo == ACTIVITY_TYPE.ROOMID)
		{
			GoToActivityButton.gameObject.SetActive(true);
			closeActivityButton2.gameObject.SetActive(true);
			closeActivityButton3.gameObject.SetActive(false);
			GoToActivityButton.clickHandler = gotoRoom;
		}
		else if(info.goTo == ACTIVITY_TYPE.URL)
		{
			GoToActivityButton.gameObject.SetActive(true);
			closeActivityButton2.gameObject.SetActive(true);
			closeActivityButton3.gameObject.SetActive(false);
			GoToActivityButton.clickHandler = gotoUrl;
		}
		else if(info.goTo == ACTIVITY_TYPE.INVITE)
		{
			GoToActivityButton.gameObject.SetActive(true);
			closeActivityButton2.gameObject.SetActive(true);
			closeActivityButton3.gameObject.SetActive(false);
			GoToActivityButton.clickHandler = gotoInvite;
		}
		else
		{
			Debug.Log("錯誤");
		}
	}
	
	private void closeActivity()
	{
		// Runs before closeUI, so the next activity is requested while this popup is still active.
		root.findNextJumperActivity( num+1 );
		gameObject.GetComponent<PopUpEffect>().closeUI(true);
	}
	
	/// <summary>
	/// Moves the checkmark scale toward changeSize by at most 0.5 per frame. Growing from zero to
	/// one covers a distance of about 1.732, so it takes 0.5, 1.0, 1.5 and then the final step:
	/// four frames.
	/// </summary>
	public IEnumerator changeCheckMarkSize(Vector3 changeSize)
	{
		while(DontShowAgain.graphic.transform.localScale != changeSize)
		{        
			DontShowAgain.graphic.transform.localScale = Vector3.MoveTowards(DontShowAgain.graphic.transform.localScale, changeSize, 0.5f);
			yield return new WaitForEndOfFrame();
		}
	}
	
	//--- 各類go
	public void gotoStore()
	{
		RoomClowManager.Instance.onStoreClick();
	}

	public void gotoCart()
	{
		RoomClowManager.Instance.onShopClick();
	}

	public void gotoSwop()
	{
		RoomClowManager.Instance.onSwopClick();
	}

	//爲未來開發做保留
	public void gotoRank()
	{
	}
	
	public async void gotoRoom()
	{
		// The room is picked by info.address. On failure only a message box is shown and nothing
		// else changes.
		Result resultCode = await ServerProxy.selectRoom(info.address);
		if(resultCode != Result.OK) 
		{
			await SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("SYSINFO_SELECT_ROOM_FAILED", "选择机台类型失败"), 3);
		}
		else
		{
			// Stores the first room whose _id equals the address. If none matches,
			// DataStore.currentRoomInfo keeps its previous value.
			for(int i = 0; i < RoomClowManager.roominfo.Count; i++)
			{
				if(RoomClowManager.roominfo[i]._id == info.address)
				{
					DataStore.currentRoomInfo = RoomClowManager.roominfo[i];
					break;
				}
			}
			// Enters the arcade by the player's current arcade id, not by the activity address.
			resultCode = await ServerProxy.enterArcade(DataStore.player.currentArcadeId);
			if(resultCode == Result.OK) 
			{
				await AppManager.changeScene(GameDefine.SCENE_GAME_CLOW_WATCH_NH);
			}
			else
			{
				await SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("SYSINFO_NO_AVALIBLE_ROOM", "目前没有空閒机台"), 3);
			}
		}
	}
	
	public void gotoUrl()
	{
		depositURL.Instance.OpenURL(info.address);
	}

	public void gotoInvite()
	{
		// Opens the user settings first so that FindObjectOfType below can find the UserMenuUI. If
		// none is found, neither screen is shown.
		RoomClowManager.Instance.onUserSettingClick();
		
		UserMenuUI settingUI = GameObject.FindObjectOfType<UserMenuUI>();
		// A non-empty bindId leads to the invite screen; otherwise the screen asking the user to
		// bind is shown.
		if(Preferences.bindId != string.Empty)
		{
			if(settingUI != null) settingUI.showMyInviteScreen();
		}
		else
		{
			if(settingUI != null) settingUI.needToBindScreen.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Flips the toggle by hand. Checking stores DataStore.nowTick under the activity's key;
	/// unchecking deletes that key.
	/// </summary>
	private void dontShow()
	{
		string nowKey = Util.getJumperActivityPreferenceKey( info._id );
		if(DontShowAgain.isOn == true)
		{
			DontShowAgain.isOn = false;
			PlayerPrefs.DeleteKey(nowKey);
			StartCoroutine(changeCheckMarkSize(Vector3.zero));
		}
		else
		{
			DontShowAgain.isOn = true;
			string nowTickstr = DataStore.nowTick.ToString();
			PlayerPrefs.SetString(nowKey, nowTickstr);
			
			// Snaps the checkmark to zero first so the grow animation always starts from nothing.
			DontShowAgain.graphic.transform.localScale = Vector3.zero;
			StartCoroutine(changeCheckMarkSize(Vector3.one));
		}
	}
}
