/*
 * Runs an exchange pop-up. It loads exchangeable products and their condition arrays from the
 * server into index-aligned lists and feeds them to a recycling scroll list through
 * setSwopListInfo. Two sort groups filter the results: group 0 filters products by type, and group
 * 1 filters the cart list of nowProduct by value. Buttons open and close the sub-panels and pass
 * clear, confirm and cancel actions to nowProduct. After a successful exchange, the lists are
 * emptied and fetched again.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Threading.Tasks;
using System.Collections;
using System.Collections.Generic;

public class SwopUI : MonoBehaviour {
    [Header("List")]
    public LoopVerticalScrollRect swopProductList;
    public LoopVerticalScrollRect cartProductList;
    public ShopProduct nowChooseProduct;
    [Header("Screen")]
    public GameObject swopElement;
    public GameObject swopResultInfo;
    public GameObject swopRuleInfo;
    public GameObject swopExchangeWarning;
    public GameObject swopFullWarning;
    public GameObject swopSuccess;

    [Header("SwopResult")]
    public Text swopResultValue;
    public Image swopResultImg;
    public Text swopResultInfoText;
    public SwopProduct nowProduct;

    [Header("Text")]
    public Text swopWarningText;
    public Text swopChooseProduct;
    public Text swopNeedValue;
    public Text swopLeastValue;

    [Header("Sort")]
    public GameObject sortUiPrefab;
    public GameObject sortOptionPrefab;
    public SortManager sortGroup;

    /// <summary>
    /// Master product list from the server; entry i belongs with swopConditionList[i], so both
    /// lists must always be added to and cleared together.
    /// </summary>
    public List<SwopProductInfo> swopProduct = new List<SwopProductInfo>();
    /// <summary>
    /// Products currently shown in swopProductList; index-aligned with swopFilterCondition, which
    /// setSwopListInfo relies on.
    /// </summary>
    public List<SwopProductInfo> swopFilterProduct = new List<SwopProductInfo>();
    public List<SwopConditionInfo[]> swopFilterCondition = new List<SwopConditionInfo[]>();
    public List<SwopConditionInfo[]> swopConditionList = new List<SwopConditionInfo[]>();
    /// <summary>
    /// Cart items that survive the value filter; rebuilt from nowProduct.resultInfo.cartFilterList
    /// whenever the value option changes.
    /// </summary>
    public List<ShopProductInfo> filterFilterProduct = new List<ShopProductInfo>();

    /// <summary>
    /// Last applied filter options, both starting at 0 ("all"); sortFilter compares them with
    /// incoming values to decide which filter changed.
    /// </summary>
    public int lastTypeSort;
    public int lastValueSort;

    public SortButton sortButton;
    public Text sortButtonText;
    public SortButton valueSortButton;
    public Text valueSortText;

    [Header("Button")]
    public ButtonBase closeSwopButton;

    //電話費木桶 進入兌換清單
    public ButtonBase closeSwopElementButton; //取消按鈕
    public ButtonBase closeSwopElement; //中間區塊
    public ButtonBase closeSwopResultInfoButton;
    public ButtonBase closeSwopResultInfo;
    public ButtonBase closeSwopExchangeWarningButton;
    public ButtonBase closeSwopFullWarningButton;
    public ButtonBase closeSwopFullWarning;
    public ButtonBase closeSwopSuccessButton;
    public ButtonBase closeSwopSuccess;
    public ButtonBase closeSwopRuleInfoButton;
    public ButtonBase closeSwopRuleInfo;

    public ButtonBase notToShowAgain;

    public ButtonBase swopChangeToCartButton;
    public ButtonBase swopRuleButton;
    public ButtonBase swopClearCartButton;
    public ButtonBase swopConfirmChooseButton;
    public ButtonBase swopExchangeOkButton;

    [Header("toggle")]
    public Toggle notToShowExchangeWarning;
    public GameObject checkMark;

    public UrlImage urlImage;


    /// <summary>
    /// The group keys 0 and 1 passed to addGroup are the keys onSortValueChanged reads from the
    /// notified dictionary, so type and value filters must keep these numbers.
    /// </summary>
    void Start() {
        sortGroup = new SortManager();
        sortGroup.addGroup(0, initSortScreen());
        sortGroup.addGroup(1, initSwopValueScreen());
        sortGroup.notifyFilterChanged += onSortValueChanged;

        closeSwopButton.clickHandler = closeSwopScreen;
        closeSwopButton.isCancel = true;

        gameObject.GetComponent<ButtonBase>().clickHandler = closeSwopScreen;
        gameObject.GetComponent<ButtonBase>().isCancel = true;

        closeSwopElementButton.clickHandler = closeSwopElementScreen;
        closeSwopElementButton.isCancel = true;

        closeSwopElement.clickHandler = closeSwopElementScreen;
        closeSwopElement.isCancel = true;

        closeSwopResultInfoButton.clickHandler = closeSwopResultInfoScreen;
        closeSwopResultInfoButton.isCancel = true;

        closeSwopResultInfo.clickHandler = closeSwopResultInfoScreen;
        closeSwopResultInfo.isCancel = true;

        closeSwopExchangeWarningButton.clickHandler = closeSwopExchangeWarningScreen;
        closeSwopExchangeWarningButton.isCancel = true;

        closeSwopFullWarningButton.clickHandler = closeSwopFullWarningScreen;
        closeSwopFullWarningButton.isCancel = true;

        closeSwopFullWarning.clickHandler = closeSwopFullWarningScreen;
        closeSwopFullWarning.isCancel = true;

        closeSwopSuccessButton.clickHandler = closeSwopSuccessScreen;
        closeSwopSuccessButton.isCancel = true;

        closeSwopSuccess.clickHandler = closeSwopSuccessScreen;
        closeSwopSuccess.isCancel = true;

        closeSwopRuleInfoButton.clickHandler = closeSwopRuleInfoScreen;
        closeSwopRuleInfoButton.isCancel = true;

        closeSwopRuleInfo.clickHandler = closeSwopRuleInfoScreen;
        closeSwopRuleInfo.isCancel = true;

        notToShowAgain.clickHandler = NotToShowWarning;

        swopChangeToCartButton.clickHandler = swopChangeToCart;
        swopRuleButton.clickHandler = swopRuleOpen;
        swopClearCartButton.clickHandler = swopClearCart;
        swopConfirmChooseButton.clickHandler = swopConfirmChoose;
        swopExchangeOkButton.clickHandler = swopExchangeConfirm;



        // The request is started without awaiting; when it finishes it sets the cell count and
        // refills swopProductList, which uses setNewItemData to fill each cell.
        TaskExtensions.forget(requestSwopList());

        swopProductList.setNewItemData = setSwopListInfo;

        //判斷是否接過通知
        if (Preferences.notShowExchangeOver) {
            notToShowExchangeWarning.isOn = true;
        } else {
            notToShowExchangeWarning.isOn = false;
        }
        swopElement.SetActive(false);

    }
    /// <summary>
    /// When the server returns a tuple, the four lists are rebuilt: Item1 goes into both product
    /// lists and Item2 into both condition lists, in the same order, so the filtered views start
    /// equal to the masters. If the tuple is null, the lists keep their earlier contents and the
    /// scroll list is refilled from whatever swopFilterProduct holds.
    /// </summary>
    async Task requestSwopList() {
        var tuple = await ServerProxy.getSwopList();

        if (tuple != null) {
            swopProduct = new List<SwopProductInfo>();
            swopProduct.Clear();
            swopFilterProduct = new List<SwopProductInfo>();
            swopFilterProduct.Clear();
            swopConditionList = new List<SwopConditionInfo[]>();
            swopConditionList.Clear();
            swopFilterCondition = new List<SwopConditionInfo[]>();
            swopFilterCondition.Clear();

            for (int i = 0;i < tuple.Item1.Length;i++) {
                swopProduct.Add(tuple.Item1[i]);
                swopFilterProduct.Add(tuple.Item1[i]);
            }
            for (int i = 0;i < tuple.Item2.Count;i++) {
                swopConditionList.Add(tuple.Item2[i]);
                swopFilterCondition.Add(tuple.Item2[i]);
            }
        }
        swopProductList.totalCount = swopFilterProduct.Count;
        swopProductList.RefillCells();


    }
    /// <summary>
    /// Scroll-list callback for cell idx; it gives the SwopProduct a back reference to this UI and
    /// passes the condition array and product at the same index of the filtered lists.
    /// </summary>
    void setSwopListInfo(GameObject obj,int idx) {         
        var prod = obj.GetComponent<SwopProduct>();
        prod.swopUI = this;
        prod.setSwopInfo(swopFilterCondition[idx],swopFilterProduct[idx]);
    }


    /// <summary>
    /// Builds a dropdown-style Sort from the two prefabs, binds it to the button and places it
    /// under this object with the given option labels. If the button is missing, it logs and
    /// returns null.
    /// </summary>
    Sort createSort(SortButton button,Text optionTxtName, Dictionary<byte, string> dataSet) {
        if(null != button) {
            var sort = new Sort(sortUiPrefab, sortOptionPrefab);
            button.bindSort(sort);
            sort.setup(this.gameObject.transform, optionTxtName, dataSet);
            return sort;
        } else {
            UnityEngine.Debug.Log("filterButton obj null");
            return null;
        }
    }

    /// <summary>
    /// Option keys 0 to 3 are the typeSort values sortFilter receives; keys 1 to 3 are compared
    /// against product.changeType.
    /// </summary>
    Sort initSortScreen() {
        //要顯示在外頭的optionTitle
        
        var typeSortDataSet = new Dictionary<byte, string>();
        typeSortDataSet.Add(0, LanguageService.Instance.getFromFile("SWOP_FILTER_ALL_PRODUCT","全部奖品"));
        typeSortDataSet.Add(1, LanguageService.Instance.getFromFile("SWOP_FILTER_DOLL","限定玩偶"));
        typeSortDataSet.Add(2, LanguageService.Instance.getFromFile("SWOP_FILTER_PHONE_CARD","话费卡"));
        typeSortDataSet.Add(3, LanguageService.Instance.getFromFile("SWOP_FILTER_GIFT_CARD","电子礼券"));
        
        return createSort(sortButton, sortButtonText, typeSortDataSet);
        
    }

    /// <summary>
    /// Option keys 0 to 3 are the valueSort values sortFilter receives; non-zero keys are compared
    /// against the cart item's type field.
    /// </summary>
    Sort initSwopValueScreen() {
        var valueSortDataSet = new Dictionary<byte, string>();
        valueSortDataSet.Add(0, LanguageService.Instance.getFromFile("SWOP_FILTER_ALL_PRICE","全部价值"));
        valueSortDataSet.Add(1, LanguageService.Instance.getFromFile("SWOP_FILTER_PRICE_OVER_THREE","价值>300"));
        valueSortDataSet.Add(2, LanguageService.Instance.getFromFile("SWOP_FILTER_PRICE_OVER_FIVE","价值>500"));
        valueSortDataSet.Add(3, LanguageService.Instance.getFromFile("SWOP_FILTER_PRICE_OVER_ONE","价值>1000"));

        return createSort(valueSortButton, valueSortText, valueSortDataSet);
    }

    void onSortValueChanged(Dictionary<byte, byte> dataSet) {
        sortFilter(dataSet[0] , dataSet[1]);
    }

    /// <summary>
    /// Only one filter is applied per call: the type branch runs when only the type changed, and
    /// the value branch runs when only the value changed. If both or neither changed, nothing is
    /// refiltered and the last values stay as they were. Example: last (0,0) and incoming (2,0)
    /// takes the type branch and keeps products whose changeType is 2.
    /// </summary>
    void sortFilter(int typeSort, int valueSort) {
        if(lastTypeSort != typeSort && lastValueSort == valueSort) {
            swopFilterProduct.Clear();
            swopFilterCondition.Clear();
            // Option 0 restores the full master lists and returns early.
            if(typeSort == 0) {
                swopFilterProduct.AddRange(swopProduct);
                swopFilterCondition.AddRange(swopConditionList);
                
                lastTypeSort = typeSort;
                swopProductList.totalCount = swopFilterProduct.Count;
                swopProductList.RefillCells();
                return;
            } else {
                // Walks both master lists by the same index so each kept product keeps its own
                // condition array.
                for(int i=0; i< swopProduct.Count; i++) {
                    var product = swopProduct[i];
                    var condition = swopConditionList[i];
                    if(typeSort == 0 || typeSort == product.changeType) {
                        swopFilterProduct.Add(product);
                        swopFilterCondition.Add(condition);
                    }
                }
            }
            lastTypeSort = typeSort;
            swopProductList.totalCount = swopFilterProduct.Count;
            swopProductList.RefillCells();
            
        } else if(lastTypeSort == typeSort && lastValueSort != valueSort) {
            // The value branch works on nowProduct's cart list, so nowProduct must already be
            // assigned when this branch runs.
            filterFilterProduct.Clear();
            // For option 0, filterFilterProduct is left empty and the cart list count is set to
            // the unfiltered cartFilterList size.
            if(valueSort == 0) {
                lastValueSort = valueSort;
                cartProductList.totalCount = nowProduct.resultInfo.cartFilterList.Count;
                cartProductList.RefillCells();
                return;
            } else {
                for(int i = 0; i < nowProduct.resultInfo.cartFilterList.Count; i++) {
                    var product = nowProduct.resultInfo.cartFilterList[i];

                    if(valueSort == 0 || valueSort == product.type) {
                        filterFilterProduct.Add(product);
                    }
                }
            }
            lastValueSort = valueSort;
            cartProductList.totalCount = filterFilterProduct.Count;
            cartProductList.RefillCells();
        }
    }

    #region Open Screen Event
    public void openSwopElement() {
        swopElement.SetActive(true);
    }    
    public void openSwopResultInfo() {
        swopResultInfo.SetActive(true);
    }
    public void openSwopRuleInfo() {
        swopRuleInfo.SetActive(true);
    }
    public void openSwopExchangeWarning() {
        swopExchangeWarning.SetActive(true);
    }
    public void openSwopFullWarning() {
        swopFullWarning.SetActive(true);
    }
    /// <summary>
    /// Shows the success panel and starts a full reload of the product lists without waiting for
    /// it.
    /// </summary>
    public void openSwopSuccess() {
        swopSuccess.SetActive(true);
        swopSuccessAsncInfo();
    }

    #endregion
    #region CloseSwopScreen
    /// <summary>
    /// Asks BarMessage to refresh the shop count before closing the whole pop-up.
    /// </summary>
    void closeSwopScreen() {
        BarMessage.Instance.requestShopCount();
        gameObject.GetComponent<PopUpEffect>().closeUI(true);
    }
    /// <summary>
    /// Tells nowProduct the selection was cancelled before the element panel closes.
    /// </summary>
    void closeSwopElementScreen() {
        initSwopValueScreen();
        nowProduct.onSwopCancel();       
        swopElement.GetComponent<PopUpEffect>().closeUI(false);
    }
    void closeSwopResultInfoScreen() {
        swopResultInfo.GetComponent<PopUpEffect>().closeUI(false);
    }
    /// <summary>
    /// Clears nowChooseProduct, so swopExchangeConfirm must use it before calling this.
    /// </summary>
    void closeSwopExchangeWarningScreen() {
        swopExchangeWarning.GetComponent<PopUpEffect>().closeUI(false);
        nowChooseProduct = null;
    }

    void closeSwopFullWarningScreen() {
        swopFullWarning.GetComponent<PopUpEffect>().closeUI(false);
    }
    void closeSwopSuccessScreen() {
        swopSuccess.GetComponent<PopUpEffect>().closeUI(false);
    }
    void closeSwopRuleInfoScreen() {
        swopRuleInfo.GetComponent<PopUpEffect>().closeUI(false);
    }

    /// <summary>
    /// Each frame, it moves the root Image colour toward a transparent grey by 0.1 and the first
    /// child's scale toward zero by 0.5, then destroys the object once alpha is 0 and the scale is
    /// zero. For example, a child at scale (1,1,1) is 1.73 units from zero, so it shrinks in four
    /// frames.
    /// </summary>
    public IEnumerator PopOutUI() {
        while (gameObject.GetComponent<Image>().color.a > 0 || gameObject.transform.GetChild(0).localScale != Vector3.zero) {
            gameObject.GetComponent<Image>().color = Vector4.MoveTowards(gameObject.GetComponent<Image>().color, new Vector4(0.196f, 0.196f, 0.196f, 0), 0.1f);
            gameObject.transform.GetChild(0).localScale = Vector3.MoveTowards(gameObject.transform.GetChild(0).localScale, Vector3.zero, 0.5f);
            yield return new WaitForEndOfFrame();
        }
        Destroy(gameObject);
    }
    #endregion


    /// <summary>
    /// Flips the toggle and the saved preference together and animates the check mark. When turning
    /// on, the graphic is first set to scale zero so it grows from nothing to full size.
    /// </summary>
    void NotToShowWarning() {
        if (notToShowExchangeWarning.isOn) {
            notToShowExchangeWarning.isOn = false;
            Preferences.notShowExchangeOver = false;
            StartCoroutine(changeCheckMarkSize(Vector3.zero));
        } else {
            notToShowExchangeWarning.isOn = true;
            Preferences.notShowExchangeOver = true;
            notToShowExchangeWarning.graphic.transform.localScale = Vector3.zero;
            StartCoroutine(changeCheckMarkSize(Vector3.one));
        }
    }
    /// <summary>
    /// Hands off to RoomClowManager's shop action and then closes this pop-up, which also triggers
    /// the shop count refresh.
    /// </summary>
    void swopChangeToCart() {
        RoomClowManager.Instance.onShopClick();
        closeSwopScreen();
    }    
    void swopRuleOpen() {
        swopRuleInfo.SetActive(true);
    }

    //清除兌換清單內容
    void swopClearCart() {
        nowProduct.onSwopClear();
    }

    //確認兌換
    void swopConfirmChoose() {
        nowProduct.onSwopConfirm();
        swopElement.GetComponent<PopUpEffect>().closeUI(false);
    }

    /// <summary>
    /// Moves the check mark scale toward the target by 0.5 per frame until it matches exactly; from
    /// one to zero this takes four frames. Overlapping coroutines started by quick toggles all run
    /// toward their own targets.
    /// </summary>
    public IEnumerator changeCheckMarkSize(Vector3 changeSize) {
        while (notToShowExchangeWarning.graphic.transform.localScale != changeSize) {
            notToShowExchangeWarning.graphic.transform.localScale = Vector3.MoveTowards(notToShowExchangeWarning.graphic.transform.localScale, changeSize, 0.5f);
            yield return new WaitForEndOfFrame();
        }
    }



    /// <summary>
    /// Confirms the chosen product and then closes the warning; the close step nulls
    /// nowChooseProduct, so the order matters.
    /// </summary>
    public void swopExchangeConfirm() {
        nowChooseProduct.confirmChoose();
        closeSwopExchangeWarningScreen();
    }

    /// <summary>
    /// Empties both scroll lists and the product lists before reloading so that no cell shows stale
    /// data during the request. The condition lists are rebuilt by requestSwopList only when the
    /// server answers.
    /// </summary>
    public async void swopSuccessAsncInfo() {
        swopProductList.ClearCells();
        cartProductList.ClearCells();
        filterFilterProduct.Clear();
        swopProduct.Clear();
        swopFilterProduct.Clear();
        await requestSwopList();
    }
}
