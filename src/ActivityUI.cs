/*
 * A scrollable list of every activity fetched from the server, with one shared set of Go and close
 * buttons. Start binds the close buttons and starts an asynchronous fetch. Each returned activity
 * gets an ActivityPrefab instance laid out horizontally inside snapElement's scroll panel. The Go
 * button and page counter are first set for item 0, then updated in Update while the user drags,
 * using snapElement.minElenNum as the current index. The goto methods act on the activity at that
 * same index, so they depend on minElenNum staying within activityInfo.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class ActivityUI : MonoBehaviour
{
	public ButtonBase CloseActivityButton;
	public ButtonBase CloseActivityButton2;
	public ButtonBase CloseActivityButton3;
	public ButtonBase GoToActivityButton;
	/// <summary>
	/// The code reads elements, scrollPanel, dragging and minElenNum from it and enables it only
	/// when snapping is needed.
	/// </summary>
	public snapToElement snapElement;
	public GameObject activitySpawnPrefab;
	public Text activityNowCount;
	/// <summary>
	/// Rebuilt from the server response. Indexes in this list match the order of
	/// snapElement.elements.
	/// </summary>
	public List<ActivityInfo> activityInfo;
	
	/// <summary>
	/// The close buttons work right away; the Go button is configured only after the fetch
	/// completes.
	/// </summary>
	private void Start ()
	{
		CloseActivityButton.clickHandler = closeActivity;
		CloseActivityButton.isCancel = true;
		CloseActivityButton2.clickHandler = closeActivity;
		CloseActivityButton2.isCancel = true;
		CloseActivityButton3.clickHandler = closeActivity;
		CloseActivityButton3.isCancel = true;
		gameObject.GetComponent<ButtonBase>().clickHandler = closeActivity;
		gameObject.GetComponent<ButtonBase>().isCancel = true;
		requestActivityInfoList();
	}

	public async void requestActivityInfoList()
	{
		// Fills the list only when the response is not null; the per-activity setup below depends
		// on a successful fetch.
		ActivityInfo[] list = await ServerProxy.getActivityList(false);
		if(list != null)
		{
			// A fresh list is created each time, so calling this again drops the previous
			// activities.
			activityInfo = new List<ActivityInfo>();
			activityInfo.Clear();
			for(int i = 0; i < list.Length; i++) activityInfo.Add( list[i] );

			if(activityInfo.Count > 0)
			{
				// The counter is 1-based, showing the first item out of the total, such as "1/4".
				// With zero items the text is left untouched.
				activityNowCount.text = "1/" + activityInfo.Count; ;
			}

			// The array is replaced by a new one. Instances created by an earlier call are not
			// removed here.
			snapElement.elements = new RectTransform[activityInfo.Count];
			for(int i = 0; i < activityInfo.Count; i++)
			{
				snapElement.elements[i] = Util.createGameObjWithPrefab(activitySpawnPrefab, snapElement.scrollPanel).GetComponent<RectTransform>();
				snapElement.elements[i].GetComponent<ActivityPrefab>().info = activityInfo[i];
				// Each instance gets its info before setInfo runs, because setInfo reads that
				// info.
				snapElement.elements[i].GetComponent<ActivityPrefab>().setInfo();
				// Items are spaced 550 units apart on x, so the third item (i = 2) sits at x =
				// 1100.
				snapElement.elements[i].localPosition = new Vector3(550 * i, 0, 0);

			}

			// Snapping and unrestricted movement are used only with two or more items. With zero
			// or one, the scroll is clamped and snapping is off.
			if(activityInfo.Count >= 2)
			{
				snapElement.GetComponent<ScrollRect>().movementType = ScrollRect.MovementType.Unrestricted;
				snapElement.enabled = true;
			}
			else
			{
				snapElement.GetComponent<ScrollRect>().movementType = ScrollRect.MovementType.Clamped;
				snapElement.enabled = false;
			}
		}
		// Sets up the buttons for item 0. The first pair of branches only sets visibility; the
		// chain after it sets visibility again and binds Go. An unknown goTo keeps the visibility
		// from the first pair and leaves Go's previous handler in place.
		if(activityInfo.Count > 0)
		{
			if(activityInfo[0].goTo != ACTIVITY_TYPE.NOTHING)
			{
				GoToActivityButton.gameObject.SetActive(true);
				CloseActivityButton2.gameObject.SetActive(true);
				CloseActivityButton3.gameObject.SetActive(false);
			}
			else
			{
				GoToActivityButton.gameObject.SetActive(false);
				CloseActivityButton2.gameObject.SetActive(false);
				CloseActivityButton3.gameObject.SetActive(true);
			}
			
			if(activityInfo[0].goTo == ACTIVITY_TYPE.NOTHING)
			{
				GoToActivityButton.gameObject.SetActive(false);
				CloseActivityButton2.gameObject.SetActive(false);
				CloseActivityButton3.gameObject.SetActive(true);
			}
			else if(activityInfo[0].goTo == ACTIVITY_TYPE.STORE)
			{
				GoToActivityButton.gameObject.SetActive(true);
				CloseActivityButton2.gameObject.SetActive(true);
				CloseActivityButton3.gameObject.SetActive(false);
				GoToActivityButton.clickHandler = gotoStore;
			}
			else if(activityInfo[0].goTo == ACTIVITY_TYPE.CART)
			{
				GoToActivityButton.gameObject.SetActive(true);
				CloseActivityButton2.gameObject.SetActive(true);
				CloseActivityButton3.gameObject.SetActive(false);
				GoToActivityButton.clickHandler = gotoCart;
			}
			else if(activityInfo[0].goTo == ACTIVITY_TYPE.CHANGE)
			{
				GoToActivityButton.gameObject.SetActive(true);
				CloseActivityButton2.gameObject.SetActive(true);
				CloseActivityButton3.gameObject.SetActive(false);
				GoToActivityButton.clickHandler = gotoSwop;
			}
			else if(activityInfo[0].goTo == ACTIVITY_TYPE.RANK)
			{
				GoToActivityButton.gameObject.SetActive(true);
				CloseActivityButton2.gameObject.SetActive(true);
				CloseActivityButton3.gameObject.SetActive(false);
				GoToActivityButton.clickHandler = gotoRank;
			}
			else if(activityInfo[0].goTo == ACTIVITY_TYPE.ROOMID)
			{
				GoToActivityButton.gameObject.SetActive(true);
				CloseActivityButton2.gameObject.SetActive(true);
				CloseActivityButton3.gameObject.SetActive(false);
				GoToActivityButton.clickHandler = gotoRoom;
			}
			else if(activityInfo[0].goTo == ACTIVITY_TYPE.URL)
			{
				GoToActivityButton.gameObject.SetActive(true);
				CloseActivityButton2.gameObject.SetActive(true);
				CloseActivityButton3.gameObject.SetActive(false);
				GoToActivityButton.clickHandler = gotoUrl;
			}
			else if(activityInfo[0].goTo == ACTIVITY_TYPE.INVITE)
			{
				GoToActivityButton.gameObject.SetActive(true);
				CloseActivityButton2.gameObject.SetActive(true);
				CloseActivityButton3.gameObject.SetActive(false);
				GoToActivityButton.clickHandler = gotoInvite;
			}
			else
			{
				Debug.Log("錯誤");
			}
		}
	}
	
	private void closeActivity()
	{
		// Unlike the single-activity popup, closing does not chain to another activity.
		gameObject.GetComponent<PopUpEffect>().closeUI(true);
	}
	
	/// <summary>
	/// Runs the button setup every frame while dragging, not just once the drag ends, so the
	/// buttons follow whichever element is current as the drag moves.
	/// </summary>
	private void Update()
	{
		if(snapElement.dragging == true)
		{
			if(activityInfo.Count > 0)
			{
				// minElenNum is 0-based, so index 2 of five items shows "3/5".
				activityNowCount.text = (snapElement.minElenNum+1).ToString() + "/" + activityInfo.Count;
				// Same two-stage setup as for item 0, but for the element at minElenNum.
				if(activityInfo[ snapElement.minElenNum ].goTo != ACTIVITY_TYPE.NOTHING)
				{
					GoToActivityButton.gameObject.SetActive(true);
					CloseActivityButton2.gameObject.SetActive(true);
					CloseActivityButton3.gameObject.SetActive(false);
				}
				else
				{
					GoToActivityButton.gameObject.SetActive(false);
					CloseActivityButton2.gameObject.SetActive(false);
					CloseActivityButton3.gameObject.SetActive(true);
				}
				
				if(activityInfo[ snapElement.minElenNum ].goTo == ACTIVITY_TYPE.NOTHING)
				{
					GoToActivityButton.gameObject.SetActive(false);
					CloseActivityButton2.gameObject.SetActive(false);
					CloseActivityButton3.gameObject.SetActive(true);
				}
				else if(activityInfo[ snapElement.minElenNum ].goTo == ACTIVITY_TYPE.STORE)
				{
					GoToActivityButton.gameObject.SetActive(true);
					CloseActivityButton2.gameObject.SetActive(true);
					CloseActivityButton3.gameObject.SetActive(false);
					GoToActivityButton.clickHandler = gotoStore;
				}
				else if(activityInfo[ snapElement.minElenNum ].goTo == ACTIVITY_TYPE.CART)
				{
					GoToActivityButton.gameObject.SetActive(true);
					CloseActivityButton2.gameObject.SetActive(true);
					CloseActivityButton3.gameObject.SetActive(false);
					GoToActivityButton.clickHandler = gotoCart;
				}
				else if(activityInfo[ snapElement.minElenNum ].goTo == ACTIVITY_TYPE.CHANGE)
				{
					GoToActivityButton.gameObject.SetActive(true);
					CloseActivityButton2.gameObject.SetActive(true);
					CloseActivityButton3.gameObject.SetActive(false);
					GoToActivityButton.clickHandler = gotoSwop;
				}
				else if(activityInfo[ snapElement.minElenNum ].goTo == ACTIVITY_TYPE.RANK)
				{
					GoToActivityButton.gameObject.SetActive(true);
					CloseActivityButton2.gameObject.SetActive(true);
					CloseActivityButton3.gameObject.SetActive(false);
					GoToActivityButton.clickHandler = gotoRank;
				}
				else if(activityInfo[ snapElement.minElenNum ].goTo == ACTIVITY_TYPE.ROOMID)
				{
					GoToActivityButton.gameObject.SetActive(true);
					CloseActivityButton2.gameObject.SetActive(true);
					CloseActivityButton3.gameObject.SetActive(false);
					GoToActivityButton.clickHandler = gotoRoom;
				}
				else if(activityInfo[ snapElement.minElenNum ].goTo == ACTIVITY_TYPE.URL)
				{
					GoToActivityButton.gameObject.SetActive(true);
					CloseActivityButton2.gameObject.SetActive(true);
					CloseActivityButton3.gameObject.SetActive(false);
					GoToActivityButton.clickHandler = gotoUrl;
				}
				else if(activityInfo[ snapElement.minElenNum ].goTo == ACTIVITY_TYPE.INVITE)
				{
					GoToActivityButton.gameObject.SetActive(true);
					CloseActivityButton2.gameObject.SetActive(true);
					CloseActivityButton3.gameObject.SetActive(false);
					GoToActivityButton.clickHandler = gotoInvite;
				}
				else
				{
					Debug.Log("錯誤");
				}
			}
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
		// The room id comes from whichever activity is current when the button is pressed.
		Result resultCode = await ServerProxy.selectRoom(activityInfo[snapElement.minElenNum].address);
		if(resultCode != Result.OK) 
		{
			await SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("SYSINFO_SELECT_ROOM_FAILED", "选择机台类型失败"), 3);
		}
		else
		{
			for(int i = 0; i < RoomClowManager.roominfo.Count; i++)
			{
				// Stores the first room whose _id matches. If none matches, the previous
				// DataStore.currentRoomInfo stays.
				if(RoomClowManager.roominfo[i]._id == activityInfo[snapElement.minElenNum].address)
				{
					DataStore.currentRoomInfo = RoomClowManager.roominfo[i];
					break;
				}
			}
			// Enters by the player's current arcade id, not by the activity address.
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
		// Opens the address of the currently snapped activity.
		depositURL.Instance.OpenURL(activityInfo[snapElement.minElenNum].address);
	}

	public void gotoInvite()
	{
		// Settings are opened before the lookup so that the UserMenuUI exists. Bound users see the
		// invite screen; others see the bind prompt.
		RoomClowManager.Instance.onUserSettingClick();
		
		UserMenuUI settingUI = GameObject.FindObjectOfType<UserMenuUI>();
		if(Preferences.bindId != string.Empty)
		{
			if(settingUI != null) settingUI.showMyInviteScreen();
		}
		else
		{
			if(settingUI != null) settingUI.needToBindScreen.gameObject.SetActive(true);
		}
	}
}
