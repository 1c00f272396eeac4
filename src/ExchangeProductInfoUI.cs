/*
 * Shows one exchange product with its reward image or currency icon, name, stock, time window and
 * conditions, and sends the exchange to the server. setExchangeProduct runs the setup steps in a
 * fixed order: setUIInit resets allowExchange to true, setRewardRemain and setExchangeTime may
 * clear it, and the cover is shown when it ends up false. setConditions wires one
 * ExchangeChooseButton per condition, and the buttons report back through renewConditionChoose and
 * checkSuccess. The exchange button gets a click handler only after every condition reports
 * success.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class ExchangeProductInfoUI : MonoBehaviour {
    [Header("ButtonBase")]
    public ButtonBase exchangeButton;
    public ButtonBase closeUIButton;
    [Header("UIImage")]
    public UrlImage exchangeRewardImg;
    public Image currencyImg;
    public Image exchangeButtonImg;
    public Sprite[] currencySprite;
    [Header("UIText")]
    public Text exchangeProductNameText;
    public Text exchangeTimeText;
    public Text exchangeRewardRemainText;
    public Text exchangeButtonReasonText;
    public Text exchangeProductMemoText;
    [Header("Info")]
    private ExchangeProductInfo productInfo;
    private ExchangeConditionInfo[] conditionInfos;
    private List<CartProductInfo> playerBagInfo;
    public string exchangeProductId;
    /// <summary>
    /// Cleared by zero stock or a future start time. While it is false, checkSuccess ignores
    /// condition reports, so the exchange button never gets a handler.
    /// </summary>
    private bool allowExchange = true;
    private bool completeCondition = false;
    /// <summary>
    /// Indices of conditions whose button last reported success. The exchange is enabled only when
    /// its count equals exchangeChooseButtons.Length.
    /// </summary>
    private List<int> completeList;
    [Header("GameObject")]
    public GameObject cover;
    public Transform root;
    [Header("Condition")]
    public ExchangeChooseButton[] exchangeChooseButtons;
    public Action exchangeAction;
    public Action closeInfoUIAction;
    public void setExchangeProduct(ExchangeProductInfo exchangeProductInfo, ExchangeConditionInfo[] exchangeConditioninfo, List<CartProductInfo> playerBag) {
        productInfo = exchangeProductInfo;
        conditionInfos = exchangeConditioninfo;
        playerBagInfo = playerBag;
        setUIInit();
        setButtons();
        setRewardRemain();
        setExchangeTime();
        setConditions();
        if (!allowExchange) {
            cover.SetActive(true);
        } else {
            cover.SetActive(false);
        }
    }
    private void setUIInit() {
        // Currency rewards show a local sprite chosen by productId: "0" gives sprite 0 and "1"
        // gives sprite 1. Any other id leaves the current sprite unchanged.
        if (productInfo.changeType == Packet.ChangeType.CURRENCY)
        {
            currencyImg.gameObject.SetActive(true);
            exchangeRewardImg.gameObject.SetActive(false);
            if (productInfo.productId == "0")
            {
                currencyImg.sprite = currencySprite[0];
            }
            else if(productInfo.productId == "1")
            {
                currencyImg.sprite = currencySprite[1];
            }
            
        }
        else
        {
            currencyImg.gameObject.SetActive(false);
            if (string.IsNullOrEmpty(productInfo.showImg))
            {
                exchangeRewardImg.gameObject.SetActive(false);
            }
            else
            {
                exchangeRewardImg.gameObject.SetActive(true);
                exchangeRewardImg.setUrl(productInfo.showImg).forget();
            }
        }


        
        exchangeProductId = productInfo.id;
        // Quantities use the N0 format, so 1500 becomes "1,500" with the current culture's group
        // separator. For ordinary products, the "x" count is added only when quantity is above 1.
        if (productInfo.productId == "0")
        {
            exchangeProductNameText.text = LanguageService.Instance.getFromFile("COIN_NAME", "抓抓币") + "x" + string.Format("{0:N0}", productInfo.quantity);
        }
        else if (productInfo.productId == "1")
        {
            exchangeProductNameText.text = LanguageService.Instance.getFromFile("INTEGRAL_NAME", "积分") + "x" + string.Format("{0:N0}", productInfo.quantity);
        }
        else if(productInfo.quantity > 1)
        {
            exchangeProductNameText.text = Util.trimNewLine(productInfo.name) + "x" + string.Format("{0:N0}", productInfo.quantity);
        }
        else
        {
            exchangeProductNameText.text = Util.trimNewLine(productInfo.name);
        }
        if (productInfo.memo != null)
        {
            exchangeProductMemoText.text = Util.toNewLine(productInfo.memo);
        }
        // Clears the state left by an earlier call, so each product starts as exchangeable with
        // the default conditions-not-met reason. The later checks can only narrow this, and the
        // last failing check sets the reason shown.
        allowExchange = true;
        exchangeButtonImg.gameObject.SetActive(true);
        exchangeButtonReasonText.text = LanguageService.Instance.getFromFile("SWOP_PRODUCT_CONDITION_FAIL", "条件未达");
    }
    private void setButtons() {
        closeUIButton.clickHandler = closeUI;
    }
    private void setRewardRemain() {
        // Negative stock hides the counter. Zero blocks the exchange and shows the sold-out
        // reason. A positive value only shows the count; for example, over = 3 shows the remain
        // label followed by "3".
        if (productInfo.over < 0)
            exchangeRewardRemainText.gameObject.SetActive(false);
        else if (productInfo.over == 0) {
            allowExchange = false;
            exchangeRewardRemainText.gameObject.SetActive(true);
            exchangeButtonImg.gameObject.SetActive(true);
            exchangeRewardRemainText.text = LanguageService.Instance.getFromFile("SWOP_PRODUCT_REMAIN_TEXT", "剩余") + string.Format("{0:N0}", productInfo.over);
            exchangeButtonReasonText.text = LanguageService.Instance.getFromFile("SWOP_PRODUCT_NO_MORE_PRODUCT", "兑换完毕");
        }
        else {
            exchangeRewardRemainText.gameObject.SetActive(true);
            exchangeRewardRemainText.text = LanguageService.Instance.getFromFile("SWOP_PRODUCT_REMAIN_TEXT", "剩余") + string.Format("{0:N0}", productInfo.over);
        }
    }
    private void setExchangeTime() {
        // Timestamps are milliseconds added to 1970-01-01 08:00, and now is UTC plus eight hours,
        // so both use the same shifted clock; DateTime comparison ignores Kind. For example,
        // startTime 3,600,000 gives 1970-01-01 09:00:00.
        DateTime startDate = new DateTime(1970, 1, 1, 8, 0, 0, DateTimeKind.Local).AddMilliseconds(productInfo.startTime);
        DateTime nowDate = DateTime.UtcNow.AddHours(8);
        exchangeTimeText.text = startDate.ToString("yyyy-MM-dd HH:mm:ss") + LanguageService.Instance.getFromFile("SWOP_PRODUCT_START", "开始");

        // Before the start, the start time stays on screen and the exchange is blocked. Once
        // started, a nonzero expireTime replaces that text with the end time, and zero keeps the
        // start time.
        if (nowDate < startDate) {
            allowExchange = false;
            exchangeButtonImg.gameObject.SetActive(true);
            exchangeButtonReasonText.text = LanguageService.Instance.getFromFile("SWOP_PRODUCT_READY_TO_START", "即将开始");
        }else if (productInfo.expireTime != 0) {
            DateTime endDate = new DateTime(1970, 1, 1, 8, 0, 0, DateTimeKind.Local).AddMilliseconds(productInfo.expireTime);
            exchangeTimeText.text = endDate.ToString("yyyy-MM-dd HH:mm:ss") + LanguageService.Instance.getFromFile("END", "結束");
        }
    }

    private void setConditions() {
        completeList = new List<int> ();
        completeList.Clear();
        // Reads conditionInfos[i] for every button, so conditionInfos needs at least as many
        // entries as exchangeChooseButtons.
        for (int i = 0; i < exchangeChooseButtons.Length; i++) {
            // Each condition gets a fresh empty choice list. That list is stored under key i only
            // when the product has no entry for i yet; an existing entry is kept.
            conditionInfos[i].conditionChoose = new List<string>();
            conditionInfos[i].conditionChoose.Clear();
            if (!productInfo.exchangeConditionsChoose.ContainsKey(i))
            {
                productInfo.exchangeConditionsChoose.Add(i, conditionInfos[i].conditionChoose);
            }
            exchangeChooseButtons[i].conditionsProductChoose = productInfo.exchangeConditionsChoose;
            exchangeChooseButtons[i].conditionInfo = conditionInfos[i];
            exchangeChooseButtons[i].playerBagInfo = playerBagInfo;
            exchangeChooseButtons[i].root = gameObject.transform;
            exchangeChooseButtons[i].conditionProductChoose = conditionInfos[i].conditionChoose;
            exchangeChooseButtons[i].conditionNO = i;
            exchangeChooseButtons[i].renewChooseListAction = renewConditionChoose;
            exchangeChooseButtons[i].successCheck = checkSuccess;
            // Called after all the button's fields and callbacks are assigned.
            exchangeChooseButtons[i].setUIInfo();
        }
    }
    
    private void closeUI() {
        if (closeInfoUIAction!=null)
        {
            closeInfoUIAction();
        }
        Destroy(gameObject);
    }
    private void renewConditionChoose(int index,List<string> chooseProductIds)
    {
        // Copies the ids, so later changes to the caller's list do not alter the stored choice.
        List<string> chooseList = new List<string>();
        chooseList.Clear();
        for (int i =0; i< chooseProductIds.Count; i++)
        {
            chooseList.Add(chooseProductIds[i]);
        }
        productInfo.exchangeConditionsChoose [index]= chooseList;
        // Afterwards every button references productInfo.exchangeConditionsChoose again and sees
        // the new choice for this index.
        for(int i = 0; i < exchangeChooseButtons.Length; i++)
        {
            exchangeChooseButtons[i].conditionsProductChoose = new Dictionary<int, List<string>>();
            exchangeChooseButtons[i].conditionsProductChoose.Clear();
            exchangeChooseButtons[i].conditionsProductChoose = productInfo.exchangeConditionsChoose;
        }
    }
    private void checkSuccess(int index,bool success)
    {
        if (allowExchange)
        {
            if (success)
            {
                // Adding and removing by index keeps completeList free of duplicates. Example with
                // two buttons: 0 and 1 succeed, the count reaches 2 and the exchange is enabled; 1
                // then fails, the count drops to 1 and it is disabled again.
                if (!completeList.Contains(index))
                {
                    completeList.Add(index);
                }
            }
            else
            {
                if (completeList.Contains(index))
                {
                    completeList.Remove(index);
                }
            }

            if (completeList.Count == exchangeChooseButtons.Length)
            {
                exchangeButton.clickHandler = requestExchangeItem;
                // The reason image is hidden while the exchange is available. Otherwise it is
                // shown again with the conditions-not-met reason.
                exchangeButtonImg.gameObject.SetActive(false);
            }
            else
            {
                exchangeButton.clickHandler = null;
                exchangeButtonImg.gameObject.SetActive(true);
                exchangeButtonReasonText.text = LanguageService.Instance.getFromFile("SWOP_PRODUCT_CONDITION_FAIL", "条件未达");
            }
        }
    }

    private async void requestExchangeItem()
    {
        List<string> chooseIDs = new List<string>();
        chooseIDs.Clear();
        // Reads keys 0 to Count-1 in order, which matches the keys setConditions adds, and
        // flattens them; for example, {0: ["a"], 1: ["b","c"]} sends ["a","b","c"]. A missing key
        // in that range throws KeyNotFoundException.
        for (int i = 0; i < productInfo.exchangeConditionsChoose.Count; i++)
        {
            chooseIDs.AddRange(productInfo.exchangeConditionsChoose[i]);
        }
        Packet.Result result = await (ServerProxy.swopSuccessGet(productInfo.id, Util.toArray(chooseIDs)));
        if (result == Packet.Result.SUCCESS)
        {
            // For products, the first dialog callback opens the bag page and the second runs
            // exchangeAction; both close this panel. Currency has only the second kind. Other
            // types use the mail page instead of the bag.
            if (productInfo.changeType == Packet.ChangeType.PRODUCT)
            {
                SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("SWOP_SUCCESS_INFO", "购买成功!\n奖品已寄送至购物车\n是否前往购物车?"), -1, null, () => {
                    PageManager.Instance.nextPage(PageName.bag).forget();
                    closeUI();
                }, () => {
                    if (exchangeAction != null)
                        exchangeAction();
                    closeUI();
                }).forget();

            }else if(productInfo.changeType == Packet.ChangeType.CURRENCY)
            {
                SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("SWOP_SUCCES_CURRENCY", "购买成功!"), -1, null, () =>
                {
                    if (exchangeAction != null)
                        exchangeAction();
                    closeUI();
                }, null).forget();

            }
            else
            {
                SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("SWOP_SUCCESS_SEND_TO_MAIL", "奖品已寄送至收件箱->特殊奖励\n是否前往收件箱?"), -1, null, () => {
                    PageManager.Instance.nextPage(PageName.mail).forget();
                    closeUI();
                }, () => {
                    if (exchangeAction != null)
                        exchangeAction();
                    closeUI();
                }).forget();

            }
        }
        else if(result == Packet.Result.ERR_INVALID_REQUEST){
            // On an invalid request or any other failure, the message is shown, then
            // exchangeAction runs and the panel closes without waiting for the dialog.
            SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("SHOP_SEND_EXPIRE", "您选择的物品中有过期商品,请重新选择！"), -1, null, null, null).forget();
            if (exchangeAction != null)
                exchangeAction();
            closeUI();
        }
        else
        {
            SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("SWOP_PRODUCT_FAIL_SWOP", "兑换失败"), -1, null, null, null).forget();
            
            if (exchangeAction != null)
                exchangeAction();
            closeUI();
        }

    }
}
