/*
 * One gift cell in the list. It loads the gift icon and, when giftExpireTime is nonzero, counts
 * down to it every frame. Clicking opens the GiftManager detail for the index this cell was filled
 * with.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class GiftMessage : MonoBehaviour
{
    public ButtonBase enterBt;
    public UrlImage productImage;
    public GameObject remainTimeObject;
    public Text remainTimeText;
    public StoreStuffInfo stuffInfo;
    private bool canSetTime = false;
    private int index;
    void Start()
    {
        enterBt.clickHandler = ClickCallback;
    }

    public void SetStuffInfo(StoreStuffInfo info,int index)
    {
        stuffInfo = info;
        this.index = index;
        productImage.setUrl(stuffInfo.icon).forget();
        if (stuffInfo.giftExpireTime != 0d)
        {
            remainTimeObject.SetActive(true);
            canSetTime = true;
        }
        else
        {
            remainTimeObject.SetActive(false);
            canSetTime = false;
        }
    }

    private void ClickCallback()
    {
        GiftManager.Instance.ShowDetail(index);
    }

    void Update()
    {
        if (canSetTime)
            setTimes();
    }

    private void setTimes()
    {
        // Milliseconds from 1970-01-01 08:00, compared with UTC plus eight hours, so both values
        // use the same shifted clock.
        DateTime endDate = new DateTime(1970, 1, 1, 8, 0, 0, DateTimeKind.Local).AddMilliseconds(stuffInfo.giftExpireTime);
        DateTime nowDate = System.DateTime.UtcNow.AddHours(8);
        TimeSpan remainingTime = endDate - nowDate;
        // Once the time passes, the countdown stops, the whole gift popup closes and
        // LobbyMessage.checkGift runs. The text is still written once for that frame.
        if (remainingTime < TimeSpan.Zero)
        {
            canSetTime = false;
            GiftManager.Instance.CloseUI();
            LobbyMessage.checkGift();
        }
        remainTimeText.text = remainingTime.ToString(@"hh\:mm\:ss");
    }



}
