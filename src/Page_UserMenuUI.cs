/*
 * My-page header. Each time the page is enabled, it refills the name, id, level and experience
 * from DataStore.player, shows or hides the red dots and counts from Preferences, and wires every
 * button to a page change or action. The head image is loaded only once, in Start. The purchase
 * and exchange click handlers clear their "new" flags, and those dots disappear the next time the
 * page is enabled.
 */
using RalrerioProj.POSA2.Protocol;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// マイページ
/// </summary>
public class Page_UserMenuUI : MonoBehaviour
{
    [Header("UIImage")]
    public UrlImage headerImg;                                  //ヘッダー画像
    public Image purchaseRedPointImg;                           //課金ボタンの赤点アイコン
    public Image bagRedPointImg;                                //アイテムボタンの赤点アイコン
    public Image exchangeRedPointImg;                           //交換所ボタンの赤点アイコン
    public Image missionRedPointImg;                            //ミッションボタンの赤点アイコン
    public Image mailRedPointImg;                               //メールボタンの赤点アイコン
    public Image inviteRedPointImg;                             //招待ボタンの赤点アイコン
    [Header("UIText")]
    public Text playerNameText;                                 //プレイヤー名
    public Text playerIdText;                                   //プレイヤーID
    public Text playerLvText;                                   //プレイヤーレベル
    public Text playerExperiencePercentText;                    //プレイヤーの経験値
    public Text bagCountText;                                   //アイテムの件数
    public Text mailCountText;                                  //メールの件数
    public Text missionChestText;                               //クリアしたミッション宝箱の件数
    [Header("UIImage")]
    public Image experienceValue;                               //プレイヤーの経験値
    [Header("ButtonBase")]
    public ButtonBase buttonPayment;                            //課金ボタン
    public ButtonBase buttonBag;                                //アイテムボタン
    public ButtonBase buttonExchange;                           //交換所ボタン
    public ButtonBase buttonMission;                            //ミッションボタン
    public ButtonBase buttonMail;                               //メールボタン
    public ButtonBase buttonInvitation;                         //招待ボタン
    public ButtonBase buttonSetting;                            //設定ボタン
    public ButtonBase buttonOnlineReport;                       //LINEサポートボタン

    /// <summary>
    /// Runs on every activation, so counts and dots refresh each time the page is shown.
    /// </summary>
    void OnEnable()
    {
        setUIInfo();
        setButtons();
    }

    /// <summary>
    /// Start runs once per object, so a head URL that changes later is not picked up here.
    /// </summary>
    void Start()
    {
        //プレイヤーの画像を反映する
        if (!string.IsNullOrEmpty(DataStore.player.headUrl))
        {
            // Not awaited; the image appears whenever the load finishes.
            headerImg.setUrl(DataStore.player.headUrl, false).forget();
        }
    }

