/*
 * Store page that lists purchasable items in a looping vertical scroll list and shows a store
 * banner. Start sets the list's row callback, starts loading the item list from the server without
 * waiting, and sets the banner from the first cached activity that points to the store.
 * getStoreStuffInfo derives display flags for each item, marks the one with the largest
 * first-purchase bonus, then sets the list count and refills the cells; setStoreStuffInfo fills a
 * row from the item at its index.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using enums;

public class PaymentUI : MonoBehaviour {

	public LoopVerticalScrollRect storeScrollRect;
	public UrlImage bannerImage;
    public List<StoreStuffInfo> stuffInfoList;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is non-null only while a store page exists.
	/// </summary>
	public static PaymentUI instance = null;
    public AndroidJavaObject alipay = new AndroidJavaObject("com.finger.wwg.Alipay.AlipayController");

    void Awake()
    {
        instance = this;
    }

    async void Start()
    {
        storeScrollRect.setNewItemData = setStoreStuffInfo;
        TaskExtensions.forget(getStoreStuffInfo());

        List<ActivityInfo> info = DataStore.cache.activityInfoList;
        for (int i = 0; i < info.Count; i++)
        {
            if (info[i].goTo == ACTIVITY_TYPE.STORE)
            {
                await bannerImage.setUrl(info[i].img, true);
                break;
            }
        }
    }

    void OnDestroy() {
		instance = null;
	}

    void setStoreStuffInfo(GameObject obj, int idx)
    {
        StoreStuffUI stuffUI = obj.GetComponent<StoreStuffUI>();
        // idx indexes stuffInfoList, so rows can only be filled after the list has been loaded.
        stuffUI.SetStuffInfo(stuffInfoList[idx], this);
    }

    public async Task getStoreStuffInfo()
    {
        StoreStuffInfo[] storeStuffInfos = await ServerProxy.getStoreInfoList();
        if (storeStuffInfos != null)
        {
            stuffInfoList = new List<StoreStuffInfo>();
            stuffInfoList.Clear();

            int maxIdx = 0;
            int maxValue = 0;
            for (int i = 0; i < storeStuffInfos.Length; i++)
            {
                // common is true only for activity-type items.
                storeStuffInfos[i].common = storeStuffInfos[i].type == STORE_STUFF_TYPE.ACTIVITY;

                storeStuffInfos[i].hasCoinBonus = storeStuffInfos[i].bonusCoinAmount > 0;
                storeStuffInfos[i].hasTicketBonus = storeStuffInfos[i].bonusTicketAmount > 0; 
                //===關閉贈幣卷功能
                storeStuffInfos[i].hasTicketBonus = false;  //checked. always off

                bool hasFirstReward = false;
                // A first-purchase bonus counts only while the player has not made a first
                // recharge.
                if (storeStuffInfos[i].bonusFirstAmount > 0 && DataStore.player.firstRecharge == false)
                {
                    hasFirstReward = true;
                }

                storeStuffInfos[i].hasFirstBonus = hasFirstReward;
                if (hasFirstReward == true)
                {
                    // Strict greater-than keeps the earliest item among equal bonuses. Example:
                    // bonuses 0, 30, 50, 50 pick index 2.
                    if (storeStuffInfos[i].bonusFirstAmount > maxValue)
                    {
                        maxIdx = i;
                        maxValue = storeStuffInfos[i].bonusFirstAmount;
                    }
                }
            }

            // With no qualifying item maxIdx stays 0, so the first item is still flagged
            // firstMaxPay and every maxPayAmount copies its bonusFirstAmount.
            if (storeStuffInfos.Length > 0)
            {
                storeStuffInfos[maxIdx].firstMaxPay = true;
            }

            for (int i = 0; i < storeStuffInfos.Length; i++)
            {
                storeStuffInfos[i].maxPayAmount = storeStuffInfos[maxIdx].bonusFirstAmount;
                stuffInfoList.Add(storeStuffInfos[i]);
            }

            // The count comes from the fully built list so the scroll view has one row per item
            // before it refills.
            storeScrollRect.totalCount = stuffInfoList.Count;
            storeScrollRect.RefillCells();

        }
    }
}
