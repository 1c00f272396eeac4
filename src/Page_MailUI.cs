using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

public class Page_MailUI : MonoBehaviour
{
    private static Page_MailUI instance = null;

    [Header("ScrollRect")]
    public LoopVerticalScrollRect mailScroll;

    [Header("Filter")]
    public FilterBar filterBar;

    [Header("ButtonBase")]
    public ButtonBase getAllButton;
    public ButtonBase generalDeleteAllButton;
    public ButtonBase specialDeleteAllButton;

    [Header("UIObject")]
    public GameObject bottomContent;

    [Header("UIText")]
    public Text noMailText;

    [Header("Info")]
    public List<MailListInfo> mailList;
    public List<MailListInfo> filterMailList;
    private bool isFiltering;
    public MAIL_TYPE nowMailType;

    public static Page_MailUI Instance { get { return instance; } }

    private void Awake()
    {
        instance = this;
        nowMailType = MAIL_TYPE.SPECIAL_MAIL;
    }

    private void OnDestroy()
    {
        instance = null;
    }

    public void refreshPreference()
    {
        int mailCount = 0;
        for (int i = 0; i < mailList.Count; i++)
        {
            if (mailList[i].status == (int)MAIL_STATUS.MAIL_NEW)
            {
                mailCount++;
            }
        }
        Preferences.mailCount = mailCount;
    }

    // Use this for initialization
    private void Start()
    {
        setSort();
        setButtons();
        selectTag(nowMailType);
        generalDeleteAllButton.gameObject.SetActive(false);
        requestMailList().forget();
        mailScroll.setNewItemData = setMailListInfo;
    }

    private void setSort()
    {
        var dataset = new Dictionary<int, string>();
        dataset.Add(1, LanguageService.Instance.getFromFile("MAIL_BOX_SPECIAL_BUTTON", "奖励信件"));
        dataset.Add(0, LanguageService.Instance.getFromFile("MAIL_BOX_GENERAL_BUTTON", "一般信件"));
        dataset.Add(2, LanguageService.Instance.getFromFile("MAIL_BOX_CARD_BUTTON", "序号信件"));
        filterBar.dataset = dataset;
        filterBar.optionChangedCallBack = (tag) => changeMailType((MAIL_TYPE)tag);
        filterBar.setFilter();
    }

    private void setButtons()
    {
        specialDeleteAllButton.clickHandler = deleteReadMail;
        generalDeleteAllButton.clickHandler = deleteReadMail;
        getAllButton.clickHandler = getAllReward;
    }

    private async Task requestMailList()
    {
        MailListInfo[] result = await ServerProxy.getMailList();
        if (result != null)
        {
            mailList = new List<MailListInfo>();
            filterMailList = new List<MailListInfo>();
            mailList.Clear();
            filterMailList.Clear();
            for (int i = 0; i < result.Length; i++)
            {
                mailList.Add(result[i]);
                if (result[i].type == nowMailType)
                {
                    filterMailList.Add(result[i]);
                }
            }
            if (filterMailList.Count == 0)
            {
                noMailText.gameObject.SetActive(true);
            }
            else
            {
                noMailText.gameObject.SetActive(false);
            }
            mailScroll.totalCount = filterMailList.Count;
            mailScroll.RefillCells();
            refreshPreference();
        }
    }

    private void setMailListInfo(GameObject obj, int idx)
    {
        MailObject mailObj = obj.GetComponent<MailObject>();
        mailObj.mailUI = this;
        mailObj.notifyRefreshMailList = refreshMailList;
        mailObj.mailSetRead = changeMailListInfoData;
        mailObj.setMailInfo(filterMailList[idx]);
    }

    private void selectTag(MAIL_TYPE type)
    {
        filterBar.setFilterOption((byte)type);
    }

    public void changeMailType(MAIL_TYPE changeType)
    {
        nowMailType = changeType;

        if (changeType == MAIL_TYPE.GENERAL_MAIL)
        {
            bottomContent.SetActive(true);
            generalDeleteAllButton.gameObject.SetActive(true);
            specialDeleteAllButton.gameObject.SetActive(false);
            getAllButton.gameObject.SetActive(false);
        }
        else if (changeType == MAIL_TYPE.SPECIAL_MAIL)
        {
            bottomContent.SetActive(true);
            generalDeleteAllButton.gameObject.SetActive(false);
            specialDeleteAllButton.gameObject.SetActive(true);
            getAllButton.gameObject.SetActive(true);
        }
        else if (changeType == MAIL_TYPE.CARD_MAIL)
        {
            bottomContent.gameObject.SetActive(false);
        }
        else
        {
            return;
        }
        mailFilter();
    }

