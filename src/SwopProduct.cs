/*
 * Drives one exchange offer card in a Unity UI. setSwopInfo takes an offer and its three
 * conditions and turns epoch-millisecond times into local time. It then shows a not-yet-started,
 * sold-out or open state and decides whether the exchange button is active. Each condition slot is
 * one of three kinds: not needed (num 0), a price threshold the player fills by picking cart items
 * in the shared SwopUI panel, or a specific product counted from the shipper list. setChooseValue
 * records the open slot in chosen and fills the panel. onSelectedChange, onSwopConfirm,
 * onSwopCancel and onSwopClear then act on that slot, and sendSwopRequest submits the ids gathered
 * in resultInfo.sendId. setSwopInfo has to run first, because every other method reads resultInfo
 * and conditionInfo.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

public class SwopProduct : MonoBehaviour
{
    /// <summary>
    /// Shared panel that hosts the cart list and the info popups; setChooseValue points its
    /// nowProduct at this card before filling it.
    /// </summary>
    public SwopUI swopUI;

    /// <summary>
    /// Overlay parts shown when the offer has not started yet or is sold out.
    /// </summary>
    [Header("CantSwop")]
    public GameObject cantSwopBg;
    public Text cantSwopReasonText;
    public Text cantSwopStartTime;
    public GameObject cantSwopNowToStart;
    public Text cantSwopNowToStartTime;

    /// <summary>
    /// Parts of the open state; the exchange button stays hidden until every condition is finished.
    /// </summary>
    [Header("CanSwop")]
    public Text swopProductTitle;
    public Text swopStartTime;
    public GameObject swopRemain;
    public Text swopRemainTime;
    public ButtonBase canSwopButton;
    public GameObject cantSwopImage;
    public Text swopRemainCount;
    public GameObject swopText1;
    public GameObject swopRemainText;

    /// <summary>
    /// Parallel arrays indexed by condition slot 0..2, the same index used for conditionInfo and
    /// for chosen.
    /// </summary>
    [Header("SwopCondition")]
    public GameObject[] swopNoNeed;
    public GameObject[] swopNeed;
    public ButtonBase[] swopChoose;
    public GameObject[] swopNeedBottom;
    public GameObject[] swopNoNeedBottom;
    public Text[] swopText;
    public GameObject[] swopCompleteCheck;
    public GameObject[] swopPlusIcon;
    public GameObject[] swopNeedImg;
    public Text[] swopNeedValue;

    /// <summary>
    /// The offer on display; its cartList, cartFilterList and sendId are shared by every selection
    /// dialog this card opens.
    /// </summary>
    public SwopProductInfo resultInfo;

    /// <summary>
    /// Condition entries; the setup loops read indices 0..2 directly, so at least three entries are
    /// required.
    /// </summary>
    public SwopConditionInfo[] conditionInfo;

    /// <summary>
    /// Shipper list cached by requestConditionHave; while it stays null, setSwopInfo fetches again
    /// and adds to the have counts.
    /// </summary>
    public ShopProductInfo[] cartProduct;

    [Header("SwopResult")]
    public ButtonBase swopResultChoose;
    public UrlImage urlImage;
    public string swopResultIcon;
    public Text swopResultText;

    /// <summary>
    /// Copied from the offer in setSwopInfo.
    /// </summary>
    public int changeType;

    public string resultId;

    /// <summary>
    /// Cells filled by setCartListInfo; cleared each time setChooseValue opens the panel.
    /// </summary>
    public List<ShopProduct> shopProductList = new List<ShopProduct>();

    /// <summary>
    /// Slot whose picker is open; it stays -1 until one of the three choose handlers runs, and the
    /// confirm, cancel and clear handlers index with it.
    /// </summary>
    public int chosen = -1;

    /// <summary>
    /// Cleared on every panel open; onSwopCancel reverses the selection state of each product in
    /// it.
    /// </summary>
    public List<ShopProduct> shopProductChoose = new List<ShopProduct>();

    /// <summary>
    /// True only when every condition entry reports conditionIsFinished; recomputed in setSwopInfo
    /// and onSwopConfirm.
    /// </summary>
    public bool isFinished = true;

    /// <summary>
    /// Builds the whole card. It is async void, so callers cannot await it; the one await fetches
    /// condition counts only while cartProduct is still null. The state branch is chosen in this
    /// order: start time in the future, then over == 0, then open.
    /// </summary>
    public async void setSwopInfo(SwopConditionInfo[] swopConditionInfo, SwopProductInfo swopProductInfo)
    {
        // startTime counts milliseconds since the Unix epoch in UTC; it is moved to local time so
        // it can be compared with DateTime.Now. For example, 86400000 gives 1970-01-02 00:00 UTC.
        var startTicks = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        var startEventTime = startTicks.AddMilliseconds(swopProductInfo.startTime);
        startEventTime = startEventTime.ToLocalTime();

        var nowEventTime = System.DateTime.Now;

        resultInfo = swopProductInfo;
        resultId = resultInfo.id;
        swopResultIcon = resultInfo.icon;
        urlImage.setUrl(swopResultIcon, true);
        conditionInfo = swopConditionInfo;
        changeType = swopProductInfo.changeType;

        // The fetch must finish before the slot loop below, because that loop reads
        // conditionInfo[j].have.
        if (cartProduct == null)
        {
            await requestConditionHave();
        }

        // Makes sure each slot has a pick list and the offer has its cart lists and sendId. The
        // cart check runs inside the loop but only creates the lists on the first pass.
        for (int i = 0; i < 3; i++)
        {
            if (this.conditionInfo[i].conditionChoose == null)
            {
                this.conditionInfo[i].conditionChoose = new List<ShopProduct>();
            }

            if (resultInfo.cartList == null)
            {
                resultInfo.cartList = new List<ShopProductInfo>();
                resultInfo.cartFilterList = new List<ShopProductInfo>();
                resultInfo.sendId = new List<string>();
            }
        }
        //CantSwop
        if (startEventTime > nowEventTime)
        {
            // Not started: the overlay shows the start time and a countdown.
            cantSwopBg.SetActive(true);
            cantSwopReasonText.text = LanguageService.Instance.getFromFile("SWOP_PRODUCT_READY_TO_START", "即将开始");
            cantSwopStartTime.text = startEventTime.ToString("yyyy-MM-dd HH:mm:ss") + LanguageService.Instance.getFromFile("SWOP_PRODUCT_START", "开始");
            cantSwopNowToStart.SetActive(true);

            //計算倒數時間
            if ((startEventTime - nowEventTime).Days >= 1)
            {
                // Only the largest whole unit of the remaining time is shown. For example, 1 day 5
                // h gives "1" with the day label, 0 days 3 h 20 min gives "3" hours, and 45 s
                // gives "45" seconds.
                cantSwopNowToStartTime.text = (startEventTime - nowEventTime).Days + " " + LanguageService.Instance.getFromFile("SWOP_PRODUCT_DAY", "天");
            }
            else if ((startEventTime - nowEventTime).Days <= 0 && (startEventTime - nowEventTime).Hours >= 1)
            {
                cantSwopNowToStartTime.text = (startEventTime - nowEventTime).Hours + " " + LanguageService.Instance.getFromFile("SWOP_PRODUCT_HOUR", "小时");
            }
            else if ((startEventTime - nowEventTime).Hours <= 0 && (startEventTime - nowEventTime).Minutes >= 1)
            {
                cantSwopNowToStartTime.text = (startEventTime - nowEventTime).Minutes + " " + LanguageService.Instance.getFromFile("SWOP_PRODUCT_MINUTE", "分钟");
            }
            else if ((startEventTime - nowEventTime).Minutes <= 0 && (startEventTime - nowEventTime).Seconds >= 0)
            {
                cantSwopNowToStartTime.text = (startEventTime - nowEventTime).Seconds + " " + LanguageService.Instance.getFromFile("SWOP_PRODUCT_SECOND", "秒");
            }

            swopProductTitle.text = swopProductInfo.name;
            swopStartTime.gameObject.SetActive(false);
            swopRemain.SetActive(false);
            // Quantity is prefixed with "x", so 5 shows as "x5".
            swopResultText.text = "x" + swopProductInfo.quantity;
        }
        else if (resultInfo.over == 0)
        {
            // Reached only after the start time has passed and over is 0. An expireTime of 0 means
            // no expiry, so the countdown is hidden.
            if (swopProductInfo.expireTime != 0)
            {
                var expTicks = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                var expTime = expTicks.AddMilliseconds(swopProductInfo.expireTime);
                expTime = expTime.ToLocalTime();
                cantSwopNowToStart.SetActive(true);

                //計算倒數時間
                if ((expTime - nowEventTime).Days >= 1)
                {
                    cantSwopNowToStartTime.text = (expTime - nowEventTime).Days + " " + LanguageService.Instance.getFromFile("SWOP_PRODUCT_DAY", "天");
                }
                else if ((expTime - nowEventTime).Days <= 0 && (expTime - nowEventTime).Hours >= 1)
                {
                    cantSwopNowToStartTime.text = (expTime - nowEventTime).Hours + " " + LanguageService.Instance.getFromFile("SWOP_PRODUCT_HOUR", "小时");
                }
                else if ((expTime - nowEventTime).Hours <= 0 && (expTime - nowEventTime).Minutes >= 1)
                {
                    cantSwopNowToStartTime.text = (expTime - nowEventTime).Minutes + " " + LanguageService.Instance.getFromFile("SWOP_PRODUCT_MINUTE", "分钟");
                }
                else if ((expTime - nowEventTime).Minutes <= 0 && (expTime - nowEventTime).Seconds >= 0)
                {
                    cantSwopNowToStartTime.text = (expTime - nowEventTime).Seconds + " " + LanguageService.Instance.getFromFile("SWOP_PRODUCT_SECOND", "秒");
                }
            }
            else
            {
                cantSwopNowToStart.SetActive(false);
            }

            // The overlay shows the sold-out reason, and the start-time text is emptied.
            cantSwopBg.SetActive(true);
            cantSwopReasonText.text = LanguageService.Instance.getFromFile("SWOP_PRODUCT_NO_MORE_PRODUCT", "兑换完毕");
            cantSwopStartTime.text = string.Empty;

            swopProductTitle.text = swopProductInfo.name;
            swopStartTime.gameObject.SetActive(false);
            swopRemain.SetActive(false);
            swopResultText.text = "x" + swopProductInfo.quantity;
        }
        else
        {
            //CanSwop
            cantSwopBg.SetActive(false);
            // Open state: the overlay is hidden and the button starts disabled, with cantSwopImage
            // shown; the finished check at the end of this method may enable it.
            cantSwopNowToStart.SetActive(false);

            swopProductTitle.text = swopProductInfo.name;
            swopStartTime.text = startEventTime.ToString("yyyy-MM-dd HH:mm:ss") + LanguageService.Instance.getFromFile("SWOP_PRODUCT_START", "开始");

            //remain time
            if (swopProductInfo.expireTime != 0)
            {
                // Same unit rule as the start countdown, prefixed with the remain label; for
                // example, 2 h 10 min left shows the remain label, then "2" and the hour label.
                var expTicks = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                var expTime = expTicks.AddMilliseconds(swopProductInfo.expireTime);
                expTime = expTime.ToLocalTime();
                swopRemain.SetActive(true);

                //計算倒數時間
                if ((expTime - nowEventTime).Days >= 1)
                {
                    swopRemainTime.text = LanguageService.Instance.getFromFile("SWOP_PRODUCT_REMAIN_TEXT", "剩余") + " " + (expTime - nowEventTime).Days + " " + LanguageService.Instance.getFromFile("SWOP_PRODUCT_DAY", "天");
                }
                else if ((expTime - nowEventTime).Days <= 0 && (expTime - nowEventTime).Hours >= 1)
                {
                    swopRemainTime.text = LanguageService.Instance.getFromFile("SWOP_PRODUCT_REMAIN_TEXT", "剩余") + " " + (expTime - nowEventTime).Hours + " " + LanguageService.Instance.getFromFile("SWOP_PRODUCT_HOUR", "小时");
                }
                else if ((expTime - nowEventTime).Hours <= 0 && (expTime - nowEventTime).Minutes >= 1)
                {
                    swopRemainTime.text = LanguageService.Instance.getFromFile("SWOP_PRODUCT_REMAIN_TEXT", "剩余") + " " + (expTime - nowEventTime).Minutes + " " + LanguageService.Instance.getFromFile("SWOP_PRODUCT_MINUTE", "分钟");
                }
                else if ((expTime - nowEventTime).Minutes <= 0 && (expTime - nowEventTime).Seconds >= 0)
                {
                    swopRemainTime.text = LanguageService.Instance.getFromFile("SWOP_PRODUCT_REMAIN_TEXT", "剩余") + " " + (expTime - nowEventTime).Seconds + " " + LanguageService.Instance.getFromFile("SWOP_PRODUCT_SECOND", "秒");
                }



            }
            else
            {
                // No expiry, so the remaining-time row is hidden.
                swopRemain.SetActive(false);
            }

            canSwopButton.gameObject.SetActive(false);
            cantSwopImage.SetActive(true);

            // The result icon only opens its info popup in the open state; the other branches do
            // not assign this handler here.
            swopResultChoose.clickHandler = sendResultInfoToSwop;
            swopResultText.text = "x" + swopProductInfo.quantity;
        }


        // First pass over the three slots. It picks the layout for each slot and wires its click
        // handler by kind: no condition, price threshold, or specific product.
        for (int j = 0; j < 3; j++)
        {
            if (swopConditionInfo[j].num == 0)
            {
                swopNoNeed[j].SetActive(true);
                swopNoNeedBottom[j].SetActive(true);
                swopNeed[j].SetActive(false);
                swopNeedBottom[j].SetActive(false);
                swopChoose[j].clickHandler = null;
                swopNoNeedBottom[j].GetComponentInChildren<Text>().text = LanguageService.Instance.getFromFile("SWOP_PRODUCT_NO_CONDITION", "无条件");
                // An unneeded slot counts as finished with zero count and price, so it never
                // blocks isFinished.
                conditionInfo[j].conditionIsFinished = true;
                conditionInfo[j].num = 0;
                conditionInfo[j].price = 0;
            }
            else
            {
                swopNoNeed[j].SetActive(false);
                swopNoNeedBottom[j].SetActive(false);
                swopNeed[j].SetActive(true);
                swopNeedBottom[j].SetActive(true);

                // A price-threshold slot shows "0/num" and ">price" here, for example ">500"; the
                // second pass replaces the count with the real pick count.
                if (swopConditionInfo[j].product == null)
                {
                    swopText[j].text = "0/" + swopConditionInfo[j].num;
                    swopNeedValue[j].text = ">" + swopConditionInfo[j].price;
                    swopNeedImg[j].SetActive(false);

                    if (conditionInfo[j].conditionIsFinished != true)
                    {
                        swopPlusIcon[j].SetActive(true);
                        swopCompleteCheck[j].SetActive(false);
                    }
                    else
                    {
                        swopPlusIcon[j].SetActive(false);
                        swopCompleteCheck[j].SetActive(true);
                    }

                    // clickHandler takes no arguments, so each slot gets its own handler that
                    // fixes chosen to its index.
                    if (j == 0)
                    {
                        swopChoose[j].clickHandler = setFirstChooseValueToSwop;
                    }
                    else if (j == 1)
                    {
                        swopChoose[j].clickHandler = setSecondChooseValueToSwop;
                    }
                    else if (j == 2)
                    {
                        swopChoose[j].clickHandler = setThirdChooseValueToSwop;
                    }

                }
                else
                {
                    swopPlusIcon[j].SetActive(false);
                    swopNeedImg[j].SetActive(true);
                    swopNeedImg[j].GetComponent<UrlImage>().setUrl(conditionInfo[j].icon, true);
                    // A specific-product slot is only informational while the offer is not started
                    // or is sold out: it shows 0/num, has no click action and no check mark.
                    if (startEventTime > nowEventTime || resultInfo.over == 0)
                    {
                        swopNoNeedBottom[j].SetActive(true);
                        swopNeedBottom[j].SetActive(false);
                        swopNoNeedBottom[j].GetComponentInChildren<Text>().text = LanguageService.Instance.getFromFile("SWOP_PRODUCT_SPECIFY_PRODUCT", "指定商品");
                        swopText[j].text = "0/" + swopConditionInfo[j].num;
                        swopChoose[j].clickHandler = null;
                        swopCompleteCheck[j].SetActive(false);
                    }
                    else
                    {
                        swopNoNeedBottom[j].SetActive(true);
                        swopNeedBottom[j].SetActive(false);
                        swopNoNeedBottom[j].GetComponentInChildren<Text>().text = LanguageService.Instance.getFromFile("SWOP_PRODUCT_SPECIFY_PRODUCT", "指定商品");
                        // Shows owned versus required, using the have count gathered by
                        // requestConditionHave.
                        swopText[j].text = swopConditionInfo[j].have + "/" + swopConditionInfo[j].num;

                        if (j == 0)
                        {
                            swopChoose[j].clickHandler = sendSpecificInfo1ToSwop;
                        }
                        else if (j == 1)
                        {
                            swopChoose[j].clickHandler = sendSpecificInfo2ToSwop;
                        }
                        else if (j == 2)
                        {
                            swopChoose[j].clickHandler = sendSpecificInfo3ToSwop;
                        }

                        // The slot is finished once enough are owned. For example, have 2 and num
                        // 3 gives "2/3" and unfinished, while have 3 gives finished.
                        if (swopConditionInfo[j].have >= swopConditionInfo[j].num)
                        {
                            swopCompleteCheck[j].SetActive(true);
                            conditionInfo[j].conditionIsFinished = true;
                        }
                        else
                        {
                            swopCompleteCheck[j].SetActive(false);
                            conditionInfo[j].conditionIsFinished = false;
                        }
                    }

                }
            }
        }

        // Second pass. Finished price-threshold slots get the green tint and their text becomes
        // picked/required, for example "2/3"; specific-product slots are reset to white.
        for (int j = 0; j < 3; j++)
        {
            if (conditionInfo[j].product == null)
            {
                if (conditionInfo[j].conditionIsFinished == true)
                {
                    swopNeed[j].GetComponent<Image>().color = new Color(0.635f, 1f, 0.823f, 1f);
                    swopText[j].GetComponent<Text>().color = new Color(0.635f, 1f, 0.823f, 1f);
                }
                else
                {
                    swopNeed[j].GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
                    swopText[j].GetComponent<Text>().color = new Color(1f, 1f, 1f, 1f);
                }

                swopText[j].text = conditionInfo[j].conditionChoose.Count + "/" + conditionInfo[j].num;
            }
            else
            {
                swopNeed[j].GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
                swopText[j].GetComponent<Text>().color = new Color(1f, 1f, 1f, 1f);
            }
        }

        // Scans every condition entry and stops at the first one not finished.
        isFinished = true;
        for (int j = 0; j < conditionInfo.Length; j++)
        {
            if (conditionInfo[j].conditionIsFinished == false)
            {
                isFinished = false;
                break;
            }
        }

        // All conditions are met, so the exchange button is enabled. An over value of -1 shows a
        // fixed text object instead of a count; any other value is formatted with group
        // separators, for example 1500 becomes "1,500" under an English culture.
        if (isFinished == true)
        {
            cantSwopImage.SetActive(false);
            canSwopButton.gameObject.SetActive(true);
            canSwopButton.clickHandler = sendSwopRequest;

            if (swopProductInfo.over == -1)
            {
                swopRemainCount.gameObject.SetActive(false);
                swopText1.gameObject.SetActive(false);
                swopRemainText.gameObject.SetActive(true);
            }
            else
            {
                swopRemainCount.gameObject.SetActive(true);
                swopText1.gameObject.SetActive(true);
                swopRemainText.gameObject.SetActive(false);
                swopRemainCount.text = LanguageService.Instance.getFromFile("SWOP_PRODUCT_REMAIN_TEXT", "剩余") + string.Format("{0:N0}", swopProductInfo.over);
            }
        }
        else
        {
            cantSwopImage.SetActive(true);
            canSwopButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Handler for slot 0; it sets chosen before opening the picker so later callbacks know which
    /// slot is being edited.
    /// </summary>
    private void setFirstChooseValueToSwop()
    {
        chosen = 0;
        setChooseValue(chosen, conditionInfo[chosen].conditionChoose.Count);
    }

    /// <summary>
    /// Handler for slot 1.
    /// </summary>
    private void setSecondChooseValueToSwop()
    {
        chosen = 1;
        setChooseValue(chosen, conditionInfo[chosen].conditionChoose.Count);
    }

    /// <summary>
    /// Handler for slot 2.
    /// </summary>
    private void setThirdChooseValueToSwop()
    {
        chosen = 2;
        setChooseValue(chosen, conditionInfo[chosen].conditionChoose.Count);
    }

    /// <summary>
    /// Opens the shared picker for slot i. It clears the previous selection and cells, then fetches
    /// the cart only while cartList is empty, so later opens reuse the cached list. Finally it
    /// filters the cart by the slot's price and fills the panel labels.
    /// </summary>
    public async void setChooseValue(int i, int count)
    {
        shopProductChoose.Clear();
        shopProductList.Clear();

        swopUI.cartProductList.ClearCells();
        swopUI.nowProduct = this;
        swopUI.openSwopElement();

        if (resultInfo.cartList.Count == 0)
        {
            await requestCartList();
            // RefillCells inside onConditionChanged calls setNewItemData, so on a first fetch this
            // has to be set before that call.
            swopUI.cartProductList.setNewItemData = setCartListInfo;
        }

        onConditionChanged(conditionInfo[i].price);
        swopUI.cartProductList.setNewItemData = setCartListInfo;

        // Panel labels show the minimum price, the required count and picked/filtered, for example
        // "1/8".
        swopUI.swopLeastValue.text = string.Format("{0:N0}", conditionInfo[i].price);
        swopUI.swopNeedValue.text = string.Format("{0:N0}", conditionInfo[i].num);
        swopUI.swopChooseProduct.text = conditionInfo[i].conditionChoose.Count + "/" + resultInfo.cartFilterList.Count;
    }

    /// <summary>
    /// Rebuilds cartFilterList with items priced at least the threshold. For example, a threshold
    /// of 500 with items at 300, 500 and 1200 keeps 500 and 1200. It then reserves items for the
    /// specific-product conditions and redraws the list.
    /// </summary>
    private void onConditionChanged(int price)
    {
        resultInfo.cartFilterList.Clear();
        for (int i = 0; i < resultInfo.cartList.Count; i++)
        {
            var productInfo = resultInfo.cartList[i];

            if (resultInfo.cartList[i].price >= price)
            {
                resultInfo.cartFilterList.Add(productInfo);
            }
        }

        //incoming productId list sorting

        var tmpExpireTimeList = new List<ShopProductInfo>();
        var majorCondition = new List<ShopProductInfo>();

        tmpExpireTimeList.Clear();
        majorCondition.Clear();
        // For each specific-product condition, filtered items whose first seven productId
        // characters equal product are sorted by expiry. The earliest num of them are kept for
        // that condition.
        for (int i = 0; i < conditionInfo.Length; i++)
        {
            if (conditionInfo[i].product != null)
            {
                for (int j = 0; j < resultInfo.cartFilterList.Count; j++)
                {
                    if (resultInfo.cartFilterList[j].productId.Substring(0, 7) == conditionInfo[i].product)
                    {
                        tmpExpireTimeList.Add(resultInfo.cartFilterList[j]);
                    }
                }

                tmpExpireTimeList = mergeSort(tmpExpireTimeList);
                if (tmpExpireTimeList.Count != 0)
                {
                    // For example, num 2 with matches expiring at 30, 10 and 20 sorts to 10, 20,
                    // 30 and reserves 10 and 20.
                    for (int j = 0; j < conditionInfo[i].num && j < tmpExpireTimeList.Count; j++)
                    {
                        if (tmpExpireTimeList[j] != null)
                        {
                            majorCondition.Add(tmpExpireTimeList[j]);
                        }
                    }
                }
                // Emptied so the next condition's matches start fresh.
                tmpExpireTimeList.Clear();
            }
        }

        for (int i = 0; i < resultInfo.cartFilterList.Count; i++)
        {
            if (majorCondition.Contains(resultInfo.cartFilterList[i]))
            {
                // selectBy -2 matches no slot index, so setCartListInfo covers these items in
                // every slot's picker.
                resultInfo.cartFilterList[i].isSelect = true;
                resultInfo.cartFilterList[i].selectBy = -2;
            }
        }

        //Cell count change
        swopUI.cartProductList.totalCount = resultInfo.cartFilterList.Count;
        // Redraws from the first cell with the new totalCount.
        swopUI.cartProductList.RefillCells(0);
    }

    /// <summary>
    /// Recursive merge sort by ascending expireTime. It splits at Count/2, so 5 items become 2 and
    /// 3; lists of 0 or 1 items come back as the same instance.
    /// </summary>
    public List<ShopProductInfo> mergeSort(List<ShopProductInfo> list)
    {
        if (list.Count < 2)
        {
            return list;
        }

        int middle = list.Count / 2;
        List<ShopProductInfo> left = new List<ShopProductInfo>();
        List<ShopProductInfo> right = new List<ShopProductInfo>();

        for (int i = 0; i < middle; i++)
        {
            left.Add(list[i]);
        }

        for (int i = middle; i < list.Count; i++)
        {
            right.Add(list[i]);
        }

        //遞迴
        left = mergeSort(left);
        right = mergeSort(right);

        return merge(left, right);
    }

    /// <summary>
    /// Merges two sorted lists by repeatedly taking the smaller head. On equal expireTime the right
    /// head is taken first, because the test is strict &lt;. Any items left over are then appended
    /// in order. RemoveAt(0) empties the input lists, which are the fresh halves built in
    /// mergeSort.
    /// </summary>
    public List<ShopProductInfo> merge(List<ShopProductInfo> left, List<ShopProductInfo> right)
    {
        List<ShopProductInfo> result = new List<ShopProductInfo>();

        while ((left.Count > 0) && (right.Count > 0))
        {
            if (left[0].expireTime < right[0].expireTime)
            {
                result.Add(left[0]);
                left.RemoveAt(0);
            }
            else
            {
                result.Add(right[0]);
                right.RemoveAt(0);
            }
        }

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
    /// Refreshes the picked/filtered counter for the open slot; chosen must already be set.
    /// </summary>
    public void onSelectedChange()
    {
        swopUI.swopChooseProduct.text = conditionInfo[chosen].conditionChoose.Count + "/" + resultInfo.cartFilterList.Count;
    }

    /// <summary>
    /// Fills the cell at idx of cartFilterList and gives it this card and the open slot. The cover
    /// shows when an item is selected by another slot or reserved (-2). For example, with chosen 1,
    /// an item with selectBy 0 is covered and one with selectBy 1 is not.
    /// </summary>
    public void setCartListInfo(GameObject obj, int idx)
    {
        var item = obj.GetComponent<ShopProduct>();

        item.swop = this;
        item.chosenBy = chosen;
        item.setCartInfo(resultInfo.cartFilterList[idx]);

        if (item.productInfo.isSelect)
        {
            if (item.productInfo.selectBy == chosen)
            {
                item.NotAccessibleCovor.SetActive(false);
            }
            else
            {
                item.NotAccessibleCovor.SetActive(true);
            }
        }
        else
        {
            item.NotAccessibleCovor.SetActive(false);
        }

        // Every filled cell is recorded here until the next setChooseValue clears the list.
        shopProductList.Add(item);
    }

    /// <summary>
    /// Fetches the shipper list and, if it is not null, rebuilds cartList and cartFilterList from
    /// the entries whose productId is not empty. A null result leaves both lists as they were.
    /// </summary>
    private async Task requestCartList()
    {
        var resultProducts = await ServerProxy.getShipperList();

        if (resultProducts != null)
        {
            resultInfo.cartList = new List<ShopProductInfo>();
            resultInfo.cartList.Clear();

            resultInfo.cartFilterList = new List<ShopProductInfo>();
            resultInfo.cartFilterList.Clear();

            for (int i = 0; i < resultProducts.Length; i++)
            {
                if (resultProducts[i].productId != String.Empty)
                {
                    // Price bands set type: below 300 is 0, 300–499 is 1, 500–999 is 2, 1000 and
                    // up is 3. For example, 750 gives 2.
                    if (resultProducts[i].price >= 300 && resultProducts[i].price < 500)
                    {
                        //Type1
                        resultProducts[i].type = 1;
                    }
                    else if (resultProducts[i].price >= 500 && resultProducts[i].price < 1000)
                    {
                        //Type2
                        resultProducts[i].type = 2;
                    }
                    else if (resultProducts[i].price >= 1000)
                    {
                        //Type3
                        resultProducts[i].type = 3;
                    }
                    else
                    {
                        //Type0
                        resultProducts[i].type = 0;
                    }

                    resultInfo.cartList.Add(resultProducts[i]);
                    resultInfo.cartFilterList.Add(resultProducts[i]);
                }

            }
        }

    }

    /// <summary>
    /// Caches the shipper array in cartProduct and raises each condition's have by one for every
    /// entry whose first seven productId characters equal that condition's product. Counts add to
    /// whatever have already held.
    /// </summary>
    private async Task requestConditionHave()
    {
        var resultProducts = await ServerProxy.getShipperList();
        if (resultProducts != null)
        {
            cartProduct = resultProducts;

            for (int i = 0; i < resultProducts.Length; i++)
            {
                for (int j = 0; j < conditionInfo.Length; j++)
                {
                    if (resultProducts[i].productId != String.Empty)
                    {
                        if (resultProducts[i].productId.Substring(0, 7) == conditionInfo[j].product)
                        {
                            conditionInfo[j].have++;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Redraws the open slot after picking. It is finished only when the pick count equals num
    /// exactly, for example 3 of 3. It then recomputes isFinished over slots 0..2 and toggles the
    /// exchange button.
    /// </summary>
    public void onSwopConfirm()
    {
        swopText[chosen].text = conditionInfo[chosen].conditionChoose.Count + "/" + conditionInfo[chosen].num;

        if (conditionInfo[chosen].conditionChoose.Count == conditionInfo[chosen].num)
        {
            swopCompleteCheck[chosen].SetActive(true);
            swopPlusIcon[chosen].SetActive(false);

            swopNeed[chosen].GetComponent<Image>().color = new Color(0.635f, 1f, 0.823f, 1f);
            swopText[chosen].GetComponent<Text>().color = new Color(0.635f, 1f, 0.823f, 1f);

            conditionInfo[chosen].conditionIsFinished = true;
        }
        else
        {
            swopCompleteCheck[chosen].SetActive(false);
            swopPlusIcon[chosen].SetActive(true);

            swopNeed[chosen].GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
            swopText[chosen].GetComponent<Text>().color = new Color(1f, 1f, 1f, 1f);

            conditionInfo[chosen].conditionIsFinished = false;
        }


        isFinished = true;
        for (int j = 0; j < 3; j++)
        {
            if (conditionInfo[j].conditionIsFinished == false)
            {
                isFinished = false;
                break;
            }
        }

        if (isFinished == true)
        {
            cantSwopImage.SetActive(false);
            canSwopButton.gameObject.SetActive(true);
            canSwopButton.clickHandler = sendSwopRequest;

            if (resultInfo.over == -1)
            {
                swopRemainCount.gameObject.SetActive(false);
                swopText1.gameObject.SetActive(false);
                swopRemainText.gameObject.SetActive(true);
            }
            else
            {
                swopRemainCount.gameObject.SetActive(true);
                swopText1.gameObject.SetActive(true);
                swopRemainText.gameObject.SetActive(false);
                // Unlike setSwopInfo, this count has no remain label in front of it.
                swopRemainCount.text = string.Format("{0:N0}", resultInfo.over);
            }
        }
        else
        {
            cantSwopImage.SetActive(true);
            canSwopButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Reverses each product in shopProductChoose against the slot's picks, keeping sendId in step,
    /// then redraws through onSwopConfirm. For example, if the slot holds A and B and
    /// shopProductChoose holds B and C, the slot ends with A and C.
    /// </summary>
    public void onSwopCancel()
    {
        for (int i = 0; i < shopProductChoose.Count; i++)
        {
            if (conditionInfo[chosen].conditionChoose.Contains(shopProductChoose[i]))
            {
                shopProductChoose[i].productInfo.isSelect = false;
                shopProductChoose[i].productInfo.selectBy = -1;
                conditionInfo[chosen].conditionChoose.Remove(shopProductChoose[i]);
                resultInfo.sendId.Remove(shopProductChoose[i].ShopProductID);
            }
            else
            {
                shopProductChoose[i].productInfo.isSelect = true;
                shopProductChoose[i].productInfo.selectBy = chosen;
                conditionInfo[chosen].conditionChoose.Add(shopProductChoose[i]);
                resultInfo.sendId.Add(shopProductChoose[i].ShopProductID);
            }
        }
        onSwopConfirm();
    }

    /// <summary>
    /// Deselects every pick of the open slot, resets each cell's background and tick, and removes
    /// the ids from sendId. conditionIsFinished is left unchanged until onSwopConfirm runs.
    /// </summary>
    public void onSwopClear()
    {
        foreach (ShopProduct product in conditionInfo[chosen].conditionChoose)
        {
            product.productInfo.isSelect = false;
            product.productInfo.selectBy = -1;
            product.ProductBg.color = Color.white;
            product.TickIcon.gameObject.SetActive(false);
            resultInfo.sendId.Remove(product.ShopProductID);
        }

        conditionInfo[chosen].conditionChoose.Clear();
        onSelectedChange();
    }

    /// <summary>
    /// Sends the offer id with every selected product id from sendId. Result.OK opens the success
    /// view; any other result is only logged.
    /// </summary>
    public async Task waitForRequest()
    {
        var result = await ServerProxy.swopSuccessGet(resultId, Util.toArray(resultInfo.sendId));
        if (result == Result.OK)
        {
            swopUI.openSwopSuccess();
        }
        else
        {
            Debug.Log("兌換失敗");
        }
    }

    /// <summary>
    /// async void wrapper so the request can serve as a parameterless click handler.
    /// </summary>
    public async void sendSwopRequest()
    {
        await waitForRequest();
    }

    /// <summary>
    /// Info popup for specific-product slot 0, filled from conditionInfo[0]; the two methods below
    /// do the same for slots 1 and 2.
    /// </summary>
    private void sendSpecificInfo1ToSwop()
    {
        swopUI.openSwopResultInfo();
        swopUI.swopResultValue.text = conditionInfo[0].name + " x" + conditionInfo[0].num;
        swopUI.urlImage.setUrl(conditionInfo[0].icon, true);
        swopUI.swopResultInfoText.text = conditionInfo[0].name + " 是一個指定兌換用的物品!!非常珍貴喔~~~~";
    }

    private void sendSpecificInfo2ToSwop()
    {
        swopUI.openSwopResultInfo();
        swopUI.swopResultValue.text = conditionInfo[1].name + " x" + conditionInfo[1].num;
        swopUI.urlImage.setUrl(conditionInfo[1].icon, true);
        swopUI.swopResultInfoText.text = conditionInfo[1].name + " 是一個指定兌換用的物品!!非常珍貴喔~~~~";
    }

    private void sendSpecificInfo3ToSwop()
    {
        swopUI.openSwopResultInfo();
        swopUI.swopResultValue.text = conditionInfo[2].name + " x" + conditionInfo[2].num;
        swopUI.urlImage.setUrl(conditionInfo[2].icon, true);
        swopUI.swopResultInfoText.text = conditionInfo[2].name + " 是一個指定兌換用的物品!!非常珍貴喔~~~~";
    }

    /// <summary>
    /// Info popup for the offer itself, showing its name, quantity and icon.
    /// </summary>
    private void sendResultInfoToSwop()
    {
        swopUI.openSwopResultInfo();
        swopUI.swopResultValue.text = resultInfo.name + " x" + resultInfo.quantity;
        swopUI.urlImage.setUrl(resultInfo.icon, true);
        swopUI.swopResultInfoText.text = resultInfo.name + " 是一個可以被兌換的物品!!兌換完成後會直接放入您的購物車中";
    }
}
