/*
 * Popup for a card mail that shows its title, serial number and password. It lets the user copy
 * those two values to the Android clipboard, counts down to expiry and deletes the mail on
 * request. MailObject sets expireTime and notifyRefreshMail, then calls setCardMailUI, which fills
 * the texts, starts the per-frame countdown and wires the buttons. A successful delete reports
 * back through notifyRefreshMail(1) and destroys the popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MailCardUI : MonoBehaviour
{
    [Header("UIText")]
    public Text mailTitleText;
    public Text mailSendTimeText;
    public Text mailSenderText;
    public Text mailSerialNumberText;
    public Text mailPasswordText;
    [Header("ButtonBase")]
    public ButtonBase copySerialNumberButton;
    public ButtonBase copyPasswordButton;
    public ButtonBase deleteMailButton;
    public ButtonBase closeUIButton;
    [Header("Info")]
    MailInfo mailInfo;
    /// <summary>
    /// Expiry in Unix milliseconds, read every frame once the countdown is on; MailObject assigns
    /// it before setCardMailUI.
    /// </summary>
    public double expireTime;
    bool canSetTime;
    AndroidJavaObject clipBoard;

    public Action<int> notifyRefreshMail;
    /// <summary>
    /// Texts are filled before canSetTime enables Update's countdown. Buttons are wired last, and
    /// that step also creates the clipboard helper the copy buttons depend on.
    /// </summary>
    public void setCardMailUI(MailInfo info,string mailSerialNumber,string mailPassword) {
        mailInfo = info;
        setUIInfo();
        canSetTime = true;
        setButtons();
    }

    void setUIInfo() {
        mailTitleText.text = mailInfo.mailTitle;
        mailSerialNumberText.text = mailInfo.serialNumber;
        mailPasswordText.text = mailInfo.password;
        mailSenderText.text = "From/" + LanguageService.Instance.getFromFile("MAIL_BOX_SENDER", "抓乐达人团队");
    }

    void Update()
    {
        if (canSetTime)
        {
            setTime();
        }
    }
    void setTime() {
        DateTime mailTime = new DateTime(1970, 1, 1, 8, 0, 0, DateTimeKind.Utc).AddMilliseconds(expireTime);
        DateTime dt = System.DateTime.UtcNow.AddHours(8);
        TimeSpan ts = mailTime - dt;
        // Shows the largest unit with a value of at least 1: a span of 1 h 30 min has Days 0 and
        // Hours 1, so it shows 1 hour. After expiry every component is zero or negative, e.g. -5 s
        // gives Seconds -5, so the final branch shows 0 seconds.
        if (ts.Days >= 1)
        {
            mailSendTimeText.text = LanguageService.Instance.getFromFile("SWOP_PRODUCT_REMAIN_TEXT", "剩余") +
                (mailTime - dt).Days.ToString() + LanguageService.Instance.getFromFile("SWOP_PRODUCT_DAY", "天");
        }
        else if ((mailTime - dt).Days <= 0 && (mailTime - dt).Hours >= 1)
        {
            mailSendTimeText.text = LanguageService.Instance.getFromFile("SWOP_PRODUCT_REMAIN_TEXT", "剩余") + (mailTime - dt).Hours.ToString() + LanguageService.Instance.getFromFile("SWOP_PRODUCT_HOUR", "小时");
        }
        else if ((mailTime - dt).Hours <= 0 && (mailTime - dt).Minutes >= 1)
        {
            mailSendTimeText.text = LanguageService.Instance.getFromFile("SWOP_PRODUCT_REMAIN_TEXT", "剩余") + (mailTime - dt).Minutes.ToString() + LanguageService.Instance.getFromFile("SWOP_PRODUCT_MINUTE", "分钟");
        }
        else if ((mailTime - dt).Minutes <= 0 && (mailTime - dt).Seconds >= 0)
        {
            mailSendTimeText.text = LanguageService.Instance.getFromFile("SWOP_PRODUCT_REMAIN_TEXT", "剩余") + (mailTime - dt).Seconds.ToString() + LanguageService.Instance.getFromFile("SWOP_PRODUCT_SECOND", "秒");
        }
        else
        {
            mailSendTimeText.text = LanguageService.Instance.getFromFile("SWOP_PRODUCT_REMAIN_TEXT", "剩余") + "0" + LanguageService.Instance.getFromFile("SWOP_PRODUCT_SECOND", "秒");
        }
        
    }

    void setButtons()
    {
        clipBoard = new AndroidJavaObject("com.finger.wwg.ClipboardTools");
        closeUIButton.clickHandler = closeUI;
        deleteMailButton.clickHandler = deleteMail;
        copySerialNumberButton.clickHandler = copySerial;
        copyPasswordButton.clickHandler = copyPassword;
        closeUIButton.isCancel = true;
        deleteMailButton.isSpecial = true;
    }

    void closeUI() {
        Destroy(gameObject);
    }

    async void deleteMail() {
        AudioManager.Instance.playOnce(AudioManager.Instance.Delete);
        string[] mids = { mailInfo.mailId };
        // On any result other than SUCCESS, only a log line is written and the popup stays open.
        Result result = await ServerProxy.mailDeleteOrRecive(1, mids);
        if (result == Result.SUCCESS)
        {
            SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("MAIL_BOX_DELETE_SUCCESS", "Error")).forget();
            if (notifyRefreshMail != null)
            {
                // The value 1 makes MailObject.refreshMailObj pass this mail's id to the
                // list-refresh callback.
                notifyRefreshMail(1);
            }
            closeUI();
        }
        else {
            Debug.Log("刪除失敗");
        }
    }

    void copySerial() {
        if (clipBoard != null) {
            // Copies the displayed text, which setUIInfo took from mailInfo.serialNumber.
            clipBoard.Call("copyTextToClipboard", mailSerialNumberText.text);
        }
    }

    void copyPassword()
    {
        if (clipBoard != null)
        {
            clipBoard.Call("copyTextToClipboard", mailPasswordText.text);
        }
    }
}
