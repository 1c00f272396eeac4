/*
 * Shows the pick window for one exchange condition. setUIInfo fills the bag list, copies the picks
 * already stored for the condition numbered NO, and wires the scroll view so each bag cell is
 * bound back to this window. conditionsProductChoose must be assigned before setUIInfo, because it
 * is read there without a null check. On confirm, the new pick list and whether it reaches the
 * needed count go out through checkCompleteAndSetUI, and then the window destroys itself, just as
 * the close button does.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class ExchangeElementUI : MonoBehaviour {
    [Header ("UIText")]
    public Text conditionNowChooseCountText;
    public Text noProductText;
    public Text conditionInfoText;
    [Header ("ButtonBase")]
    public ButtonBase confirmChooseButton;
    public ButtonBase closeElementUIButton;
    [Header ("ScrollRect")]
    public LoopVerticalScrollRect bagScrollRect;
    [Header ("Info")]
    List<CartProductInfo> bagProductInfo;
    public List<string> originProductChooseIds;
    public List<string> newProductChooseIds;
    public List<string> allChoosenProductId;
    int conditionNO;
    public int conditionNeedCount;
    int conditionPrice;
    public Dictionary<int, List<string>> conditionsProductChoose;
    public Action<List<string>, bool> checkCompleteAndSetUI;

    public void setUIInfo (ExchangeConditionInfo conditionInfo, List<CartProductInfo> playerBagInfo, int NO) {
        setButton ();
        bagProductInfo = new List<CartProductInfo> ();
        originProductChooseIds = new List<string> ();
        newProductChooseIds = new List<string> ();
        allChoosenProductId = new List<string> ();
        bagProductInfo.Clear ();
        originProductChooseIds.Clear ();
        newProductChooseIds.Clear ();
        allChoosenProductId.Clear ();
        // The bag list is now shared by reference with the caller, not copied; the fresh list made
        // a few lines up is simply replaced.
        bagProductInfo = playerBagInfo;
        if (bagProductInfo.Count == 0) {
            noProductText.gameObject.SetActive (true);
        } else {
            noProductText.gameObject.SetActive (false);
        }
        conditionNO = NO;

        // Each stored pick goes into both lists, so originProductChooseIds keeps the state on
        // entry while newProductChooseIds starts out equal to it.
        for (int i = 0; i < conditionsProductChoose[conditionNO].Count; i++) {
            originProductChooseIds.Add (conditionsProductChoose[conditionNO][i]);
            newProductChooseIds.Add (conditionsProductChoose[conditionNO][i]);
        }
        conditionNeedCount = conditionInfo.num;
        conditionPrice = conditionInfo.price;
        conditionNowChooseCountText.text = "(" + originProductChooseIds.Count.ToString () + "/" + conditionNeedCount + ")";
        conditionInfoText.text = conditionPrice.ToString ();
        // This loop reads keys 0 through Count-1, so a dictionary whose keys are not exactly that
        // run throws KeyNotFoundException. It gathers the picks of every condition, this one
        // included.
        for (int i = 0; i < conditionsProductChoose.Count; i++) {
            allChoosenProductId.AddRange (conditionsProductChoose[i]);
        }

        bagScrollRect.setNewItemData = setBagList;
        bagScrollRect.totalCount = bagProductInfo.Count;
        bagScrollRect.RefillCells ();
    }

    void setButton () {
        confirmChooseButton.clickHandler = confirmChoose;
        closeElementUIButton.clickHandler = closeUI;
        closeElementUIButton.isCancel = true;
    }

    void setBagList (GameObject obj, int index) {
        BagProduct product = obj.GetComponent<BagProduct> ();
        product.exchangeElementUI = this;
        product.setExchangeCartProductInfo (bagProductInfo[index]);

    }

    void confirmChoose () {

        if (checkCompleteAndSetUI != null) {
            // Only an exact match counts as complete; fewer or more picks are passed with false.
            // With no callback set, the window still closes.
            if (newProductChooseIds.Count == conditionNeedCount) {
                checkCompleteAndSetUI (newProductChooseIds, true);
            } else {
                checkCompleteAndSetUI (newProductChooseIds, false);
            }
        }
        closeUI ();
    }

    void closeUI () {
        Destroy (gameObject);
    }
}
