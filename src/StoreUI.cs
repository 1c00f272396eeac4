/*
 * Runs the store window: wires its buttons on Awake, then on Start asks the server for the coin
 * packages and builds the payment-option buttons. When the server replies, getStoreStuffInfo flags
 * each package, builds a matching PayInfo list and orders the packages with a recursive merge
 * sort. It then tells the recycling scroll list how many cells to show, and that list calls
 * setStoreStuffInfo to fill each cell. The tab handlers share one pattern: changeMenuContent hides
 * every screen and dims every tab, then the handler shows its own screen and highlights its own
 * button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Linq;

/// <summary>
/// Display record for one package; getStoreStuffInfo fills title from the package name, money from
/// its price and leaves subject empty.
/// </summary>
[Serializable]
public class PayInfo
{
    public string subject;
    public double money;
    public string title;
}


/// <summary>
/// Needs a ButtonBase and a PopUpEffect on its own GameObject, because Awake binds that ButtonBase
/// and closing calls that PopUpEffect.
/// </summary>
public class StoreUI : MonoBehaviour
{
    public LoopVerticalScrollRect storeScrollRect;
    public LoopVerticalScrollRect vipScrollRect;

    public ButtonBase GameCoinButton;
    public ButtonBase VIPPowerButton;
    public ButtonBase OfflineStoreButton;
    public ButtonBase OpenURLButton;

    public ButtonBase CloseStoreButton;

    public RectTransform StorePageButtons;
    public RectTransform StoreMoneyScreen;
    public RectTransform StoreOfflineScreen;
    public SelectPaymentUI selectPaymentUI;
    public GameObject payButton;

    int payWayCount;

    /// <summary>
    /// Replaced on every server reply by a freshly sorted list; cell indexes from the scroll list
    /// read from it.
    /// </summary>
    public List<StoreStuffInfo> stuffInfoList;

    public List<VIPPowerInfo> vipPowerInfoList;

    /// <summary>
    /// One entry per server item, added in the order the server returned them.
    /// </summary>
    public List<PayInfo> payinfos;
    public AndroidJavaObject alipay;

    void Awake()
    {
        // Clicks on the store panel itself close the store, the same as the close button.
        gameObject.GetComponent<ButtonBase>().clickHandler = onCloseStoreButtonClick;
        CloseStoreButton.clickHandler = onCloseStoreButtonClick;
        CloseStoreButton.isCancel = true;
        OpenURLButton.clickHandler = openUrl;
        GameCoinButton.clickHandler = onGameCoinClick;
        GameCoinButton.isSpecial = true;
        OfflineStoreButton.clickHandler = onOfflineStoreClick;
        OfflineStoreButton.isSpecial = true;
        // Selects the coin tab during Awake, so the window opens on it before Start runs.
        init();
    }

    void OnEnable()
    {

    }

    // Use this for initialization
    void Start()
    {
        // Must be set before RefillCells in getStoreStuffInfo, because refilling calls it once for
        // each visible cell.
        storeScrollRect.setNewItemData = setStoreStuffInfo;

        // Not awaited, so Start finishes at once and the list stays empty until the server
        // responds.
        TaskExtensions.forget(getStoreStuffInfo());

        #region 支付组件的初始化

        // Only one payment way is defined, so exactly one button is created and it gets option 0.
        string[] payWays = { LanguageService.Instance.getFromFile("WEI_XIN", "微信") };
        selectPaymentUI.payButtons = new List<PayOption>();
        selectPaymentUI.payButtons.Clear();
        for (int i = 0; i < payWays.Length; i++)
        {
            GameObject obj = Util.createGameObjWithPrefab(payButton, selectPaymentUI.payButtonGrid);
            PayOption payOption = obj.GetComponent<PayOption>();
            payOption.GetComponentInChildren<Text>().text = payWays[i];
            // The option byte is the button's index in payWays.
            payOption.option = (byte)i;
            selectPaymentUI.payButtons.Add(payOption);
        }

        #endregion
    }

    void bindData()
    {
        vipPowerInfoList = getVipPowerInfoList();

        // totalCount must match the list length before RefillCells(0) redraws from the first cell.
        vipScrollRect.totalCount = vipPowerInfoList.Count;
        vipScrollRect.RefillCells(0);
    }

    async System.Threading.Tasks.Task getStoreStuffInfo()
    {
        StoreStuffInfo[] arr = await ServerProxy.getStoreInfoList();

        // On a null reply nothing is replaced and the scroll list is not refilled, so the previous
        // contents stay on screen.
        if (arr != null)
        {
            stuffInfoList = new List<StoreStuffInfo>();
            stuffInfoList.Clear();

            payinfos = new List<PayInfo>();
            payinfos.Clear();

            // 这里使用PayInfo 作为显示类 因此存在含义不同的字段
            for (int i = 0; i < arr.Length; i++)
            {
                var item = arr[i];

                // An item counts as common when its type is positive; the ticket bonus flag is
                // always cleared.
                arr[i].common = item.type > 0;
                arr[i].hasCoinBonus = item.bonusCoinAmount > 0;
                arr[i].hasTicketBonus = false;

                PayInfo payinfo = new PayInfo();
                payinfo.title = arr[i].name;
                payinfo.money = arr[i].price;
                payinfo.subject = string.Empty;
                payinfos.Add(payinfo);
            }

            for (int i = 0; i < arr.Length; i++)
            {
                var item = arr[i];
                stuffInfoList.Add(item);
            }

            // mergeSort builds new lists rather than sorting in place, so its return value must be
            // assigned back.
            stuffInfoList = mergeSort(stuffInfoList);

            storeScrollRect.totalCount = stuffInfoList.Count;
            storeScrollRect.RefillCells(0);
        }
    }

    public List<StoreStuffInfo> mergeSort(List<StoreStuffInfo> list)
    {
        // Lists of zero or one item are already sorted and end the recursion.
        if (list.Count < 2)
        {
            return list;
        }

        // For 5 items, middle is 2, so left gets indexes 0 and 1 and right gets 2 to 4.
        int middle = list.Count / 2;

        List<StoreStuffInfo> left = new List<StoreStuffInfo>();
        List<StoreStuffInfo> right = new List<StoreStuffInfo>();

        for (int i = 0; i < middle; i++)
        {
            left.Add(list[i]);
        }
        for (int i = middle; i < list.Count; i++)
        {
            right.Add(list[i]);
        }

        left = mergeSort(left);
        right = mergeSort(right);

        return merge(left, right);
    }

    public List<StoreStuffInfo> merge(List<StoreStuffInfo> left, List<StoreStuffInfo> right)
    {
        List<StoreStuffInfo> result = new List<StoreStuffInfo>();

        // Each pass moves the smaller head of the two sorted lists into result, and removing it
        // exposes the next head.
        while (left.Count > 0 && right.Count > 0)
        {
            // Items that are not common always go ahead of common ones. Within a group the lower
            // price goes first, and on equal prices the right head is taken. Example: heads (not
            // common, 30) and (common, 10) give 30 first, even though 10 is cheaper.
            if (left[0].common == false && right[0].common == false && (left[0].price < right[0].price))
            {
                result.Add(left[0]);
                left.RemoveAt(0);
            }
            else if (left[0].common == false && right[0].common == false && (left[0].price >= right[0].price))
            {
                result.Add(right[0]);
                right.RemoveAt(0);
            }
            else if (left[0].common == false && right[0].common == true)
            {
                result.Add(left[0]);
                left.RemoveAt(0);
            }
            else if (left[0].common == true && right[0].common == false)
            {
                result.Add(right[0]);
                right.RemoveAt(0);
            }
            else if (left[0].common == true && right[0].common == true && left[0].price < right[0].price)
            {
                result.Add(left[0]);
                left.RemoveAt(0);
            }
            else if (left[0].common == true && right[0].common == true && left[0].price >= right[0].price)
            {
                result.Add(right[0]);
                right.RemoveAt(0);
            }
        }

        // Once one side is empty, the other side's remainder is already sorted and is appended as
        // is.
        if (left.Count > 0)
        {
            for (int i = 0; i < left.Count; i++)
            {
                result.Add(left[i]);
            }
        }

        if (right.Count > 0)
        {
            for (int i = 0; i < right.Count; i++)
            {
                result.Add(right[i]);
            }
        }
        return result;
    }

    /// <summary>
    /// idx comes from the scroll list and stays below totalCount, which was set from
    /// stuffInfoList.Count.
    /// </summary>
    void setStoreStuffInfo(GameObject obj, int idx)
    {
        StoreStuffUI stuffUI = obj.GetComponent<StoreStuffUI>();
        stuffUI.SetStuffInfo(stuffInfoList[idx], null);
    }

    List<VIPPowerInfo> getVipPowerInfoList()
    {
        List<VIPPowerInfo> powerInfoList = new List<VIPPowerInfo>();

        // Builds fixed levels 1, 2 and 3 with no data from the server.
        for (int i = 0; i < 3; i++)
        {
            VIPPowerInfo vipPowerInfo = new VIPPowerInfo
            {
                LV = i + 1
            };

            powerInfoList.Add(vipPowerInfo);
        }

        return powerInfoList;
    }

    /// <summary>
    /// 初始化预制体
    /// </summary>
    public void init()
    {
        changeMenuContent();
        StoreMoneyScreen.gameObject.SetActive(true);
        Image[] imgs = GameCoinButton.GetComponentsInChildren<Image>();
        foreach (Image img in imgs)
        {
            img.color = Color.white;
        }
        // Dimmed tab text is restored to the highlight colour only on the selected button.
        GameCoinButton.GetComponentInChildren<Text>().color = new Color(0.654f, 0.866f, 1f);
    }



    /// <summary>
    /// 点击了关闭商店按钮 返回菜单界面
    /// </summary>
    public void onCloseStoreButtonClick()
    {
        // Passes true to the PopUpEffect closing routine rather than deactivating the object here.
        gameObject.GetComponent<PopUpEffect>().closeUI(true);
    }

    /// <summary>
    /// 玩家点击了游戏币按钮, 进入游戏币栏目
    /// </summary>
    public void onGameCoinClick()
    {
        AudioManager.Instance.playOnce(AudioManager.Instance.TurnPage);
        changeMenuContent();
        StoreMoneyScreen.gameObject.SetActive(true);
        Image[] imgs = GameCoinButton.GetComponentsInChildren<Image>();
        foreach (Image img in imgs)
        {
            img.color = Color.white;
        }
        GameCoinButton.GetComponentInChildren<Text>().color = new Color(0.654f, 0.866f, 1f);
    }

    /// <summary>
    /// 玩家点击了VIP特权按钮, 进入VIP特权栏目
    /// </summary>
    public void onVIPPowerClick()
    {
        // Only resets the tabs and highlights this button; it shows no screen of its own.
        changeMenuContent();
        Image[] imgs = VIPPowerButton.GetComponentsInChildren<Image>();
        foreach (Image img in imgs)
        {
            img.color = Color.white;
        }
        VIPPowerButton.GetComponentInChildren<Text>().color = new Color(0.654f, 0.866f, 1f);
    }

    /// <summary>
    /// 玩家点击了线下商店按钮, 进入线下商店栏目
    /// </summary>
    public void onOfflineStoreClick()
    {
        AudioManager.Instance.playOnce(AudioManager.Instance.TurnPage);
        changeMenuContent();
        StoreOfflineScreen.gameObject.SetActive(true);
        Image[] imgs = OfflineStoreButton.GetComponentsInChildren<Image>();
        foreach (Image img in imgs)
        {
            img.color = Color.white;
        }
        OfflineStoreButton.GetComponentInChildren<Text>().color = new Color(0.654f, 0.866f, 1f);
    }

    public void openUrl()
    {
        depositURL.Instance.OpenURL("https://unity3d.com");
    }

    /// <summary>
    /// 玩家点击上述菜单后, 关闭所有菜单内容
    /// </summary>
    public void changeMenuContent()
    {
        // Every tab handler calls this first, then re-enables one screen and recolours one button,
        // so exactly one tab ends up highlighted.
        StoreMoneyScreen.gameObject.SetActive(false);
        StoreOfflineScreen.gameObject.SetActive(false);

        // Covers every Image under the tab bar, including each button's children, and the handlers
        // later recolour their own button's Images white.
        Image[] imgs = StorePageButtons.GetComponentsInChildren<Image>();
        foreach (Image img in imgs)
        {
            img.color = new Color(0.7098f, 0.7058f, 0.6862f);
        }
        Text[] texts = StorePageButtons.GetComponentsInChildren<Text>();
        foreach (Text txt in texts)
        {
            txt.color = new Color(0.7098f, 0.7058f, 0.6862f);
        }
    }
}
