/*
 * Detail page for one gift that shows its image and price. Buying hands the item to
 * SelectPaymentUI, runs the optional callback and closes the gift popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Packet;

public class GiftMessageDetail : MonoBehaviour
{
    public ButtonBase buyBt;
    public UrlImage productImage;
    public Text moneyText;
    private StoreStuffInfo storeStuffInfo;
    private Action okCallBack;


    void Start()
    {
        buyBt.clickHandler = OkUI;
    }

    public void ShowUI(StoreStuffInfo storeStuffInfo, Action okCallBack = null)
    {
        this.okCallBack = okCallBack;
        this.storeStuffInfo = storeStuffInfo;
        productImage.setUrl(storeStuffInfo.showImg).forget();
        moneyText.text = LanguageService.Instance.getFromFile("MONEY", "¥") + Util.convertToMoneyString(storeStuffInfo.price)+"/"+ LanguageService.Instance.getFromFile("SWOP_BUTTON", "购买");
    }

    private void OkUI()
    {
        // When SelectPaymentUI.Check returns false, nothing happens and the popup stays open.
        if (SelectPaymentUI.Check())
        {
            SelectPaymentUI.Instance.showUI(storeStuffInfo);
            if (okCallBack != null)
                okCallBack();
            GiftManager.Instance.CloseUI();
        }
    }
}
