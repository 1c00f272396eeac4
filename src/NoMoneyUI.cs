/*
 * Out-of-coins popup that offers gift packs, charging and invite sharing, and highlights one of
 * them through a recommend button. The Instance getter builds the popup from a prefab under
 * UIBound on first use and starts a fresh NoMoneyLogInfo, sending the previous log to the server
 * first if one existed. ShowUI sets the invite button from player invite data, awaits the gift
 * list into DataStore.cache, shows the gift button only if gifts exist, then picks the
 * recommendation from which buttons are active. The recommend, charge and invite handlers set a
 * click flag in the log when they match the current recommendation, and every click handler
 * destroys the popup.
 */
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

using enums;

public class NoMoneyUI : MonoBehaviour
{
	public ButtonBase closeBtn;
	public ButtonBase giftBtn;
	public ButtonBase chargeBtn;
    public ButtonBase inviteBtn;
    public Text inviteMsg;    
    /// <summary>
    /// Shared across popups and replaced by a new object each time the getter builds a popup, so
    /// its flags describe only the latest one.
    /// </summary>
    public static NoMoneyLogInfo noMoneyLogInfo = null;

    public ButtonBase recommendBtn;
    public UrlImage recommendImg;

    /// <summary>
    /// Compared by the charge, invite and gift-pay handlers, so a click on that option counts as a
    /// recommended click whether it came from the option's own button or the recommend button.
    /// </summary>
    private RECOMMEND_TYPE currentRecommend;
    private StoreStuffInfo showStoreStuffInfo;

    private static NoMoneyUI instance = null;
    public static NoMoneyUI Instance {
        get {
			if (null == instance) {
				GameObject prefab = Resources.Load ("NewUIPrefabs/pop_nomoney") as GameObject;
				Transform parent = GameObject.Find ("UIBound").transform;
				GameObject uiObject = Util.createGameObjWithPrefab (prefab, parent);
                instance = uiObject.GetComponent<NoMoneyUI>();
                // A non-null log means an earlier popup existed; sending it here keeps a log left
                // by a popup closed through a non-close button from being dropped.
                if(noMoneyLogInfo != null)
                {
                    TaskExtensions.forget(ServerProxy.noMoneyLogRequest());
                }
                noMoneyLogInfo = new NoMoneyLogInfo();
            }
			return instance;
		}
    }

    void Start()
    {
        closeBtn.clickHandler = CloseUI;
        giftBtn.clickHandler = ClickGift;
        chargeBtn.clickHandler = ClickCharge;
        inviteBtn.clickHandler = ClickInvite;
    }

    void OnDestroy() {
		instance = null;
    }

    public async void ShowUI(){
        if(CheckInvite())
        {
            inviteBtn.gameObject.SetActive(true);
            inviteMsg.text = string.Format(LanguageService.Instance.getFromFile("NOMONEY_POP_DAY_FIRST", "每天首次分享朋友圈赠{0}币"), DataStore.player.inviteShareGet);
        }
        else{
            inviteBtn.gameObject.SetActive(false);
        }

        // Hidden before the await so the button only appears once gifts are confirmed;
        // InitRecommend later reads activeSelf to decide.
        giftBtn.gameObject.SetActive(false);
        bool hasGift = await CheckGift();
        if (this == null) return;   // closed while the gifts were asked for
        if(hasGift)
        {
            giftBtn.gameObject.SetActive(true);
        }

        // Must run after the gift and invite buttons are settled, since the recommendation is
        // chosen from their active state.
        InitRecommend();
    }

    async Task<bool> CheckGift(){
        StoreStuffInfo[] giftPurchase = await ServerProxy.getGiftPurchase();
        DataStore.cache.storeStuffInfo = giftPurchase;
        if(DataStore.cache.storeStuffInfo != null && DataStore.cache.storeStuffInfo.Length > 0)
        {
            return true;
        }
        return false;
    }

