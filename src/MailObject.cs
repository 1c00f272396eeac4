/*
 * One row in the mail list that shows the type tag, title, sender, read or unread icon and
 * colours, and a live remaining-time label for a MailListInfo. setMailInfo binds the data. A click
 * fetches the full MailInfo from the server and opens a general, card or special popup under the
 * UIRoot object. The row passes its own refreshMailObj so the popup can report deletes or rewards.
 * Read state goes out through mailSetRead and deletes through notifyRefreshMailList. When the
 * countdown runs out, the row removes its mail from mailUI's lists and refreshes the scroll view.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MailObject : MonoBehaviour
{
    [Header("ColorChangeObject")]
    public Text[] textGroup;
    public Image mailBg;
    [Header("UIImage")]
    public Image mailIconImg;
    /// <summary>
    /// Each icon array serves one mail type and is indexed 0 for unread and 1 for read.
    /// </summary>
    public Sprite[] mailRewardIconSprite;
    public Sprite[] mailReadIconSprite;
    public Sprite[] mailCardIconSprite;
    public Image mailReadRibbonImg;
    public Image mailTagImg;
    public Sprite[] mailTagSprite;
    [Header("UIText")]
    public Text mailTitle;
    public Text mailRemainTimeText;
    public Text senderNameText;
    [Header("ButtonBase")]
    public ButtonBase mailButton;
    [Header("Info")]
    public GameObject mailGeneralUI;
    public GameObject mailSpecialUI;
    public GameObject mailCardUI;
    MailListInfo mailInfo;
    bool canSetTime;
    /// <summary>
    /// Found by name in setMailInfo; openMail creates every popup under its transform.
    /// </summary>
    GameObject rootObj;
    public Page_MailUI mailUI;

    /// <summary>
    /// Receives the mail id after a popup reports a delete.
    /// </summary>
    public Action<string> notifyRefreshMailList;
    /// <summary>
    /// Receives the mail id whenever this row's mail becomes read.
    /// </summary>
    public Action<string> mailSetRead;

    public void setMailInfo(MailListInfo info)
    {
        mailInfo = info;
        // Needs an active object named UIRoot, since openMail parents popups under it.
        rootObj = GameObject.Find("UIRoot");
        setUIInfo();
        setReadInfo();
        setButtons();
        canSetTime = true;
        changeUIColor();
    }

    void setUIInfo()
    {
        // The tag sprite is picked by the mail type's integer value, so mailTagSprite needs an
        // entry for every type in use.
        mailTagImg.sprite = mailTagSprite[(int)mailInfo.type];
        mailTitle.text = mailInfo.title;
        senderNameText.text = "From/" + LanguageService.Instance.getFromFile("MAIL_BOX_SENDER", "寄件人: 抓乐达人团队");
    }

    void Update()
    {
        if (canSetTime)
        {
            setTimes();
        }
    }

    void setButtons()
    {
        mailButton.clickHandler = openMail;
    }

    void setTimes()
    {
        System.DateTime mailTime = new System.DateTime(1970, 1, 1, 8, 0, 0, System.DateTimeKind.Utc).AddMilliseconds(mailInfo.expireTime);
        System.DateTime dt = System.DateTime.UtcNow.AddHours(8);
        TimeSpan ts = mailTime - dt;
        // Same cascade as the popups: the largest unit with a value of at least 1 is shown, and
        // seconds come last.
        if (ts.Days >= 1)
        {
            mailRemainTimeText.text = LanguageService.Instance.getFromFile("SWOP_PRODUCT_REMAIN_TEXT", "剩余") +
                (mailTime - dt).Days.ToString() + LanguageService.Instance.getFromFile("SWOP_PRODUCT_DAY", "天");
        }
        else if ((mailTime - dt).Days <= 0 && (mailTime - dt).Hours >= 1)
        {
            mailRemainTimeText.text = LanguageService.Instance.getFromFile("SWOP_PRODUCT_REMAIN_TEXT", "剩余") + (mailTime - dt).Hours.ToString() + LanguageService.Instance.getFromFile("SWOP_PRODUCT_HOUR", "小时");
        }
        else if ((mailTime - dt).Hours <= 0 && (mailTime - dt).Minutes >= 1)
        {
            mailRemainTimeText.text = LanguageService.Instance.getFromFile("SWOP_PRODUCT_REMAIN_TEXT", "剩余") + (mailTime - dt).Minutes.ToString() + LanguageService.Instance.getFromFile("SWOP_PRODUCT_MINUTE", "分钟");
        }
        else if ((mailTime - dt).Minutes <= 0 && (mailTime - dt).Seconds >= 0)
        {
            mailRemainTimeText.text = LanguageService.Instance.getFromFile("SWOP_PRODUCT_REMAIN_TEXT", "剩余") + (mailTime - dt).Seconds.ToString() + LanguageService.Instance.getFromFile("SWOP_PRODUCT_SECOND", "秒");
        }
        else
        {
            // Reached only after expiry. The mail is dropped from both the full and the filtered
            // lists, the scroll view's count is set to the filtered count, and RefreshCells is
            // called.
            mailUI.mailList.Remove(mailInfo);
            mailUI.filterMailList.Remove(mailInfo);
            mailUI.mailScroll.totalCount = mailUI.filterMailList.Count;
            mailUI.mailScroll.RefreshCells();
        }
    }

    void setReadInfo()
    {
        // status is compared as an int. MAIL_READ shows the ribbon and the index-1 icons; any
        // other status hides the ribbon and uses index 0. Unknown types only log and keep the
        // previous icon.
        if (mailInfo.status == (int)MAIL_STATUS.MAIL_READ)
        {
            mailReadRibbonImg.gameObject.SetActive(true);
            if (mailInfo.type == MAIL_TYPE.MAIL)
            {
                mailIconImg.sprite = mailReadIconSprite[1];
            }
            else if (mailInfo.type == MAIL_TYPE.SPECIAL_MAIL)
            {
                mailIconImg.sprite = mailRewardIconSprite[1];
            }
            else if (mailInfo.type == MAIL_TYPE.CARD_MAIL)
            {
                mailIconImg.sprite = mailCardIconSprite[1];
            }
            else
            {
                Debug.Log("no such type");
            }
        }
        else
        {
            mailReadRibbonImg.gameObject.SetActive(false);
            if (mailInfo.type == MAIL_TYPE.MAIL)
            {
                mailIconImg.sprite = mailReadIconSprite[0];
            }
            else if (mailInfo.type == MAIL_TYPE.SPECIAL_MAIL)
            {
                mailIconImg.sprite = mailRewardIconSprite[0];
            }
            else if (mailInfo.type == MAIL_TYPE.CARD_MAIL)
            {
                mailIconImg.sprite = mailCardIconSprite[0];
            }
            else
            {
                Debug.Log("no such type");
            }
        }

    }

    void changeUIColor()
    {
        // Read mails get grey text (0.564) on a light grey background (0.824); unread mails get
        // dark text (0.306) on white.
        if (mailInfo.status == (int)MAIL_STATUS.MAIL_READ)
        {
            for (int i = 0; i < textGroup.Length; ++i)
            {
                textGroup[i].color = new Color(0.564f, 0.564f, 0.564f, 1f);
            }
            mailBg.color = new Color(0.824f, 0.824f, 0.824f, 1f);
        }
        else
        {
            for (int i = 0; i < textGroup.Length; ++i)
            {
                textGroup[i].color = new Color(0.306f, 0.306f, 0.306f, 1f);
            }
            mailBg.color = new Color(1f, 1f, 1f, 1f);
        }
    }

    async void openMail()
    {

        // A null reply from getMailInfo leaves the row unchanged and opens nothing.
        MailInfo info = await ServerProxy.getMailInfo(mailInfo.mailId);
        if (info != null)
        {
            // Plain mail opens the general popup only when contentCount is 0; plain mail with
            // content falls through to the last branch together with special mails.
            if (mailInfo.type == MAIL_TYPE.MAIL && mailInfo.contentCount == 0)
            {
                // A new mail is marked read locally and reported before its popup opens; a mail
                // already read skips this step.
                if (mailInfo.status == (int)MAIL_STATUS.MAIL_NEW) {
                    mailInfo.status = (int)MAIL_STATUS.MAIL_READ;
                    setReadInfo();
                    changeUIColor();
                    if (mailSetRead != null)
                    {
                        mailSetRead(mailInfo.mailId);
                    }
                }
                MailGeneralUI generalUi = Util.createGameObjWithPrefab(mailGeneralUI, rootObj.transform).GetComponent<MailGeneralUI>();
                generalUi.notifyRefreshMail = refreshMailObj;
                // expireTime is set before setGeneralMailUI because that call turns the popup's
                // countdown on.
                generalUi.expireTime = mailInfo.expireTime;
                generalUi.setGeneralMailUI(info);
                // refreshPreference is called for the general and card popups but not in the
                // special branch.
                mailUI.refreshPreference();
            }
            else if (mailInfo.type == MAIL_TYPE.CARD_MAIL) {
                if (mailInfo.status == (int)MAIL_STATUS.MAIL_NEW)
                {
                    mailInfo.status = (int)MAIL_STATUS.MAIL_READ;
                    setReadInfo();
                    changeUIColor();
                    if (mailSetRead != null)
                    {
                        mailSetRead(mailInfo.mailId);
                    }
                }
                MailCardUI cardUi = Util.createGameObjWithPrefab(mailCardUI, rootObj.transform).GetComponent<MailCardUI>();
                cardUi.notifyRefreshMail = refreshMailObj;
                cardUi.expireTime = mailInfo.expireTime;
                cardUi.setCardMailUI(info, info.serialNumber, info.password);
                mailUI.refreshPreference();
            }
            else
            {
                // This branch does not mark the mail read itself. It passes the current status on,
                // and the popup can report back through refreshMailObj.
                MailSpecialUI specialUi = Util.createGameObjWithPrefab(mailSpecialUI, rootObj.transform).GetComponent<MailSpecialUI>();
                specialUi.notifyRefreshMail = refreshMailObj;
                specialUi.expireTime = mailInfo.expireTime;
                specialUi.setSpecialMailUI(info, mailInfo.status);
            }
        }
    }

    /// <summary>
    /// A value of 1 means the popup deleted the mail, so the list is given its id. A value of 0
    /// reports it as read and re-applies the icon and colours from mailInfo.status. Any other value
    /// does nothing.
    /// </summary>
    void refreshMailObj(int deleteOrReward) {
        if (deleteOrReward == 1)
        {
            if (notifyRefreshMailList != null)
            {
                notifyRefreshMailList(mailInfo.mailId);
            }
        }
        else if(deleteOrReward == 0){
            if (mailSetRead != null)
            {
                mailSetRead(mailInfo.mailId);
            }
            setReadInfo();
            changeUIColor();
        }
    }
}
