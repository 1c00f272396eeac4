/*
 * A promotional banner: setInfo loads the image from info.img and binds the click to the action
 * chosen by info.goTo, such as opening the store, bag, exchange, invitations, a room or a link.
 * info must be set before setInfo is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ActivityPrefab : MonoBehaviour {

	public ActivityInfo info;
	public UrlImage url;
	public ButtonBase openGoToButton;

	public Dictionary<ACTIVITY_TYPE,Action> activityGoto = new Dictionary<ACTIVITY_TYPE, Action>();

	public void setInfo()
	{
		setGoTo ();
		url.setUrl (info.img, true).forget();
	}

	void setGoTo()
	{
		// The table is rebuilt on every setInfo; NONE maps to null, which leaves the button
		// without a click handler, and the rank action does nothing.
		activityGoto.Clear ();
		activityGoto.Add (ACTIVITY_TYPE.NONE, null);
		activityGoto.Add (ACTIVITY_TYPE.STORE, gotoStore);
		activityGoto.Add (ACTIVITY_TYPE.CART, gotoCart);
		activityGoto.Add (ACTIVITY_TYPE.INVITE, gotoInvite);
		activityGoto.Add (ACTIVITY_TYPE.CHANGE, gotoSwop);
		activityGoto.Add (ACTIVITY_TYPE.RANK, gotoRank);
		activityGoto.Add (ACTIVITY_TYPE.ROOMID, gotoRoom);
		activityGoto.Add (ACTIVITY_TYPE.URL, gotoUrl); 

		openGoToButton.clickHandler = activityGoto [info.goTo];
	}

	public void gotoStore()
	{
		SelectPaymentUI.CheckToOpen();
	}
	
	public void gotoCart()
	{
		PageManager.Instance.nextPage(PageName.bag).forget();
	}
	
	public void gotoSwop()
	{
		PageManager.Instance.nextPage(PageName.exchange).forget();
	}
	
	public void gotoRank()
	{
	}
	
	/// <summary>
	/// Selects the room whose id is info.address, then enters the player's current arcade; either
	/// failure shows a three-second message, and success opens the main page.
	/// </summary>
	public async void gotoRoom()
	{
		var result = await ServerProxy.selectRoom (info.address);
		if (result != Result.Ok) {
			await SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("SYSINFO_SELECT_ROOM_FAILED", "选择机台类型失败"), 3.0f);
			return;
		}
		// If no room id matches, currentRoomInfo keeps its previous value.
		for (int i = 0; i < RoomClowManager.roominfo.Count; i++) {
			if (RoomClowManager.roominfo [i]._id == info.address) {
				DataStore.currentRoomInfo = RoomClowManager.roominfo [i];
				break;
			}
		}

		result = await ServerProxy.enterArcade (DataStore.player.currentArcadeId);
		if(result == Result.Ok) {
			await PageManager.Instance.nextPage(PageName.main);
		}
		else{
			await SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("SYSINFO_NO_AVALIBLE_ROOM", "目前没有空閒机台"), 3.0f);
		}
	}
	
	public void gotoUrl()
	{
		depositURL.Instance.OpenURL(Util.normalizeUrlWithSession(info.address, DataStore.session.sid));
	}
	
#region 邀請有獎
	public void gotoInvite()
	{
		PageManager.Instance.nextPage (PageName.invitation).forget ();
	}
#endregion
}
