/*
 * Drives the bag page. It fetches the player's shippable items, shows them in a recycling scroll
 * list that reads from bagFilterList, re-sorts that list when the filter bar changes, and gates
 * the send button. Cells get a reference back to this page, and the selection state lives in
 * productIdChoose, productNameChoose, selectProductNum, operationCount and the ship price that
 * setProductSelectValue refreshes. openSend checks the selection, coins, binding and level before
 * it hands the chosen ids and names to BagSendUI, whose close action resets the page and fetches
 * the list again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public class Page_BagUI : MonoBehaviour
{
    [Header ("ButtonBase")]
    public ButtonBase sendButton;
    public ButtonBase deliverRuleButton;
    [Header ("ScrollRect")]
    public LoopVerticalScrollRect bagScrollRect;
    [Header ("Filter")]
    public FilterBar filterBar;
    [Header ("UIImage")]
    public Image sendButtonImg;
    public Sprite[] sendButtonSprite;
    [Header ("UIText")]
    public Text selectProductNumText;
    public Text totalProductText;
    public Text shipPriceText;
    public Text noProductText;
    public Text sendButtonText;
    
    [Header ("Info")]
    public int selectProductNum;
    /// <summary>
    /// openSend refuses to ship when this equals the number of chosen ids.
    /// </summary>
    public int operationCount;
    private int shipPrice;
    private BAG_SORT bagSort;
    [Header ("ShipReasonInfo")]
    private bool shipActivity;
    private bool needMoreBox;
    private bool tooBig;
    private bool tooHeavy;
    private bool differentWay;
    
    /// <summary>
    /// Token source for the bag request; cancelAllCts cancels it and drops the reference.
    /// </summary>
    private CancellationTokenSource mainCts;

    public List<CartProductInfo> bagList = new List<CartProductInfo>();
    public List<CartProductInfo> bagFilterList = new List<CartProductInfo>();
    public List<string> productIdChoose = new List<string>();
    public List<string> productNameChoose = new List<string>();
    
    void Start() {
        // The source must exist before requestBagList reads mainCts.Token.
        mainCts = new CancellationTokenSource();
        setListInit();
        setUIInfo();
        setSort();
        setButtons();
        requestBagList();
       
        // Cells pull their data by index through setBagProductInfo, which reads bagFilterList.
        bagScrollRect.setNewItemData = setBagProductInfo;
    }

    void setListInit() {
        // New list objects replace the old ones, so anything still holding the previous lists no
        // longer sees this page's changes.
        bagList = new List<CartProductInfo>();
        bagFilterList = new List<CartProductInfo>();
        productIdChoose = new List<string>();
        productNameChoose = new List<string>();
        bagList.Clear();
        bagFilterList.Clear();
        productIdChoose.Clear();
        bagScrollRect.ClearCells();
    }
    
    void setUIInfo() {
        noProductText.gameObject.SetActive(false);
        selectProductNumText.text = "0";
        // 400 is the capacity shown after the slash; requestBagList rewrites the label with the
        // real count.
        totalProductText.text = "0/400";
        shipPriceText.text = "0";
        selectProductNum = 0;
        shipPrice = 0;
        operationCount = 0;
    }

    void setSort() {
        Dictionary<int, string> dataset = new Dictionary<int, string>();
        dataset.Add(0, LanguageService.Instance.getFromFile("SHOP_FILTER_TIMESORT", "时间少到多"));
        dataset.Add(1, LanguageService.Instance.getFromFile("SHOP_FILTER_SAME_POSITION", "同出货地点"));
        dataset.Add(2, LanguageService.Instance.getFromFile("SHOP_FILTER_PRICE_LOW_TO_HIGH", "价值低到高"));
        dataset.Add(3, LanguageService.Instance.getFromFile("SHOP_FILTER_PRICE_HIGH_TO_LOW", "价值高到低"));
        filterBar.dataset = dataset;
        // The filter bar's tag is cast straight to BAG_SORT, so dataset keys 0 to 3 must match the
        // enum's values.
        filterBar.optionChangedCallBack = (int tag) => {
            changeBagSort((BAG_SORT)tag);
        };
        filterBar.setFilter();
    }

    void setButtons() {
        // The send button starts greyed out with no handler; setProductSelectValue enables it once
        // something is chosen.
        sendButtonImg.sprite = sendButtonSprite[0];
        sendButtonText.color = new Color(0.302f, 0.302f, 0.302f, 1.0f);
        sendButtonText.GetComponent<Outline>().effectColor = new Color(0.678f, 0.678f, 0.678f, 1.0f);
        sendButton.clickHandler = null;
        deliverRuleButton.clickHandler = openDeliverRule;
    }
    
    async void requestBagList() {
        try {
            // Each item goes into both the full list and the list the scroll view shows; a null
            // reply leaves the lists and labels as they were.
            var cartItems = await ServerProxy.getShipperList(mainCts.Token);
            if(cartItems != null) {
                foreach (var cartItem in cartItems) {
                    bagList.Add(cartItem);
                    bagFilterList.Add(cartItem);
                }

                if (bagList.Count == 0) {
                    noProductText.gameObject.SetActive(true);
                }
                else {
                    noProductText.gameObject.SetActive(false);
                }
                
                totalProductText.text = $"{bagList.Count}/400";
                Preferences.bagCount = bagList.Count;
                bagScrollRect.totalCount = bagFilterList.Count;
                bagScrollRect.RefillCells();
            }
        }
        catch {
            // Any exception from the request is only logged as a warning, and the page keeps its
            // reset labels.
            Debug.LogWarning("取得清單失敗");
        }
    }
    
    void setBagProductInfo(GameObject obj, int index) {
        var bagProduct = obj.GetComponent<BagProduct>();
        // Each cell gets a reference to this page along with the item at index in the filtered
        // list.
        bagProduct.bagUI = this;
        bagProduct.setProductInfo(bagFilterList[index]);
    }
    
    /// <summary>
    /// Cancels the token passed to the bag request and drops the source.
    /// </summary>
    void cancelAllCts() {
        if (mainCts != null) {
            mainCts.Cancel();
            mainCts = null;
        }
    }

    void openSend() {
        AudioManager.Instance.playOnce(AudioManager.Instance.Click_2);
        // The checks run in a fixed order and stop at the first failure: simplified mode, empty
        // selection, coin shortfall, operationCount equal to the chosen count, unbound account,
        // then the level limit.
        if (AppManager.isSimplify) {
            SysInfoManager.Instance.showSystemNotAvailable();
        } else {
            if (selectProductNum == 0) {
                var msg = LanguageService.Instance.getFromFile("SHOP_NOT_SELECT_INFO", "您尚未选择欲寄送的商品");
                showSysMsg(msg);
                return;
            }
            
            // Only this check offers an action: the message box's OK opens the store.
            if (DataStore.player.coin < shipPrice) {
                var msg = LanguageService.Instance.getFromFile("NO_ENOUGH_COIN", "抓抓币不足\n是否前往充值?");
                var okMsg = LanguageService.Instance.getFromFile("GO_TO_STORE", "前往充值");
                showSysMsg(msg, okMsg, openStore);
                return;
            }
            
            if (operationCount == productIdChoose.Count) {
                var msg = LanguageService.Instance.getFromFile("SYSINFO_CANT_SEND_ONLY_AWARD", "赠品不能单独发货");
                showSysMsg(msg);
                return;
            }

            if (!DataStore.player.binded) {
                string warningStr = LanguageService.Instance.getFromFile("USER_MENU_NEED_TO_BIND_SHOP_SEND", "您的帐号未绑定\n购物车发货需要绑定帐号");
                needToBind(warningStr);
                return;
            }

            if (DataStore.player.level < DataStore.cache.bagSendLevelLimit)
            {
                string limitStr;
                // When playerChargeToLevelUp is positive, the message also describes the charge
                // route. string.Format fills {0} with the level limit, {1} with
                // playerChargeToLevelUp and {2} with chargeToUpdateLevel.
                if (DataStore.player.playerChargeToLevelUp > 0) {
                    limitStr = LanguageService.Instance.getFromFile("BAG_SEND_LEVEL_NEED_INFO_ONE", "出货功能，于等级") +
                        LanguageService.Instance.getFromFile("BAG_SEND_LEVEL_NEED_INFO_TWO", "开放") +
                        LanguageService.Instance.getFromFile("BAG_SEND_PURCHASE_INFO", "累积充值") +
                        LanguageService.Instance.getFromFile("BAG_SEND_PURCHASE_INFO_TWO", "元，即可直接升到等级");
                    limitStr = string.Format(limitStr, DataStore.cache.bagSendLevelLimit, DataStore.player.playerChargeToLevelUp, DataStore.player.chargeToUpdateLevel);
                }
                else {
                    limitStr = LanguageService.Instance.getFromFile("BAG_SEND_LEVEL_NEED_INFO_ONE", "出货功能，于等级") +
                        LanguageService.Instance.getFromFile("BAG_SEND_LEVEL_NEED_INFO_TWO", "开放");
                    limitStr = string.Format(limitStr, DataStore.cache.bagSendLevelLimit);
                }

                showSysMsg(limitStr);
                return;
            }
            
            Debug.Log("Open Send");
            // BagSendUI gets new lists filled pairwise, so productNameChoose must be at least as
            // long as productIdChoose.
            BagSendUI.Instance.productNameList = new List<string>();
            BagSendUI.Instance.productIdList = new List<string>();
            BagSendUI.Instance.productNameList.Clear();
            BagSendUI.Instance.productIdList.Clear();
            for (int i = 0; i < productIdChoose.Count; i++) {
                BagSendUI.Instance.productNameList.Add(productNameChoose[i]);
                BagSendUI.Instance.productIdList.Add(productIdChoose[i]);

            }
            // When BagSendUI closes, sendSuccess resets this page and fetches the bag again.
            BagSendUI.Instance.closeUIAction = sendSuccess;
            BagSendUI.Instance.showUI();
        }
    }
    
    void openDeliverRule() {
        DeliverRuleUI.Instance.showUI();
    }
    
    void changeBagSort(BAG_SORT tag) {
        bagSort = tag;
        // High to low reuses the ascending sort by integral and then reverses it. The result
        // replaces bagFilterList, which the refilled cells then read.
        if (bagSort != BAG_SORT.PRICE_HIGH_TO_LOW) {
            bagFilterList = mergeSort(bagFilterList);
        }
        else {
            bagFilterList = mergeSort(bagFilterList);
            bagFilterList.Reverse();
        }
        bagScrollRect.RefillCells();
    }

    /// <summary>
    /// Top-down merge sort on copies. The list is split at Count / 2, each half is sorted
    /// recursively, and the halves are merged by the key that bagSort chooses. Lists with fewer
    /// than two items come back unchanged.
    /// </summary>
    List<CartProductInfo> mergeSort(List<CartProductInfo> list) {
        if (list.Count < 2) {
            return list;
        }
        var middle = list.Count / 2;
        var left = new List<CartProductInfo>();
        var right = new List<CartProductInfo>();
        for (int i = 0; i < middle; i++) {
            left.Add(list[i]);
        }
        for (int i = middle; i < list.Count; i++) {
            right.Add(list[i]);
        }
        left = mergeSort(left);
        right = mergeSort(right);
        return merge(left, right);
    }

    List<CartProductInfo> merge(List<CartProductInfo> left, List<CartProductInfo> right) {
        List<CartProductInfo> result = new List<CartProductInfo>();
        
        // merge uses up both halves through RemoveAt(0) as it goes; the halves built in mergeSort
        // are not used again afterwards.
        while (left.Count > 0 && right.Count > 0) {
            if (bagSort == BAG_SORT.TIME) {
                // On equal keys the right element is taken first, because only a strict less-than
                // picks the left one.
                if (left[0].expireTime < right[0].expireTime) {
                    result.Add(left[0]);
                    left.RemoveAt(0);
                }
                else {
                    result.Add(right[0]);
                    right.RemoveAt(0);
                }
            }
            else if (bagSort == BAG_SORT.AREA) {
                // Addresses compare by ordinal character codes, not by culture rules.
                if (string.CompareOrdinal(left[0].address, right[0].address) < 0) {
                    result.Add(left[0]);
                    left.RemoveAt(0);
                }
                else {
                    result.Add(right[0]);
                    right.RemoveAt(0);
                }
            }
            else if (bagSort == BAG_SORT.PRICE_LOW_TO_HIGH || bagSort == BAG_SORT.PRICE_HIGH_TO_LOW) {
                // Both price orders compare integral in ascending order; for example, left [10,
                // 30] and right [20] merge to [10, 20, 30].
                if (left[0].integral < right[0].integral) {
                    result.Add(left[0]);
                    left.RemoveAt(0);
                }
                else {
                    result.Add(right[0]);
                    right.RemoveAt(0);
                }
            }
        }
        
        // At most one half still has items here, already sorted, so they are appended as they are.
        if (left.Count > 0) {
            for (int i = 0; i < left.Count; i++) {
                result.Add(left[i]);
            }
        }

        if (right.Count > 0) {
            for (int i = 0; i < right.Count; i++) {
                result.Add(right[i]);
            }
        }

        return result;
    }
    
    void showSysMsg(string msg, string okMsg = null, Action action = null) {
        if (action == null) {
            // Without an action the box only shows the text; with one, OK runs the action and the
            // second callback does nothing.
            SysInfoManager.Instance.showMsgBox(msg, -1, null, null, null).forget();
        }
        else {
            SysInfoManager.Instance.showMsgBox(msg, -1, null, () => { action.Invoke(); }, () => { }).forget();
        }
    }

    /// <summary>
    /// After shipping, the selection and labels reset, the bag is fetched again and the top bar
    /// currency is refreshed.
    /// </summary>
    void sendSuccess() {
        setListInit();
        setUIInfo();
        requestBagList();
        TopBarManager.Instance.updateCurrency();
    }
    
    void needToBind(string str = null) {
        BindBoxUI.GetInstance(gameObject.GetComponent<Transform>()).setMsg(str);
    }

    void openStore() {
        SelectPaymentUI.CheckToOpen();
    }

    /// <summary>
    /// productIdChoose should already hold the current selection, because the send button is
    /// enabled or disabled from its count.
    /// </summary>
    public void setProductSelectValue(bool isFree, int reason = 0, int price = 0) {
        if (isFree) {
            shipPrice = 0;
            shipPriceText.text = LanguageService.Instance.getFromFile("SHOP_NO_SHIP", "包邮");
            shipActivity = true;
        }
        else {
            shipPrice = price;
            // N0 formats with group separators and no decimals; for example, 1234 becomes 1,234 in
            // an English culture.
            shipPriceText.text = $"{shipPrice:N0}";
            shipActivity = false;
        }

        if (productIdChoose.Count > 0) {
            sendButtonImg.sprite = sendButtonSprite[1];
            sendButton.clickHandler = openSend;
            sendButtonText.color = new Color(0.612f, 0.247f, 0.000f, 1.0f);
            sendButtonText.GetComponent<Outline>().effectColor = new Color(1f, 1f, 0.314f, 1.0f);    
        }
        else {
            sendButtonImg.sprite = sendButtonSprite[0];
            sendButton.clickHandler = null;
            sendButtonText.color = new Color(0.302f, 0.302f, 0.302f, 1.0f);
            sendButtonText.GetComponent<Outline>().effectColor = new Color(0.678f, 0.678f, 0.678f, 1.0f);
        }

        // The price turns red when the player's coins fall short, which is the same case openSend
        // blocks.
        if (DataStore.player.coin < shipPrice) {
            shipPriceText.color = new Color(1.0f, 0.000f, 0.000f);
        }
        else {
            shipPriceText.color = new Color(0.302f, 0.302f, 0.302f);
        }
        if (reason == 0) {
            needMoreBox = false;
            tooBig = false;
            tooHeavy = false;
            differentWay = false;
        }
        else {
            // The reason's bytes come from BitConverter, so on a little-endian platform bits[0] is
            // its lowest bit. Reason 5 sets tooBig and differentWay to true and tooHeavy to false,
            // and any nonzero reason sets needMoreBox.
            byte[] bytes = BitConverter.GetBytes(reason);
            BitArray bits = new BitArray(bytes);
            needMoreBox = true;
            tooBig = bits[0]; // index 0 mean tooBig
            tooHeavy = bits[1]; // index 1 mean tooHeavy
            differentWay = bits[2]; // index 2 mean differentWay
        }
    }
}
