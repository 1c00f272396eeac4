/*
 * Popup for a plain text mail that shows the title, the content after Util.toNewLine, and the
 * sender. It counts down to expireTime every frame and offers close and delete. MailObject assigns
 * expireTime and notifyRefreshMail before calling setGeneralMailUI, which fills the texts, enables
 * the countdown and wires the buttons.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MailGeneralUI : MonoBehaviour
{
    [Header("UIText")]
    public Text mailTitleText;
    public Text mailContentText;
    public Text mailSendTimeText;
    public Text mailSenderText;
    [Header("ButtonBase")]
    public ButtonBase closeUIButton;
    public ButtonBase deleteMailButton;
    [Header("Info")]
    public double expireTime;
    MailInfo mailInfo;
    bool canSetTime;

    /// <summary>
    /// Invoked with 1 after a successful delete; MailObject.refreshMailObj maps 1 to refreshing the
    /// mail list for this mail's id.
    /// </summary>
    public Action<int> notifyRefreshMail;

    public void setGeneralMailUI(MailInfo info)
    {
        mailInfo = info;
        setUIInfo();
        canSetTime = true;
        setButtons();
    }

    void setUIInfo()
    {
        mailTitleText.text = mailInfo.mailTitle;
        mailContentText.text = Util.toNewLine(mailInfo.mailContent);
        mailSenderText.text = "From/" + LanguageService.Instance.getFromFile("MAIL_BOX_SENDER", "抓乐达人团队");
    }

    void setButtons()
    {
        closeUIButton.clickHandler = closeUI;
        deleteMailButton.clickHandler = deleteMail;
        closeUIButton.isCancel = true;
        deleteMailButton.isSpecial = true;
    }

    void Update()
    {
        // canSetTime stays false until setGeneralMailUI runs, so no countdown is drawn before a
        // mail is bound.
        if (canSetTime)
        {
            setTime();
        }
    }
    void setTime()
    {
        // The eight-hour shifts on both sides cancel, so ts is expireTime in Unix milliseconds
        // minus now. With 90 seconds left, Minutes is 1 and the label shows 1 minute; a past
        // expiry falls through to 0 seconds.
        DateTime mailTime = new DateTime(1970, 1, 1, 8, 0, 0, DateTimeKind.Utc).AddMilliseconds(expireTime);
        DateTime dt = System.DateTime.UtcNow.AddHours(8);
        TimeSpan ts = mailTime - dt;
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


    void closeUI()
    {
        Destroy(gameObject);
    }

    async void deleteMail()
    {
        AudioManager.Instance.playOnce(AudioManager.Instance.Delete);
        string[] mids = { mailInfo.mailId };
        // On success, a message box is shown without being awaited, the owner is notified and the
        // popup destroys itself; otherwise only a log line is written.
        Result result = await ServerProxy.mailDeleteOrRecive(1, mids);
        if (result == Result.SUCCESS)
        {
            SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("MAIL_BOX_DELETE_SUCCESS", "Error")).forget();
            if (notifyRefreshMail != null)
            {
                notifyRefreshMail(1);
            }
            closeUI();
        }
        else {
            Debug.Log("刪除失敗");
        }
    }
}
