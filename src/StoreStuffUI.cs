/*
 * Fills one store cell from a StoreStuffInfo and decides where its buy button leads. SetStuffInfo
 * picks one of four looks by item type: point card, week or month card, an item with a limit or
 * message, or a plain item. It points the locals stuffName and thingCostText at that layout's Text
 * fields, then ends with one shared name-and-bonus step. The assigned click handler sets the path:
 * onBuyClick opens SelectPaymentUI, sometimes after a confirmation box. onCardDetailClick opens
 * the card detail panel with onBuyClick as its buy action, and onPointCardClick opens
 * CardChargeUI.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class StoreStuffUI : MonoBehaviour
{
    public ButtonBase buyButton;
    public UrlImage StuffPic;
    public GameObject msgThingObj;
    public Text msgThingCostText;
    public Text msgStuffName;
    public Text msgText;
    public GameObject noMsgThingObj;
    public Text noMsgThingCostText;
    public Text noMsgStuffName;
    public StoreStuffInfo stuffInfo;
    public GameObject firstBonusThing;
    public Text firstBonusText;
    public Sprite[] ribbonSprite;
    public Image ribbonPic;

    public GameObject cardMask;
    public GameObject cardTitleGroup;
    public Text cardTitleText;
    public GameObject msgCard;
    public GameObject objPointCardImage;

    private static Action acm;
    private PaymentUI parentUI;

    private void Awake()
    {
        // ButtonBase 初始化
        this.buyButton.clickHandler = this.onBuyClick;
        this.buyButton.isSpecial = true;

        // 初始化月卡
        this.cardMask.SetActive(false);
        this.cardTitleGroup.SetActive(false);
        this.msgCard.SetActive(false);

        // 初始化点数卡
        this.objPointCardImage.SetActive(false);
    }

    public void SetStuffInfo(StoreStuffInfo info, PaymentUI ui)
    {
        // 初始化 (a recycled cell may still hold a card's click and look)
        this.parentUI = ui;
        this.stuffInfo = info;
        this.buyButton.clickHandler = this.onBuyClick;
        this.cardTitleGroup.SetActive(false);
        this.msgCard.SetActive(false);
        this.objPointCardImage.SetActive(false);

        // 設定商品圖片
        StuffPic.setUrl(stuffInfo.icon, true).forget();

        // 設定角標
        ribbonPic.gameObject.SetActive(true);
        // Ribbon values 1, 2 and 3 select ribbonSprite entries 0, 1 and 2, so the array needs at
        // least three sprites; any other value, including 0, hides the ribbon.
        if (this.stuffInfo.ribbon == 1)
        {
            this.ribbonPic.sprite = this.ribbonSprite[0];
        }
        else if (this.stuffInfo.ribbon == 2)
        {
            this.ribbonPic.sprite = this.ribbonSprite[1];
        }
        else if (this.stuffInfo.ribbon == 3)
        {
            this.ribbonPic.sprite = this.ribbonSprite[2];
        }
        else
        {
            ribbonPic.gameObject.SetActive(false);
        }

        // Each branch except the point card assigns both locals to its layout's Text fields; the
        // name step after the branches writes through stuffName, and limited can only become true
        // in the card branch.
        Text stuffName;
        Text thingCostText;
        bool limited = false;

        // Point cards return here, so their price text, name text and the bonus step below are
        // left untouched.
        if (stuffInfo.type == STORE_STUFF_TYPE.POINTCARD)
        {
            // 设置点数卡
            this.firstBonusThing.SetActive(false);
            this.msgCard.SetActive(true);
            this.objPointCardImage.SetActive(true);
            this.noMsgThingObj.SetActive(false);
            this.msgThingObj.SetActive(false);
            // 设置点击
            this.buyButton.clickHandler = this.onPointCardClick;
            return;
        }
        else if (stuffInfo.type == STORE_STUFF_TYPE.WEEKCARD || stuffInfo.type == STORE_STUFF_TYPE.MONTHCARD)
        {
            stuffName = msgStuffName;
            thingCostText = msgThingCostText;
            this.noMsgThingObj.SetActive(false);
            this.msgThingObj.SetActive(true);
            this.cardTitleGroup.SetActive(true);
            // serverTime is scaled by 1000 to milliseconds so it compares directly with the expiry
            // fields, which are read as milliseconds since the Unix epoch.
            long time = DataStore.serverTime * 1000L;
            bool isGetMoney = false;
            string title = string.Empty;
            string msg = string.Empty;
            if (stuffInfo.type == STORE_STUFF_TYPE.WEEKCARD)
            {
                title = stuffInfo.name;
                // An expiry later than now marks the card as active: limited becomes true, the
                // message shows the expiry date instead of the daily offer, and the name step
                // below shows only the base amount.
                if (DataStore.player.weekCardExpire > time)
                {
                    limited = true;
                    DateTime dtStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(DataStore.player.weekCardExpire);
                    // Adding the local zone's BaseUtcOffset shifts the UTC instant to local
                    // standard time before the date is printed; BaseUtcOffset leaves out daylight
                    // saving.
                    dtStart += TimeZoneInfo.Local.BaseUtcOffset;
                    msg = LanguageService.Instance.getFromFile("PAYMENT_CARD_TIME", "到期时间") + " " + dtStart.ToString("yyyy/MM/dd");
                    if (DataStore.player.weekGet == 0) { isGetMoney = true; }
                }

            }
            else if (stuffInfo.type == STORE_STUFF_TYPE.MONTHCARD)
            {
                title = stuffInfo.name;
                if (DataStore.player.monthCardExpire > time)
                {
                    limited = true;
                    DateTime dtStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(DataStore.player.monthCardExpire);
                    dtStart += TimeZoneInfo.Local.BaseUtcOffset;
                    msg = LanguageService.Instance.getFromFile("PAYMENT_CARD_TIME", "到期时间") + " " + dtStart.ToString("yyyy/MM/dd");
                    if (DataStore.player.monthGet == 0) { isGetMoney = true; }
                }

            }

            if (limited) {  }
            else
            {
                // Without an active card the message shows the daily offer; for example, dailyGet
                // 100 and continueTime 30 fill {0} with 100 and {1} with 30.
                msg = string.Format(LanguageService.Instance.getFromFile("PAYMENT_CARD_DAILY_MSG", "每天領取{0}幣x{1} 天"), stuffInfo.dailyGet, stuffInfo.continueTime);
            }

            // Card cells open the detail panel first, and buying continues through onBuyClick,
            // which is passed to the panel as its buy action.
            this.buyButton.clickHandler = onCardDetailClick;

            thingCostText.text = LanguageService.Instance.getFromFile("MONEY", "¥") + Util.convertToMoneyString(stuffInfo.price);
            cardTitleText.text = title + "/" + stuffInfo.continueTime + LanguageService.Instance.getFromFile("SWOP_PRODUCT_DAY", "天");
            msgText.text = msg;
        }
        else if (stuffInfo.limit > 0 || stuffInfo.msg.Length > 1)
        {
            stuffName = msgStuffName;
            thingCostText = msgThingCostText;
            this.noMsgThingObj.SetActive(false);
            this.msgThingObj.SetActive(true);

            // A limit replaces the ribbon chosen above with ribbonSprite[0], and the limit text
            // takes the place of msg.
            if (stuffInfo.limit > 0)
            {
                ribbonPic.gameObject.SetActive(true);
                this.ribbonPic.sprite = this.ribbonSprite[0];
                this.msgText.text = LanguageService.Instance.getFromFile("STORE_LIMIT", "限购") + " " + stuffInfo.limit + " " + LanguageService.Instance.getFromFile("STORE_LIMIT_TIME", "次");
            }
            else
            {
                this.msgText.text = stuffInfo.msg;
            }
            thingCostText.text = LanguageService.Instance.getFromFile("MONEY", "¥") + Util.convertToMoneyString(stuffInfo.price);
        }
        else
        {
            stuffName = noMsgStuffName;
            thingCostText = noMsgThingCostText;
            this.noMsgThingObj.SetActive(true);
            this.msgThingObj.SetActive(false);

            thingCostText.text = LanguageService.Instance.getFromFile("MONEY", "¥") + Util.convertToMoneyString(stuffInfo.price);
        }

        // 如果新玩家加倍
        this.firstBonusThing.SetActive(false);
        // Order matters: an active card or a first-purchase bonus wins over coin and ticket
        // bonuses, and when both apply the ticket amount is listed before the coin amount. For
        // example, amount 1500 starts the name with "1.5k".
        if (limited)
        {
            stuffName.text = getMoneyFormat(stuffInfo.amount);
        }
        else if (stuffInfo.hasFirstBonus)
        {
            this.firstBonusThing.SetActive(true);
            this.setMoneyText(ref this.firstBonusText, stuffInfo.bonusFirstAmount);
            stuffName.text = getMoneyFormat(stuffInfo.amount);
        }
        else if (!stuffInfo.hasCoinBonus && stuffInfo.hasTicketBonus)
        {
            stuffName.text = getMoneyFormat(stuffInfo.amount) + "+" + getMoneyFormat(stuffInfo.bonusTicketAmount);
        }
        else if (stuffInfo.hasCoinBonus && !stuffInfo.hasTicketBonus)
        {
            stuffName.text = getMoneyFormat(stuffInfo.amount) + "+" + getMoneyFormat(stuffInfo.bonusCoinAmount);
        }
        else if (stuffInfo.hasCoinBonus && stuffInfo.hasTicketBonus)
        {
            stuffName.text = getMoneyFormat(stuffInfo.amount) + "+" + getMoneyFormat(stuffInfo.bonusTicketAmount) + "+" + getMoneyFormat(stuffInfo.bonusCoinAmount);
        }
        else
        {
            stuffName.text = getMoneyFormat(stuffInfo.amount);
        }
    }

    public void onBuyClick()
    {
        // In simplified mode every item, cards included, stops here with a not-available notice.
        if (AppManager.isSimplify)
        {
            SysInfoManager.Instance.showSystemNotAvailable();
            return;
        }
        // 如果不是首儲就跳確認面板
        if (! DataStore.player.firstRecharge && ! stuffInfo.firstMaxPay && stuffInfo.type != STORE_STUFF_TYPE.WEEKCARD && stuffInfo.type != STORE_STUFF_TYPE.MONTHCARD && stuffInfo.type != STORE_STUFF_TYPE.POINTCARD)
        {
            AudioManager.Instance.playOnce(AudioManager.Instance.Click);
            // The loss shown is maxPayAmount minus this item's first bonus; for example, 500 and
            // 120 give 380.
            int lossAmount = stuffInfo.maxPayAmount - stuffInfo.bonusFirstAmount;
            string msg = string.Format(LanguageService.Instance.getFromFile("SHOP_NOT_FIRST_MAX", "首储机会只有一次,确定不储值最高金额吗? \n將損失{0}元"), lossAmount);

            // The payment screen opens only from the confirm callback; the box's other actions are
            // left null.
            SysInfoManager.Instance.showMsgBox(msg, -1, null, delegate {
                AudioManager.Instance.playOnce(AudioManager.Instance.Buy);
                SelectPaymentUI.Instance.showUI(stuffInfo);
            }, null).forget();
        }
        else
        {
            AudioManager.Instance.playOnce(AudioManager.Instance.Buy);
            SelectPaymentUI.Instance.showUI(stuffInfo);
        }
    }
    private void onPointCardClick()
    {
        CardChargeUI.Instance.show();
    }

    public void onCardDetailClick()
    {
        AudioManager.Instance.playOnce(AudioManager.Instance.Click);
        PaymentUICardDetail.Instance.showUI(this.stuffInfo.showImg, this.onBuyClick);
    }
    /// <summary>
    /// Coin is read before the await, so GetItemUI receives the balance from before the claim. Only
    /// a result of 0 shows the reward, and closing that screen runs GetComCallBack.
    /// </summary>
    private async void getCardMoneyClick()
    {
        AudioManager.Instance.playOnce(AudioManager.Instance.Click);
        int mycoin = DataStore.player.coin;

        Result result = await ServerProxy.getCardMoney((int)stuffInfo.type);

        if ((int)result == 0)
        {
            Action callBack = this.GetComCallBack;
            GetItemUI.Instance.showUI(null, stuffInfo.dailyGet, null, "0", callBack, true, mycoin);
        }

    }

    private void GetComCallBack()
    {

        // After a claim the cell is masked and the button component is disabled.
        this.cardMask.SetActive(true);
        this.buyButton.enabled = false;

        // This adds one day in milliseconds to server time, converts the result to local standard
        // time and truncates it to midnight, which gives the start of tomorrow.
        long time = DataStore.serverTime * 1000L + 1000L * 60 * 60 * 24;  // 隔天
        DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(time);
        dt += TimeZoneInfo.Local.BaseUtcOffset;
        DateTime dtex = new DateTime(dt.Year, dt.Month, dt.Day);  // 在這日 00:00:00 可購買

        DateTime dtnow;
        bool isTrue = false;
        if (stuffInfo.type == STORE_STUFF_TYPE.WEEKCARD)
        {
            dtnow = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(DataStore.player.weekCardExpire);
        }
        else
        {
            dtnow = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(DataStore.player.monthCardExpire);

        }

        dtnow += TimeZoneInfo.Local.BaseUtcOffset;

        // If tomorrow's midnight is later than the local expiry, the renewal box appears; for
        // example, an expiry today at 18:00 against tomorrow at 00:00. Its button reruns
        // onBuyClick.
        if (DateTime.Compare(dtex, dtnow) > 0)
        {
            isTrue = true;
        }

        if (isTrue)
        {
            string wordingMsg = string.Format(LanguageService.Instance.getFromFile("PAYMENT_CARD_TIMEUP", "{0}已經到期了,馬上續費,繼續抓吧!"), stuffInfo.name);
            string wordingbtn = LanguageService.Instance.getFromFile("PAYMENT_BUY", "马上购买");
            SysInfoManager.Instance.showMsgBox(wordingMsg, -1, wordingbtn, delegate { this.onBuyClick(); }, delegate { return; }).forget();
        }
    }

    /// <summary>
    /// Uses the same threshold as getMoneyFormat but adds a leading plus; the Text object passed in
    /// is the one changed.
    /// </summary>
    private void setMoneyText(ref Text targetText, int amount)
    {
        if (amount >= 1000)
        {
            targetText.text = "+" + string.Format("{0:N1}", amount / 1000.0f) + "k";
        }
        else
        {
            targetText.text = "+" + Util.convertToMoneyString(amount);
        }
    }
    /// <summary>
    /// Amounts of 1000 or more are divided by 1000 and shown with one decimal and a k: 1500 becomes
    /// "1.5k" and 12345 becomes "12.3k" where the current culture uses a dot. Smaller amounts go
    /// through Util.convertToMoneyString.
    /// </summary>
    private string getMoneyFormat(int amount)
    {
        if (amount >= 1000)
        {
            return string.Format("{0:N1}", amount / 1000.0f) + "k";
        }
        else
        {
            return Util.convertToMoneyString(amount);
        }
    }
}