    public void mailFilter()
    {
        if (mailList == null)
        {
            return;
        }
        var normalized = mailScroll.verticalNormalizedPosition;
        filterMailList = new List<MailListInfo>();
        filterMailList.Clear();
        for (int i = 0; i < mailList.Count; i++)
        {
            if (mailList[i].type == nowMailType)
            {
                filterMailList.Add(mailList[i]);
            }
        }
        if (filterMailList.Count == 0)
        {
            noMailText.gameObject.SetActive(true);
        }
        else
        {
            noMailText.gameObject.SetActive(false);
        }
        mailScroll.totalCount = filterMailList.Count;
        mailScroll.RefillCells();
        mailScroll.verticalNormalizedPosition = normalized;
    }

    private async void getAllReward()
    {
        if (nowMailType == MAIL_TYPE.GENERAL_MAIL || nowMailType == MAIL_TYPE.CARD_MAIL)
        {
            return;
        }
        AudioManager.Instance.playOnce(AudioManager.Instance.Get);
        List<string> mailId = new List<string>();
        mailId.Clear();

        if (nowMailType == MAIL_TYPE.SPECIAL_MAIL)
        {
            for (int i = 0; i < filterMailList.Count; i++)
            {
                if (filterMailList[i].status == (int)MAIL_STATUS.MAIL_NEW)
                {
                    mailId.Add(filterMailList[i].mailId);
                }
            }
        }

        if (mailId.Count != 0)
        {
            Result result = await ServerProxy.mailDeleteOrRecive(0, mailId.toArray());
            switch (result)
            {
                case Result.SUCCESS:
                    SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("MAIL_BOX_REWARD_ALL_INFO", "奖励已领取完毕")).forget();
                    TopBarManager.Instance.updateCurrency();
                    //刷新信箱
                    await requestMailList();
                    break;
                case Result.ERR_INVALID_REQUEST:
                    SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("MAIL_BOX_EXPIRE", "信件已过期,奖励无法领取!")).forget();
                    //刷新信箱
                    await requestMailList();
                    break;
            }
        }
    }

    private async void deleteReadMail()
    {
        if (nowMailType == MAIL_TYPE.CARD_MAIL)
        {
            return;
        }
        AudioManager.Instance.playOnce(AudioManager.Instance.Delete);
        List<string> mailId = new List<string>();
        mailId.Clear();

        for (int i = 0; i < filterMailList.Count; i++)
        {
            if (filterMailList[i].status == (int)MAIL_STATUS.MAIL_READ)
            {
                mailId.Add(filterMailList[i].mailId);
            }
        }
        if (mailId.Count != 0)
        {
            Result result = await ServerProxy.mailDeleteOrRecive(1, mailId.toArray());
            switch (result)
            {
                case Result.SUCCESS:
                    SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("MAIL_BOX_DELETE_SUCCESS", "删除成功"), 3f).forget();
                    //刷新信箱
                    await requestMailList();
                    break;
            }
        }
    }

    private void refreshMailList(string mailId)
    {
        //如果要刪除
        var normalized = mailScroll.verticalNormalizedPosition;
        for (int i = 0; i < mailList.Count; i++)
        {
            if (mailList[i].mailId == mailId)
            {
                mailList.Remove(mailList[i]);
            }
        }

        for (int i = 0; i < filterMailList.Count; i++)
        {
            if (filterMailList[i].mailId == mailId)
            {
                filterMailList[i].status = (int)MAIL_STATUS.MAIL_READ;
                filterMailList.Remove(filterMailList[i]);
            }
        }
        if (filterMailList.Count == 0)
        {
            noMailText.gameObject.SetActive(true);
        }
        else
        {
            noMailText.gameObject.SetActive(false);
        }
        mailScroll.totalCount = filterMailList.Count;
        mailScroll.RefillCells();
        mailScroll.verticalNormalizedPosition = normalized;
    }

    private void changeMailListInfoData(string mailId)
    {
        for (int i = 0; i < mailList.Count; i++)
        {
            if (mailList[i].mailId == mailId)
            {
                mailList[i].status = (int)MAIL_STATUS.MAIL_READ;
            }
        }
        for (int i = 0; i < filterMailList.Count; i++)
        {
            if (filterMailList[i].mailId == mailId)
            {
                filterMailList[i].status = (int)MAIL_STATUS.MAIL_READ;
            }
        }
        refreshPreference();
    }
}
