/*
 * Builds the exchange page. A reload first fetches the player's bag, then the exchange list, keeps
 * the unexpired entries with their condition arrays in parallel lists, and derives filtered copies
 * for the selected type. The scroll view asks setExchangeListInfo for each row, and a row holds
 * either one wide card for a tagged entry or two narrow cards, so the row count differs from the
 * entry count. Cards receive the shared bag list and call refreshExchangeProductList after an
 * exchange or an expiry, which cancels pending requests and starts the reload again. The filter
 * bar only refilters the lists already loaded.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Threading;
using System;

public class ExchangePageUI : MonoBehaviour {
    [Header ("ExchangePrefab")]
    public GameObject specificExchangePrefab;
    public GameObject commonExchangePrefab;
    [Header ("ScrollRect")]
    public LoopVerticalScrollRect exchangeProductList;
    [Header ("Filter")]
    public FilterBar filterBar;
    [Header ("Text")]
    public Text noExchangeProductText;
    /// <summary>
    /// exchangeProduct and exchangeConditionInfo are parallel: entry i of one belongs to entry i of
    /// the other, and the filtered pair keeps the same pairing.
    /// </summary>
    private List<ExchangeProductInfo> exchangeProduct = new List<ExchangeProductInfo> ();
    private List<ExchangeProductInfo> filterExchangeProduct = new List<ExchangeProductInfo> ();
    private List<ExchangeConditionInfo[]> exchangeConditionInfo = new List<ExchangeConditionInfo[]> ();
    private List<ExchangeConditionInfo[]> filterExchangeConditionInfo = new List<ExchangeConditionInfo[]> ();
    private List<CartProductInfo> playerBagProductInfo = new List<CartProductInfo> ();
    /// <summary>
    /// Number of tagged entries in the filtered list; the first that many filtered entries take the
    /// wide rows, one per row.
    /// </summary>
    int activityExchangeCount;
    EXCHANGE_TYPE exchangeType;
    [Header ("Info")]
    public ExchangeProductInfoUI productInfoUI;
    CancellationTokenSource mainCts;
    CancellationTokenSource bagCts;

    void Awake () {
        mainCts = new CancellationTokenSource ();
        bagCts = new CancellationTokenSource ();
        // Set here, before Start triggers the first load, so RefillCells already has a row
        // builder.
        exchangeProductList.setNewItemData = setExchangeListInfo;
    }

    void Start () {
        refreshExchangeProductList ();
        setSort ();
    }

    /// <summary>
    /// Fresh lists are made instead of clearing the old ones, so a card that was handed the
    /// previous bag list still holds that old list, untouched by the reload.
    /// </summary>
    void setUIInit () {
        exchangeProduct = new List<ExchangeProductInfo> ();
        filterExchangeProduct = new List<ExchangeProductInfo> ();
        exchangeConditionInfo = new List<ExchangeConditionInfo[]> ();
        filterExchangeConditionInfo = new List<ExchangeConditionInfo[]> ();
        playerBagProductInfo = new List<CartProductInfo> ();
        exchangeProduct.Clear ();
        filterExchangeProduct.Clear ();
        exchangeConditionInfo.Clear ();
        filterExchangeConditionInfo.Clear ();
        playerBagProductInfo.Clear ();
        activityExchangeCount = 0;
    }

    void setSort () {
        // The keys double as filter tags: the callback casts the chosen key straight to
        // EXCHANGE_TYPE, so they have to line up with that enum's values.
        Dictionary<int, string> sortItems = new Dictionary<int, string> ();
        sortItems.Add (0, LanguageService.Instance.getFromFile ("SWOP_FILTER_ALL_PRODUCT", "全部奖品"));
        sortItems.Add (1, LanguageService.Instance.getFromFile ("SWOP_FILTER_DOLL", "限定玩偶"));
        sortItems.Add (2, LanguageService.Instance.getFromFile ("SWOP_FILTER_PHONE_CARD", "话费卡"));
        sortItems.Add (3, LanguageService.Instance.getFromFile ("SWOP_FILTER_GIFT_CARD", "电子礼券"));
        filterBar.dataset = sortItems;
        filterBar.optionChangedCallBack = tag => changeExchangeType ((EXCHANGE_TYPE) tag);
        filterBar.setFilter ();
    }

    void setExchangeListInfo (GameObject obj, int index) {
        // The scroll view reuses row objects, so cards left from the row's previous use are
        // removed first.
        foreach (Transform child in obj.transform) {
            Destroy (child.gameObject);
        }
        // Rows below activityExchangeCount show the filtered entry with the same index at full
        // width; only these cards get closeExchangeAction.
        if (index < activityExchangeCount) {
            obj.GetComponent<GridLayoutGroup> ().cellSize = new Vector2 (1020, 450);
            GameObject showExchange = Util.createGameObjWithPrefab (specificExchangePrefab, obj.transform);

            ExchangeProduct exchangeInfo = showExchange.GetComponent<ExchangeProduct> ();
            exchangeInfo.root = transform;
            exchangeInfo.pageUI = this;
            exchangeInfo.setExchangeProduct (filterExchangeProduct[index], filterExchangeConditionInfo[index], playerBagProductInfo);
            exchangeInfo.closeExchangeAction = closeUI;
            exchangeInfo.exchangeSuccessAction = refreshExchangeProductList;
        } else {
            obj.GetComponent<GridLayoutGroup> ().cellSize = new Vector2 (510, 450);
            // Maps row index to entry index, with two entries per narrow row after the wide rows.
            // With 2 tagged and 7 filtered entries, row 2 gives 2*2-2 = 2 (entries 2 and 3), row 3
            // gives 4 and 5, and row 4 gives 6, the last entry, shown alone.
            int eachIndex = index * 2 - activityExchangeCount;
            if (eachIndex == filterExchangeProduct.Count - 1) {
                GameObject showExchange = Util.createGameObjWithPrefab (commonExchangePrefab, obj.transform);
                ExchangeProduct exchangeInfo = showExchange.GetComponent<ExchangeProduct> ();
                exchangeInfo.root = transform;
                exchangeInfo.pageUI = this;
                exchangeInfo.setExchangeProduct (filterExchangeProduct[eachIndex], filterExchangeConditionInfo[eachIndex], playerBagProductInfo);
                exchangeInfo.exchangeSuccessAction = refreshExchangeProductList;
            } else if (eachIndex < filterExchangeProduct.Count - 1) {
                GameObject showExchange = Util.createGameObjWithPrefab (commonExchangePrefab, obj.transform);
                ExchangeProduct exchangeInfo = showExchange.GetComponent<ExchangeProduct> ();
                exchangeInfo.root = transform;
                exchangeInfo.pageUI = this;
                exchangeInfo.setExchangeProduct (filterExchangeProduct[eachIndex], filterExchangeConditionInfo[eachIndex], playerBagProductInfo);
                exchangeInfo.exchangeSuccessAction = refreshExchangeProductList;
                showExchange = Util.createGameObjWithPrefab (commonExchangePrefab, obj.transform);
                exchangeInfo = showExchange.GetComponent<ExchangeProduct> ();
                exchangeInfo.root = transform;
                exchangeInfo.pageUI = this;
                exchangeInfo.setExchangeProduct (filterExchangeProduct[eachIndex + 1], filterExchangeConditionInfo[eachIndex + 1], playerBagProductInfo);
                exchangeInfo.exchangeSuccessAction = refreshExchangeProductList;
            }
        }
    }

    async void requestExchangeProductList () {
        try {
            // Item1 holds the products and Item2 their condition arrays, read at the same index.
            var resultTuple = await ServerProxy.getSwopList (mainCts.Token);
            if (resultTuple != null) {
                int totalCount = 0;
                for (int i = 0; i < resultTuple.Item1.Length; i++) {
                    // Each product gets an empty pick map before it is stored.
                    resultTuple.Item1[i].exchangeConditionsChoose = new Dictionary<int, List<string>> ();
                    resultTuple.Item1[i].exchangeConditionsChoose.Clear ();

                    // expireTime of 0 means no expiry; otherwise it is divided by 1000 before
                    // comparing with DataStore.serverTime, and an entry already past that time is
                    // left out of both the full and the filtered lists.
                    if (resultTuple.Item1[i].expireTime == 0 || resultTuple.Item1[i].expireTime / 1000 > DataStore.serverTime) {
                        exchangeProduct.Add (resultTuple.Item1[i]);
                        exchangeConditionInfo.Add (resultTuple.Item2[i]);
                        if (exchangeType == EXCHANGE_TYPE.ALL || resultTuple.Item1[i].changeType == (int) exchangeType) {
                            filterExchangeProduct.Add (resultTuple.Item1[i]);
                            filterExchangeConditionInfo.Add (resultTuple.Item2[i]);
                            if (resultTuple.Item1[i].tag) {
                                activityExchangeCount++;
                            }
                        }
                    }
                }
                // Row count is the tagged entries plus half the rest rounded up. For example, 7
                // filtered with 2 tagged leaves 5 untagged, giving 5/2+1 = 3 narrow rows and 5
                // rows in all. With no entries the count stays 0 and the empty notice shows.
                if (filterExchangeProduct.Count > 0) {
                    noExchangeProductText.gameObject.SetActive (false);
                    if ((filterExchangeProduct.Count - activityExchangeCount) % 2 != 0) {
                        totalCount = (filterExchangeProduct.Count - activityExchangeCount) / 2 + 1 + activityExchangeCount;
                    } else {
                        totalCount = (filterExchangeProduct.Count - activityExchangeCount) / 2 + activityExchangeCount;
                    }
                } else {
                    noExchangeProductText.gameObject.SetActive (true);
                }
                exchangeProductList.totalCount = totalCount;
                exchangeProductList.RefillCells ();
            }
        } catch {
            Debug.LogWarning ("取得兌換清單失敗");
        }

    }

    async void requestBagList () {
        try {
            // The bag has to arrive before the exchange list is requested, because setUIInit
            // emptied it and every card built from the list reads it. A null reply stops the
            // reload here.
            var res = await ServerProxy.getShipperList (bagCts.Token);
            if (res != null) {
                for (int i = 0; i < res.Length; i++) {
                    playerBagProductInfo.Add (res[i]);
                }
                requestExchangeProductList ();
            }
        } catch {
            Debug.LogWarning ("取得背包列表失敗");
        }
    }

    void closeUI () {
        Destroy (gameObject);
    }

    void OnDestroy () {
        // Both sources are cancelled so the requests still holding their tokens are told the page
        // is gone.
        mainCts.Cancel ();
        bagCts.Cancel ();
    }

    public void refreshExchangeProductList () {
        // A reload still under way is dropped, so its answers do not add to the new lists.
        mainCts.Cancel ();
        bagCts.Cancel ();
        mainCts = new CancellationTokenSource ();
        bagCts = new CancellationTokenSource ();
        // Runs after the new sources exist, so the lists and the tagged count start empty before
        // any reply of the new reload is added.
        setUIInit ();
        requestBagList ();
    }

    public void changeExchangeType (EXCHANGE_TYPE changeType) {
        exchangeType = changeType;
        exchangeFilter ();
    }

    public void exchangeFilter () {
        if (exchangeProduct == null) {
            return;
        }
        // The scroll position is saved before the refill and restored after it, so switching
        // filter keeps the view near where it was.
        float vPos = exchangeProductList.verticalNormalizedPosition;
        filterExchangeProduct = new List<ExchangeProductInfo> ();
        filterExchangeConditionInfo = new List<ExchangeConditionInfo[]> ();

        filterExchangeProduct.Clear ();
        filterExchangeConditionInfo.Clear ();
        activityExchangeCount = 0;
        int totalCount = 0;
        // Same selection rule as in the load, but over the entries already loaded and already free
        // of expired ones, so no request is made.
        for (int i = 0; i < exchangeProduct.Count; i++) {
            if (exchangeType == EXCHANGE_TYPE.ALL) {
                filterExchangeProduct.Add (exchangeProduct[i]);
                filterExchangeConditionInfo.Add (exchangeConditionInfo[i]);
                if (exchangeProduct[i].tag) {
                    activityExchangeCount++;
                }
            } else {
                if (exchangeProduct[i].changeType == (int) exchangeType) {
                    filterExchangeProduct.Add (exchangeProduct[i]);
                    filterExchangeConditionInfo.Add (exchangeConditionInfo[i]);
                    if (exchangeProduct[i].tag) {
                        activityExchangeCount++;
                    }
                }
            }
        }
        if (filterExchangeProduct.Count > 0) {
            noExchangeProductText.gameObject.SetActive (false);
            if ((filterExchangeProduct.Count - activityExchangeCount) % 2 != 0) {
                totalCount = (filterExchangeProduct.Count - activityExchangeCount) / 2 + 1 + activityExchangeCount;
            } else {
                totalCount = (filterExchangeProduct.Count - activityExchangeCount) / 2 + activityExchangeCount;
            }
        } else {
            noExchangeProductText.gameObject.SetActive (true);
        }
        exchangeProductList.totalCount = totalCount;
        exchangeProductList.RefillCells ();
        exchangeProductList.verticalNormalizedPosition = vPos;
    }
}
