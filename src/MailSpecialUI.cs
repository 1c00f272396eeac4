using System;
using UnityEngine;
using UnityEngine.UI;

public class MailSpecialUI : MonoBehaviour
{
    [Header("UIContentObject")]
    public GameObject[] rewardItem;
    public UrlImage[] rewardUrlImg;
    public Image[] rewardCurrencyImg;
    public Sprite[] currencySprite;
    public Text[] rewardItemQuantity;
    public GameObject[] hasRewardCovor;

    [Header("UIText")]
    public Text mailTitleText;
    public Text mailContentText;
    public Text mailSendTimeText;
    public Text mailSenderText;

    [Header("ButtonBase")]
    public ButtonBase closeUIButton;
    public ButtonBase getAndDeleteMailButton;
    public ButtonBase getMailButton;
    public ButtonBase deleteMailButton;

    [Header("Info")]
    public double expireTime;
    private int status;
    private MailInfo mailInfo;
    private string[] mailId;
    private bool canSetTime;
    public Action<int> notifyRefreshMail;

    public void setSpecialMailUI(MailInfo info, int status)
    {
        mailInfo = info;
        this.status = status;
        setUIInfo();
        canSetTime = true;
        setContentReward();
        setButtons();
    }

    private void setUIInfo()
    {
        mailId = new string[] { mailInfo.mailId };
        mailTitleText.text = mailInfo.mailTitle;
        mailContentText.text = Util.toNewLine(mailInfo.mailContent);
        mailSenderText.text = "From/" + LanguageService.Instance.getFromFile("MAIL_BOX_SENDER", "抓乐达人团队");
    }

    private void Update()
    {
        if (canSetTime)
        {
            setTime();
        }
    }