    void InitRecommend()
    {
        // Players with TotalCharge above zero are shown gift, else charge; others go gift, then
        // invite, then charge. Example: a non-paying player with no gifts but an unused daily
        // share sees the invite image.
        if (DataStore.player.TotalCharge > 0)
        {
            if (giftBtn.gameObject.activeSelf)
            {
                showStoreStuffInfo = GetShowGift();
                TaskExtensions.forget(recommendImg.setUrl(showStoreStuffInfo.showImg, true));
                recommendBtn.clickHandler = ClickGiftDetailPay;

                noMoneyLogInfo.recommendGift = true;
                currentRecommend = RECOMMEND_TYPE.GIFT;
            }
            else
            {
                TaskExtensions.forget(recommendImg.setUrl(DataStore.serverSetting.noMoneyChargeUrl, true));
                recommendBtn.clickHandler = ClickCharge;
                noMoneyLogInfo.recommendCharge = true;
                currentRecommend = RECOMMEND_TYPE.CHARGE;
            }
        }
        else
        {
            if (giftBtn.gameObject.activeSelf)
            {
                showStoreStuffInfo = GetShowGift();
                TaskExtensions.forget(recommendImg.setUrl(showStoreStuffInfo.showImg, true));
                recommendBtn.clickHandler = ClickGiftDetailPay;

                noMoneyLogInfo.recommendGift = true;
                currentRecommend = RECOMMEND_TYPE.GIFT;
            }
            else if (inviteBtn.gameObject.activeSelf)
            {
                TaskExtensions.forget(recommendImg.setUrl(DataStore.serverSetting.noMoneyInviteUrl, true));
                recommendBtn.clickHandler = ClickInvite;
                noMoneyLogInfo.recommendInvite = true;
                currentRecommend = RECOMMEND_TYPE.INVITE;
            }
            else
            {
                TaskExtensions.forget(recommendImg.setUrl(DataStore.serverSetting.noMoneyChargeUrl, true));
                recommendBtn.clickHandler = ClickCharge;
                noMoneyLogInfo.recommendCharge = true;
                currentRecommend = RECOMMEND_TYPE.CHARGE;
            }
        }
    }

    /// <summary>
    /// True if today's share reward is still claimable with a positive amount, or if the invite
    /// count is below its limit; either case shows the invite button.
    /// </summary>
    bool CheckInvite()
    {
        // 當天是否已經抽過
        if (DataStore.player.inviteCanGetCoin && DataStore.player.inviteShareGet > 0)
        {
            return true;
        }
        // 邀請碼與 我被邀請的綁定數量
        if (DataStore.player.inviteNum < DataStore.player.inviteLimit)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the cached gift with the earliest expireTime, keeping the lower index on ties.
    /// Example: expireTimes 50, 20, 20 give index 1. Needs a non-empty cache, which holds because
    /// it runs only while the gift button is active.
    /// </summary>
    StoreStuffInfo GetShowGift()
    {
        int showID = 0;
        for (int i = 0; i < DataStore.cache.storeStuffInfo.Length; i++)
        {
            if (i > 0 && DataStore.cache.storeStuffInfo[i].expireTime < DataStore.cache.storeStuffInfo[showID].expireTime)
            {
                showID = i;
            }
        }
        return DataStore.cache.storeStuffInfo[showID];
    }

    void ClickGift()
    {
        GiftManager.Instance.ShowUI();
        Destroy(gameObject);
    }

    void ClickGiftDetailPay()
    {
        if(currentRecommend == RECOMMEND_TYPE.GIFT)
        {
            noMoneyLogInfo.recommendGiftClick = true;
        }

        // The payment choice opens only when SelectPaymentUI.Check passes; the popup is destroyed
        // either way.
        if (SelectPaymentUI.Check())
        {
            SelectPaymentUI.Instance.showUI(showStoreStuffInfo);
        }
        Destroy(gameObject);
    }

    void ClickCharge()
    {
        if(currentRecommend == RECOMMEND_TYPE.CHARGE)
        {
            noMoneyLogInfo.recommendChargeClick = true;
        }

        SelectPaymentUI.CheckToOpen();
        Destroy(gameObject);
    }

    void ClickInvite()
    {
        if(currentRecommend == RECOMMEND_TYPE.INVITE)
        {
            noMoneyLogInfo.recommendInviteClick = true;
        }

        InvitePopUI.Instance.showShareInvitePop();
        Destroy(gameObject);
    }

    void CloseUI()
    {
        // Only a plain close sends the log directly; other buttons leave it to be sent when
        // Instance next builds a popup.
        TaskExtensions.forget(ServerProxy.noMoneyLogRequest());
        Destroy(gameObject);
    }
}
