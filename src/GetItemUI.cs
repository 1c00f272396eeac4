/*
 * A popup that announces a reward. The Instance getter loads the prefab under the UIBound object
 * on first use. showUI picks a currency sprite or a remote image from the product code and points
 * confirm either at closeUI or at a coin-fly animation that ends in closeUI. closeUI hides the
 * popup without destroying it, so the instance is reused; OnDestroy clears the static so that a
 * later access recreates it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GetItemUI : MonoBehaviour
{
    private static GetItemUI instance = null;

    public UrlImage urlItemImage;
    public Image currencyImageObj;
    public Sprite[] currencySprite;
    public Text textMessage;
    public ButtonBase buttonConfirm;
    private string selfProduct;

    [HideInInspector]
    Action onUiClose;
    GameObject uiObj;

    public static GetItemUI Instance
    {
        get
        {
            if (null == instance)
            {
                GameObject prefab = Resources.Load("NewUIPrefabs/GetItemUI") as GameObject;
                Transform uibound = GameObject.Find("UIBound").transform;
                GameObject obj = Util.createGameObjWithPrefab(prefab, uibound);
                instance = obj.GetComponent<GetItemUI>();
                instance.uiObj = obj;
            }
            return instance;
        }
    }

    void Awake()
    {
        buttonConfirm.clickHandler = closeUI;
    }


    private void OnDestroy()
    {
        instance = null;
    }

    int originCoin = 0;
    int coinCount = 0;

    /// <summary>
    /// Product "0" uses currencySprite[0] with the coin label, "1" uses currencySprite[1] with the
    /// points label, and any other code shows imageUrl with the trimmed name, so product "0" with
    /// quantity 5 reads as the coin name "x 5". Each call replaces the confirm handler chosen by
    /// the previous popup.
    /// </summary>
    public void showUI(string name, int quantity, string imageUrl, string product, Action closeCallback = null, bool flyCoin = false, int originCoin = 0)
    {
        onUiClose = closeCallback;
        this.originCoin = originCoin;
        coinCount = quantity;
        if (flyCoin)
        {
            buttonConfirm.clickHandler = flyCoinEvent;
        }
        else
        {
            buttonConfirm.clickHandler = closeUI;
        }

        AudioManager.Instance.playOnce(AudioManager.Instance.Get);
        uiObj.SetActive(true);
        selfProduct = product;
        if (product == "0" || product == "1")
        {
            currencyImageObj.gameObject.SetActive(true);
            urlItemImage.gameObject.SetActive(false);
            if (product == "0")
            {
                currencyImageObj.sprite = currencySprite[0];
            }
            else
            {
                currencyImageObj.sprite = currencySprite[1];
            }
        }
        else
        {
            currencyImageObj.gameObject.SetActive(false);
        }
        if(product == "0")
        {
            textMessage.text = string.Format("{0} x {1}", LanguageService.Instance.getFromFile("COIN_NAME", "抓抓币"), quantity);
        }
        else if(product == "1")
        {
            textMessage.text = string.Format("{0} x {1}", LanguageService.Instance.getFromFile("INTEGRAL_NAME", "积分"), quantity);
        }
        else
        {
            urlItemImage.gameObject.SetActive(true);
            TaskExtensions.forget(urlItemImage.setUrl(imageUrl, true));
            textMessage.text = string.Format("{0} x {1}", Util.trimNewLine(name), quantity);
        }
        
    }

    void flyCoinEvent()
    {
        // Confirm stays disabled until every coin has landed, so a second press cannot emit again;
        // onAllFinish then re-enables it and closes the popup.
        buttonConfirm.enabled = false;
        CoinFly.Instance.setPos(currencyImageObj.transform.position, TopBarManager.Instance.currentLayerCoinGO.transform.position);
        CoinFly.Instance.setBufCoin(originCoin, coinCount);
        CoinFly.Instance.onAllFinish = delegate (CoinFly i)
        {
            buttonConfirm.enabled = true;
            closeUI();
        };
        CoinFly.Instance.Emit();
    }

    void closeUI()
    {
        // Currency is refreshed before the close callback runs, so the top bar is already updated
        // when the callback is invoked.
        TopBarManager.Instance.updateCurrency();
        if (null != onUiClose)
        {
            onUiClose();
        }
        uiObj.SetActive(false);
    }
}