    /// <summary>
    /// UIの情報を設定する
    /// </summary>
    private void setUIInfo()
    {
        playerNameText.text = DataStore.player.name;
        playerIdText.text = "ID." + DataStore.player.accountId;
        playerLvText.text = DataStore.player.level.ToString();
        // Example: experiencePercent 0.4567 becomes 45.67, rounded to one decimal is 45.7, shown
        // as "45.7%".
        playerExperiencePercentText.text = System.Math.Round(DataStore.player.experiencePercent * 100, 1) + "%";
        // The same fraction (0 to 1) drives the bar fill.
        experienceValue.fillAmount = DataStore.player.experiencePercent;
        // These flags are cleared in onButtonPaymentClick and onButtonExchangeClick.
        purchaseRedPointImg.gameObject.SetActive(Preferences.newPurchaseProduct);
        exchangeRedPointImg.gameObject.SetActive(Preferences.newExchangeProduct);

        //アイテムボタンを設定する
        if (Preferences.bagCount > 0)
        {
            bagRedPointImg.gameObject.SetActive(true);
            if (null != bagCountText)
            {
                bagCountText.gameObject.SetActive(true);
                bagCountText.text = Preferences.bagCount.ToString();
            }
        }
        else
        {
            bagRedPointImg.gameObject.SetActive(false);
            if (null != bagCountText)
            {
                bagCountText.gameObject.SetActive(false);
            }
        }

        //メールボタンを設定する
        if (Preferences.mailCount > 0)
        {
            mailRedPointImg.gameObject.SetActive(true);
            if (null != mailCountText)
            {
                mailCountText.gameObject.SetActive(true);
                mailCountText.text = Preferences.mailCount.ToString();
            }
        }
        else
        {
            mailRedPointImg.gameObject.SetActive(false);
            if (null != mailCountText)
            {
                mailCountText.gameObject.SetActive(false);
            }
        }

        //ミッションボタンを設定する
        if (Preferences.missionChest > 0)
        {
            missionRedPointImg.gameObject.SetActive(true);
            if (null != missionChestText)
            {
                missionChestText.gameObject.SetActive(true);
                missionChestText.text = Preferences.missionChest.ToString();
            }
        }
        else
        {
            missionRedPointImg.gameObject.SetActive(false);
            if (null != missionChestText)
            {
                missionChestText.gameObject.SetActive(false);
            }
        }

        //招待ボタンを設定する
        if (DataStore.player.inviteCanGetCoin)
        {
            inviteRedPointImg.gameObject.SetActive(true);
        }
        else
        {
            inviteRedPointImg.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 全てのボタンを初期化する
    /// </summary>
    private void setButtons()
    {
        // Assigning replaces any earlier handler, so running this on every OnEnable does not stack
        // handlers.
        buttonPayment.clickHandler = onButtonPaymentClick;
        buttonBag.clickHandler = onButtonBagClick;
        buttonExchange.clickHandler = onButtonExchangeClick;
        buttonMission.clickHandler = onButtonMissionClick;
        buttonMail.clickHandler = onButtonMailClick;
        buttonInvitation.clickHandler = onInvitationClick;
        buttonSetting.clickHandler = onButtonSettingClick;
        buttonOnlineReport.clickHandler = onButtonOnlineReportClick;
    }

    ////各種ボタン

    /// <summary>
    /// 課金ボタンのクリック処理
    /// </summary>
    private void onButtonPaymentClick()
    {
        // The flag is cleared after opening, but the dot stays visible until setUIInfo runs on the
        // next enable.
        SelectPaymentUI.CheckToOpen();
        Preferences.newPurchaseProduct = false;
    }

    /// <summary>
    /// 倉庫ボタンのクリック処理
    /// </summary>
    private void onButtonBagClick()
    {
        // Page changes are started without awaiting them.
        PageManager.Instance.nextPage(PageName.bag).forget();
    }

    /// <summary>
    /// 交換所ボタンのクリック処理
    /// </summary>
    private void onButtonExchangeClick()
    {
        PageManager.Instance.nextPage(PageName.exchange).forget();
        // Cleared after navigating; the dot updates on the page's next enable.
        Preferences.newExchangeProduct = false;
    }

    /// <summary>
    /// ミッションボタンのクリック処理
    /// </summary>
    private void onButtonMissionClick()
    {
        PageManager.Instance.nextPage(PageName.mission).forget();
    }

    /// <summary>
    /// メールボタンのクリック処理
    /// </summary>
    private void onButtonMailClick()
    {
        PageManager.Instance.nextPage(PageName.mail).forget();
    }

    /// <summary>
    /// 招待手順ボタンのクリック処理
    /// </summary>
    private void onInvitationClick()
    {
        PageManager.Instance.nextPage(PageName.invitation).forget();
    }

    /// <summary>
    /// 設定ボタンのクリック処理
    /// </summary>
    private void onButtonSettingClick()
    {
        PageManager.Instance.nextPage(PageName.clientsetting).forget();
    }

    /// <summary>
    /// LINEサポートのクリック処理
    /// </summary>
    private void onButtonOnlineReportClick()
    {
        // Opens a fixed support page through depositURL.
        depositURL.Instance.OpenURL("https://pages.example/lineservice");
    }
}