    private void setTime()
    {
        var expireDate = new DateTime(1970, 1, 1, 8, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(expireTime);
        var nowDate = DateTime.UtcNow.AddHours(8);

        if ((expireDate - nowDate).Days >= 1)
        {
            mailSendTimeText.text = LanguageService.Instance.getFromFile("SWOP_PRODUCT_REMAIN_TEXT", "剩余") + (expireDate - nowDate).Days.ToString() + LanguageService.Instance.getFromFile("SWOP_PRODUCT_DAY", "天");
        }
        else if ((expireDate - nowDate).Days <= 0 && (expireDate - nowDate).Hours >= 1)
        {
            mailSendTimeText.text = LanguageService.Instance.getFromFile("SWOP_PRODUCT_REMAIN_TEXT", "剩余") + (expireDate - nowDate).Hours.ToString() + LanguageService.Instance.getFromFile("SWOP_PRODUCT_HOUR", "小时");
        }
        else if ((expireDate - nowDate).Hours <= 0 && (expireDate - nowDate).Minutes >= 1)
        {
            mailSendTimeText.text = LanguageService.Instance.getFromFile("SWOP_PRODUCT_REMAIN_TEXT", "剩余") + (expireDate - nowDate).Minutes.ToString() + LanguageService.Instance.getFromFile("SWOP_PRODUCT_MINUTE", "分钟");
        }
        else if ((expireDate - nowDate).Minutes <= 0 && (expireDate - nowDate).Seconds >= 0)
        {
            mailSendTimeText.text = LanguageService.Instance.getFromFile("SWOP_PRODUCT_REMAIN_TEXT", "剩余") + (expireDate - nowDate).Seconds.ToString() + LanguageService.Instance.getFromFile("SWOP_PRODUCT_SECOND", "秒");
        }
        else
        {
            mailSendTimeText.text = LanguageService.Instance.getFromFile("SWOP_PRODUCT_REMAIN_TEXT", "剩余") + "0" + LanguageService.Instance.getFromFile("SWOP_PRODUCT_SECOND", "秒");
        }
    }

    private void setContentReward()
    {
        for (int i = 0; i < mailInfo.mailContentInfo.Count; i++)
        {
            rewardItem[i].SetActive(true);
            rewardItemQuantity[i].text = "x" + mailInfo.mailContentInfo[i].quantity;
            if (status == (int)MAIL_STATUS.MAIL_READ)
            {
                hasRewardCovor[i].SetActive(true);
            }
            else if (status == (int)MAIL_STATUS.MAIL_NEW)
            {
                hasRewardCovor[i].SetActive(false);
            }
            if (mailInfo.mailContentInfo[i].productId == "0")
            {
                rewardCurrencyImg[i].gameObject.SetActive(true);
                rewardUrlImg[i].gameObject.SetActive(false);
                rewardCurrencyImg[i].sprite = currencySprite[0];
            }
            else if (mailInfo.mailContentInfo[i].productId == "1")
            {
                rewardCurrencyImg[i].gameObject.SetActive(true);
                rewardUrlImg[i].gameObject.SetActive(false);
                rewardCurrencyImg[i].sprite = currencySprite[1];
            }
            else
            {
                rewardCurrencyImg[i].gameObject.SetActive(false);
                rewardUrlImg[i].gameObject.SetActive(true);
                rewardUrlImg[i].setUrl(mailInfo.mailContentInfo[i].icon, true).forget();
            }
        }
    }

    private void setButtons()
    {
        if (status == (int)MAIL_STATUS.MAIL_READ)
        {
            deleteMailButton.gameObject.SetActive(true);
            getMailButton.gameObject.SetActive(false);
            getAndDeleteMailButton.gameObject.SetActive(false);
        }
        else if (status == (int)MAIL_STATUS.MAIL_NEW)
        {
            deleteMailButton.gameObject.SetActive(false);
            getMailButton.gameObject.SetActive(true);
            getAndDeleteMailButton.gameObject.SetActive(true);
        }

        closeUIButton.clickHandler = closeUI;
        deleteMailButton.clickHandler = () => deleteMail(false);
        getMailButton.clickHandler = () => getMail(false);
        getAndDeleteMailButton.clickHandler = () => getMail(true);
        closeUIButton.isCancel = true;
    }

    private void closeUI()
    {
        Destroy(gameObject);
    }

    private async void getMail(bool delete)
    {
        AudioManager.Instance.playOnce(AudioManager.Instance.Get);
        Result result = await ServerProxy.mailDeleteOrRecive(0, mailId);
        switch (result)
        {
            case Result.SUCCESS:
                if (delete)
                {
                    deleteMail(true);
                }
                else
                {
                    status = (int)MAIL_STATUS.MAIL_READ;
                    for (int i = 0; i < hasRewardCovor.Length; i++)
                    {
                        hasRewardCovor[i].SetActive(true);
                    }
                    deleteMailButton.gameObject.SetActive(true);
                    getMailButton.gameObject.SetActive(false);
                    getAndDeleteMailButton.gameObject.SetActive(false);
                    if(notifyRefreshMail != null)
                    {
                        notifyRefreshMail(0);
                    }
                }
                TopBarManager.Instance.updateCurrency();
                break;
            case Result.ERR_INVALID_REQUEST:
                SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("MAIL_BOX_EXPIRE", "信件已过期,奖励无法领取!")).forget();
                closeUI();
                break;
        }
    }

    private async void deleteMail(bool reward)
    {
        Result result = await ServerProxy.mailDeleteOrRecive(1, mailId);
        switch (result)
        {
            case Result.SUCCESS:
                if (reward)
                {
                    SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("MAIL_BOX_REWARD_ALL_INFO", "奖励已领取完毕")).forget();
                }
                else
                {
                    SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("MAIL_BOX_DELETE_SUCCESS", "删除成功"), 3f).forget();
                }
                if (notifyRefreshMail != null)
                {
                    notifyRefreshMail(1);
                }
                closeUI();
                break;
        }
    }
}
