/*
 * Payment-method popup for a store item. CheckToOpen and Check gate entry on simplified mode and
 * account binding, and showUI then fills the lazily built Instance with the item's price and bonus
 * text. Start builds the WeChat, Alipay and card option buttons, each calling BuyClick with its
 * index. BuyClick caches the item, asks the server for a charge, and hands the result to the
 * WeChat SDK, the Alipay Java controller or a web page. It then closes the popup through closeUI,
 * which fires onPaymentSelected.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;



public class SelectPaymentUI : MonoBehaviour
{
    /// <summary>
    /// Java-side controller created along with the component; aliPay forwards server order strings
    /// to its AliPay method.
    /// </summary>
    public AndroidJavaObject alipay = new AndroidJavaObject("com.finger.wwg.Alipay.AlipayController"); //支付宝

    public GameObject payButton;
    public ButtonBase closeButton;
    public List<PayOption> payButtons;
    public Transform payButtonGrid;
    public Text moneyText;
    public Text bonusText;
    private static SelectPaymentUI instance = null;
    private StoreStuffInfo storeStuffInfo;
    /// <summary>
    /// Invoked by closeUI every time the popup closes, whether from the close button or after a
    /// payment request.
    /// </summary>
    public Action onPaymentSelected;
    private GameObject uiObj;
    /// <summary>
    /// Built on first access by loading the popup prefab from Resources and instantiating it under
    /// the UIBound object. Later calls return the same component, whose uiObj is that created
    /// object.
    /// </summary>
    public static SelectPaymentUI Instance
    {
        get
        {
            if (null == instance)
            {
                GameObject paymentUI = Resources.Load("NewUIPrefabs/Charge/pop_SelectPayment") as GameObject;
                Transform canvasTrans = GameObject.Find("UIBound").transform;
                GameObject newSampleObj = Util.createGameObjWithPrefab(paymentUI, canvasTrans);
                instance = newSampleObj.GetComponent<SelectPaymentUI>();
                instance.uiObj = newSampleObj;
            }
            return instance;
        }
    }

    //成功才打開
    public static void CheckToOpen()
    {
        // Same gating as Check, but a bound player is sent straight to the payment page instead of
        // a result being returned.
        AudioManager.Instance.playOnce(AudioManager.Instance.Buy);
        if (AppManager.isSimplify)
        {
            SysInfoManager.Instance.showSystemNotAvailable();
            return;
        }

        GameObject uiBound = GameObject.Find("UIBound");
        if (!DataStore.player.binded)
        {
            //上下机需要绑定信息
            string msg = LanguageService.Instance.getFromFile("USER_MENU_NEED_TO_BIND_STORE", "您的帐号未绑定\n充值需要绑定帐号"); //使用者選單需要綁定帳號
            BindBoxUI.GetInstance(uiBound.transform).setMsg(msg);
        }
        else
        {
            PageManager.Instance.nextPage(PageName.payment).forget();
        }
    }

    public static bool Check()
    {
        // Plays the buy sound and returns true only for a bound player outside simplified mode.
        // Otherwise it shows the not-available notice or the bind prompt and returns false.
        AudioManager.Instance.playOnce(AudioManager.Instance.Buy);
        if (AppManager.isSimplify)
        {
            SysInfoManager.Instance.showSystemNotAvailable();
            return false;
        }

        GameObject uiBound = GameObject.Find("UIBound");
        if (!DataStore.player.binded)
        {
            string msg = LanguageService.Instance.getFromFile("USER_MENU_NEED_TO_BIND_STORE", "您的帐号未绑定\n充值需要绑定帐号");
            BindBoxUI.GetInstance(uiBound.transform).setMsg(msg);
            return false;
        }
        return true;
    }

    private void Awake()
    {
        // The close button hides the popup through closeUI, so onPaymentSelected also fires on
        // cancel.
        closeButton.clickHandler = closeUI;
        closeButton.isCancel = true;
    }

    void Start()
    {
        // Option index follows this array: 0 WeChat, 1 Alipay, 2 card, matching the payWay
        // branches in BuyClick.
        string[] payStrings = new string[] { LanguageService.Instance.getFromFile("WEI_XIN", "微信"), LanguageService.Instance.getFromFile("STORE_PAY_ALIPAY", "支付宝"), LanguageService.Instance.getFromFile("CREDIT", "信用卡") };
        // Replaces any list assigned in the Inspector with freshly created buttons.
        payButtons = new List<PayOption>();
        payButtons.Clear();
        for (int i = 0; i < payStrings.Length; i++)
        {
            var newPayBtn = Util.createGameObjWithPrefab(payButton, payButtonGrid).GetComponent<PayOption>();
            newPayBtn.init((byte)i, payStrings[i]);
            // newPayBtn is declared inside the loop, so each closure captures its own button and
            // passes that button's option.
            newPayBtn.clickHandler = () => { BuyClick(newPayBtn.option); };
            payButtons.Add(newPayBtn);
        }
        // The card option is created but hidden, so only WeChat and Alipay can be picked.
        payButtons[2].gameObject.SetActive(false);
    }

    public void showUI(StoreStuffInfo storeStuffInfo)
    {
        // Kept for BuyClick, which reads its id, so showUI must run before an option is tapped.
        this.storeStuffInfo = storeStuffInfo;
        uiObj.SetActive(true);
        moneyText.text = LanguageService.Instance.getFromFile("MONEY", "¥") + Util.convertToMoneyString(storeStuffInfo.price);
        // A first-purchase bonus takes precedence over coin and ticket bonuses, e.g. amount 5000
        // with a first bonus of 1000 shows 5.0k+1.0k.
        if (storeStuffInfo.hasFirstBonus)
        {
            bonusText.text = getMoneyFormat(storeStuffInfo.amount) + "+" + getMoneyFormat(storeStuffInfo.bonusFirstAmount);
        }
        else
        {
            if (!storeStuffInfo.hasCoinBonus && storeStuffInfo.hasTicketBonus)
            {
                bonusText.text = getMoneyFormat(storeStuffInfo.amount) + "+" + getMoneyFormat(storeStuffInfo.bonusTicketAmount);
            }
            else if (storeStuffInfo.hasCoinBonus && !storeStuffInfo.hasTicketBonus)
            {
                bonusText.text = getMoneyFormat(storeStuffInfo.amount) + "+" + getMoneyFormat(storeStuffInfo.bonusCoinAmount);
            }
            else if (storeStuffInfo.hasCoinBonus && storeStuffInfo.hasTicketBonus)
            {
                // With both bonuses, the ticket amount comes before the coin amount.
                bonusText.text = getMoneyFormat(storeStuffInfo.amount) + "+" + getMoneyFormat(storeStuffInfo.bonusTicketAmount) 
                    + "+" + getMoneyFormat(storeStuffInfo.bonusCoinAmount);
            }
            else
            {
                bonusText.text = getMoneyFormat(storeStuffInfo.amount);
            }
        }
    }

    public async void BuyClick(byte payWay)
    {
        //選擇繳費商城後，在進入繳費頁面(讀取頁面時發現storeStuffInfo是null)
        //將這部分改為，先儲存storeStuffInfo，進入繳費頁後再讀取
        DataStore.cache.beforeStoreStuffInfo = storeStuffInfo;
        // The connecting box stays up across the server request.
        SysInfoManager.Instance.showConnectingBox(true);
        if (payWay == 0)
        {
            Tuple<string, string, string, string, string> info = await ServerProxy.weixinAskCharge(storeStuffInfo.id);
            // WeChat pay starts only when the first two tuple items are non-empty. The SDK
            // receives items 1, 3, 4 and 5, while item 2 is only logged.
            if (info.Item1 != string.Empty && info.Item2 != string.Empty)
            {
                //開啟微信支付
                Debug.Log("go WeiXinPay payId: " + info.Item1
                    + " tId: " + info.Item2);
                WeiXinSDK.Instance.wxPay(info.Item1, info.Item3, info.Item4, info.Item5);
            }
            else
            {
                Debug.Log("ask charge failed");
            }
        }
        else if (payWay == 1)
        {
            // The order string returned by the server is forwarded to the Java controller as is.
            string url = await ServerProxy.alipayAskCharge(storeStuffInfo.id);
            aliPay(url);
        }
        else if (payWay == 2)
        {
            string url = await ServerProxy.creditAskCharge(storeStuffInfo.id);
            depositURL.Instance.OpenHTML(url);
        }
        else if (payWay == 3)
        {
            string url = await ServerProxy.atmAskCharge(storeStuffInfo.id);
            depositURL.Instance.OpenHTML(url);
        }
        // Reached on success and failure alike, so the box is hidden, the popup closes and
        // onPaymentSelected fires once a request finishes; a payWay with no branch closes at once.
        SysInfoManager.Instance.showConnectingBox(false);
        closeUI();
    }

    private void closeUI()
    {
        if (null != onPaymentSelected)
        {
            onPaymentSelected();
        }
        uiObj.SetActive(false);
    }

    //給Android介面使用
    public void aliPay(string orderInfo)
    {
        // Calls the Java controller's AliPay method with the order string.
        alipay.Call("AliPay", orderInfo); //传订单信息给Android端
    }

    private string getMoneyFormat(int amount)
    {
        // Amounts from 1000 up are shown in thousands with one decimal, e.g. 2500 becomes 2.5k and
        // 1000 becomes 1.0k; smaller ones use Util.convertToMoneyString.
        if (amount >= 1000)
        {
            return String.Format("{0:N1}", amount / 1000f) + "k";
        }
        else
        {
            return Util.convertToMoneyString(amount);
        }
    }
}
