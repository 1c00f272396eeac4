/*
 * Shows a popup for a single activity. The lazy Instance property builds it from a prefab under
 * UIBound. showUI reveals it, starts loading the activity image and, after one second, binds the
 * go-to button to the handler for info.goTo. The close button hides the popup and moves
 * JumperActivityManager to the next activity. Most go-to handlers destroy the popup before opening
 * a page, a room or a URL.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

public class PopActivityUI : MonoBehaviour 
{
    public UrlImage urlImage;
    public ButtonBase buttonGoTo = null;
    public ButtonBase buttonClose = null;

    private ActivityInfo info;
    private static PopActivityUI instance = null;
    private Dictionary<ACTIVITY_TYPE, Action> activityGoto = new Dictionary<ACTIVITY_TYPE, Action>();

    private GameObject uiObj;

    /// <summary>
    /// Builds the popup from its prefab only when none exists. uiObj is set only here, so showUI
    /// needs the popup to be reached through this property.
    /// </summary>
    public static PopActivityUI Instance {
        get {
            if (null == instance) {
                GameObject res = Resources.Load("NewUIPrefabs/Activity/pop_Activity") as GameObject;
                Transform parent = GameObject.Find("UIBound").transform;
                GameObject obj = Util.createGameObjWithPrefab(res, parent);
                instance = obj.GetComponent<PopActivityUI>();
                instance.uiObj = obj;
            }

            return instance;
        }
    }
    void Awake()
    {
        instance = this;
        buttonClose.clickHandler = closeAndNext;
    }

    void OnDestroy()
    {
        // Clearing the reference lets the next Instance access build a fresh popup after close()
        // destroys this one.
        instance = null;
    }

    void closeAndNext()
    {
        gameObject.SetActive(false);
        JumperActivityManager.nextJumperActivity();
    }
    void close()
    {
       
        Destroy(gameObject);
    }
    public async void showUI(ActivityInfo info)
    {
        uiObj.SetActive(true);
        this.info = info;
        Debug.Log("popA url: " + info.img);
        if (null != urlImage) urlImage.setUrl(info.img).forget(); 

        // Until this delay ends, the go-to button keeps whatever handler it had before.
        await Task.Delay(TimeSpan.FromSeconds(1));
        setGoTo();
    }

    void setGoTo()
    {
        // Clear is needed because Add throws on a duplicate key when a reused popup is shown
        // again.
        activityGoto.Clear();
        activityGoto.Add(ACTIVITY_TYPE.NONE, null);
        activityGoto.Add(ACTIVITY_TYPE.STORE, gotoStore);
        activityGoto.Add(ACTIVITY_TYPE.CART, gotoCart);
        activityGoto.Add(ACTIVITY_TYPE.INVITE, gotoInvite);
        activityGoto.Add(ACTIVITY_TYPE.CHANGE, gotoSwop);
        activityGoto.Add(ACTIVITY_TYPE.ROOMID, gotoRoom);
        activityGoto.Add(ACTIVITY_TYPE.URL, gotoUrl);

        // NONE maps to null, which leaves the button with no handler. A goTo value missing from
        // the map makes the indexer throw.
        buttonGoTo.clickHandler = activityGoto[info.goTo];
    }

    public void gotoStore()
    {
        close();
        SelectPaymentUI.CheckToOpen();
    }

    public void gotoCart()
    {
        close();
        PageManager.Instance.nextPage(PageName.bag).forget();
    }

    public void gotoSwop()
    {
        close();
        PageManager.Instance.nextPage(PageName.exchange).forget();
    }

    public async void gotoRoom()
    {
        close();
        Result result = await ServerProxy.selectRoom(info.address);
        // On failure, this shows a message, advances the lobby message queue and skips entering
        // the arcade.
        if (result != Result.SUCCESS)
        { 
            await SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("SYSINFO_SELECT_ROOM_FAILED", "选择机台类型失败"));
            LobbyMessage.nextMessage();
            return;
        }

        //  Search RoomInfo with ID
        for(int i=0; i<RoomClowManager.roominfo.Count; ++i) {
            // If no room matches the address, DataStore.currentRoomInfo keeps its previous value.
            if(RoomClowManager.roominfo[i]._id == info.address) { 
                DataStore.currentRoomInfo = RoomClowManager.roominfo[i];
                break;
            }
        }

        //  Enter Room
        result = await ServerProxy.enterArcade(DataStore.player.currentArcadeId);
        if ( result == Result.SUCCESS )
        {
            await PageManager.Instance.nextPage(PageName.main);
        }
        else
        {
            await SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("SYSINFO_NO_AVALIBLE_ROOM", "目前没有空閒机台"));
        }
    }

    public void gotoUrl()
    {
        depositURL.Instance.OpenURL(Util.normalizeUrlWithSession(info.address, DataStore.session.sid));
        // Unlike the other handlers, this one hides the popup instead of destroying it and moves
        // on to the next activity.
        closeAndNext();
    }

    public void gotoInvite()
    {
        close();
        PageManager.Instance.nextPage(PageName.invitation).forget();
    }

}
