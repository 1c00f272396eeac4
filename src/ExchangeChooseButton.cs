/*
 * Shows one exchange condition and reports whether the player meets it. setUIInfo picks a branch.
 * A zero count is met at once and hides the row. A set product checks coins, points or owned bag
 * items against the required number. An open condition lets the player pick bag items through an
 * ExchangeElementUI pop-up. Each result goes out through successCheck keyed by conditionNO, and
 * picked ids go out through renewChooseListAction, with the picks for every condition kept in the
 * shared conditionsProductChoose dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ExchangeChooseButton : MonoBehaviour
{
    [Header("Root")]
    public GameObject exchangeElementUI;
    public Transform root;

    [Header("ButtonBase")]
    public ButtonBase chooseProductButton;
    
    [Header("UIText")]
    public Text conditionNameText;

    [Header("UIImage")]
    public Image conditionTagImg;
    /// <summary>
    /// Index 0 marks an unmet condition and index 1 a met one.
    /// </summary>
    public Sprite[] conditionTagSprite;
    public Image conditionLittleImg;
    /// <summary>
    /// Indices 0 to 3 are the icons for coin, points, a specific product and a price-based choice.
    /// </summary>
    public Sprite[] conditionLittleSprite;
    
    [Header("Info")]
    public ExchangeConditionInfo conditionInfo;
    public List<CartProductInfo> playerBagInfo;
    private bool complete;
    public int conditionNO;
    public List<string> conditionProductChoose;

    public Action<int, List<string>> renewChooseListAction;
    public Action<int, bool> successCheck;
    public Dictionary<int, List<string>> conditionsProductChoose;
    
    public void setUIInfo()
    { 
        // complete is recomputed on every call, so a true left over from an earlier setup cannot
        // carry through.
        complete = false;

        if (conditionInfo.num == 0)
        {
            complete = true;
            successCheck?.Invoke(conditionNO, complete);
            gameObject.SetActive(false);
            return;
        }
        
        chooseProductButton.gameObject.SetActive(true);
        // The click handler is cleared here and set again only in checkValueCondition, so
        // specified-product rows never open the chooser.
        chooseProductButton.clickHandler = null;

        if (conditionInfo.product != null)
        {
            chooseProductButton.gameObject.SetActive(false);
            checkSpecifiedCondition();
        }
        else
        {
            checkValueCondition();
        }
        
        successCheck?.Invoke(conditionNO, complete);
    }

    void checkSpecifiedCondition() {
        if (conditionInfo.product == "0") {
            // coin
            conditionLittleImg.sprite = conditionLittleSprite[0];
            conditionNameText.text = conditionInfo.num + LanguageService.Instance.getFromFile("COIN_NAME", "抓抓币");
            if (DataStore.player.coin >= conditionInfo.num) {
                complete = true;
                conditionTagImg.sprite = conditionTagSprite[1];
            }
            else {
                conditionTagImg.sprite = conditionTagSprite[0];
            }
        }
        else if (conditionInfo.product == "1") {
            // point
            conditionLittleImg.sprite = conditionLittleSprite[1];
            conditionNameText.text = conditionInfo.num + LanguageService.Instance.getFromFile("INTEGRAL_NAME", "积分");
            if (DataStore.player.integral >= conditionInfo.num) {
                complete = true;
                conditionTagImg.sprite = conditionTagSprite[1];
            }
            else {
                conditionTagImg.sprite = conditionTagSprite[0];
            }
        }
        else {
            // product
            var ownedCount = 0;
            for (int i = 0; i < playerBagInfo.Count; i++) {
                // A bag item matches when the first seven characters of its productId equal the
                // condition's product; each productId needs at least seven characters or Substring
                // throws.
                if (conditionInfo.product == playerBagInfo[i].productId.Substring(0, 7)) {
                    ownedCount += 1;
                    // Counting stops at the required number, so with num 2 and three matching
                    // items the label reads (2/2).
                    if (ownedCount == conditionInfo.num) {
                        complete = true;
                        break;
                    }
                }
            }
            conditionTagImg.sprite = complete ? conditionTagSprite[1] : conditionTagSprite[0];
            conditionLittleImg.sprite = conditionLittleSprite[2];
            conditionNameText.text = Util.trimNewLine(conditionInfo.name) + "(" + ownedCount + "/" + conditionInfo.num + ")";
        }
    }
    
    void checkValueCondition() {
        conditionLittleImg.sprite = conditionLittleSprite[3];
        // The label counts the picks already stored for this condition, so conditionsProductChoose
        // must hold a list for conditionNO before setup.
        conditionNameText.text = LanguageService.Instance.getFromFile("COIN_NAME", "抓抓币") +
                                 conditionInfo.price +
                                 LanguageService.Instance.getFromFile("SWOP_SPECIFY_PRICE_PRODUCT", "以上商品") +
                                 "(" + conditionsProductChoose[conditionNO].Count + "/" + conditionInfo.num + ")";
        chooseProductButton.clickHandler = selectProduct;
    }

    void selectProduct() {
        var canChooseList = new List<CartProductInfo>();
        for (int i = 0; i < playerBagInfo.Count; i++) {
            // Only bag items whose coinCost is at least the condition's price can be picked; with
            // price 500, an item costing 500 qualifies and one costing 499 does not.
            if (playerBagInfo[i].coinCost >= conditionInfo.price) {
                canChooseList.Add(playerBagInfo[i]);
            }
        }

        var elementUI = Util.createGameObjWithPrefab(exchangeElementUI, root).GetComponent<ExchangeElementUI>();
        // The pop-up gets a reference to the shared dictionary, not a copy, and setComplete as its
        // callback.
        elementUI.conditionsProductChoose = conditionsProductChoose;
        elementUI.checkCompleteAndSetUI = setComplete;
        elementUI.setUIInfo(conditionInfo, canChooseList, conditionNO);
    }

    /// <summary>
    /// The pick pop-up calls this back. It updates the tag and the count label from newChooseIds,
    /// reports completion, and then passes the new picks up through renewChooseListAction.
    /// </summary>
    void setComplete(List<string> newChooseIds, bool isComplete) {
        if (isComplete) {
            complete = true;
            conditionTagImg.sprite = conditionTagSprite[1];
        }
        else {
            complete = false;
            conditionTagImg.sprite = conditionTagSprite[0];
        }
        conditionNameText.text = LanguageService.Instance.getFromFile("COIN_NAME", "抓抓币") +
                                 conditionInfo.price +
                                 LanguageService.Instance.getFromFile("SWOP_SPECIFY_PRICE_PRODUCT", "以上商品") +
                                 "(" + newChooseIds.Count + "/" + conditionInfo.num + ")";
        
        successCheck?.Invoke(conditionNO, complete);
        renewChooseListAction?.Invoke(conditionNO, newChooseIds);
    }
}
