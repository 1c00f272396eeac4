/*
 * Lists expired cart items in a recycled scroll list, together with the currency amount they were
 * converted into. Callers set expireList, isCoin and exchangeCurrency before calling setUIInfo.
 * Both buttons close the panel, and closing calls LobbyMessage.nextMessage before destroying it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ExpireUI : MonoBehaviour {
    [Header("UIText")]
    public Text expireChangeNum;
    [Header("UIImage")]
    public Image currencyImg;
    public Sprite[] currencySprite;
    [Header("ButtonBase")]
    public ButtonBase closeExpireUI;
    public ButtonBase confirmExpireUI;
    [Header("Scroll")]
    public LoopVerticalScrollRect scrollRect;
    [Header("Info")]
    public List<CartProductInfo> expireList;
    public bool isCoin;
    public int exchangeCurrency;
    public void setUIInfo()
    {
        scrollRect.setNewItemData = setExpireItem;
        closeExpireUI.clickHandler = closeUI;
        confirmExpireUI.clickHandler = closeUI;
        // isCoin true shows sprite 0, otherwise sprite 1.
        if (isCoin)
        {
            currencyImg.sprite = currencySprite[0];
        }
        else
        {
            currencyImg.sprite = currencySprite[1];
        }
        expireChangeNum.text =string.Format("{0:N0}",exchangeCurrency);
        // The scroll list fills this many cells, and setExpireItem maps each cell index to
        // expireList[index].
        scrollRect.totalCount = expireList.Count;
        scrollRect.RefillCells();
    }
    private void setExpireItem(GameObject obj,int index)
    {
        BagProduct bagProduct = obj.GetComponent<BagProduct>();
        bagProduct.expireUI = this;
        bagProduct.setExpireProduct(expireList[index],isCoin);
    }
    private void closeUI()
    {
        LobbyMessage.nextMessage();
        Destroy(gameObject);
    }
}
