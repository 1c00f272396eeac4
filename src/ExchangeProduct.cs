/*
 * Displays one exchange card. setExchangeProduct stores the product, its condition array and the
 * shared bag list, then fills the image, name, condition slots, remaining stock and expiry time in
 * that order. When the product has an expiry, Update redraws the countdown each frame; once the
 * time passes, it closes this product's open detail panel and calls exchangeSuccessAction so the
 * page reloads. The info button opens the detail panel and registers it on the page, where Update
 * and closeInfoUI look for it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class ExchangeProduct : MonoBehaviour {
    [Header ("ButtonBase")]
    public ButtonBase exchangeRewardInfoButton;
    [Header ("UIImage")]
    public UrlImage exchangeRewardImg;
    public Image currencyImg;
    public Sprite[] currencySprite;
    public Image[] conditionLittleImg;
    public Sprite[] conditionLittleSprite;
    public Image ribbonImg;
    [Header ("UIText")]
    public Text exchangeProductNameText;
    public Text exchangeTimeText;
    public Text exchangeRewardRemainText;
    public Text[] exchangeConditionTextGroup;
    public Text commonExchangeText;
    [Header ("Info")]
    private ExchangeProductInfo productInfo;
    private ExchangeConditionInfo[] conditionInfos;
    private List<CartProductInfo> playerBagInfo;
    /// <summary>
    /// Set by setExchangeTime when the product has an expiry; Update does nothing while it is
    /// false.
    /// </summary>
    bool startCountTime;
    [Header ("GameObject")]
    public GameObject productInfoUI;
    public Transform root;
    public ExchangePageUI pageUI;
    [Header ("Action")]
    public Action closeExchangeAction;
    public Action exchangeSuccessAction;
    public Action productExpireAction;

    public void setExchangeProduct (ExchangeProductInfo exchangeProductInfo, ExchangeConditionInfo[] exchangeConditioninfo, List<CartProductInfo> playerBag) {
        productInfo = exchangeProductInfo;
        conditionInfos = exchangeConditioninfo;
        playerBagInfo = playerBag;
        setUIInit ();
        setButtons ();
        setRewardRemain ();
        setExchangeTime ();

    }

    void Start(){
        // Start runs after the page has already called setExchangeProduct on the new card, so root
        // ends up as the object named UIBound, replacing the transform the page assigned. The
        // detail panel is created under it.
        root=GameObject.Find ("UIBound").transform;
    }

    void Update () {
        if (startCountTime) {
            // expireTime is divided by 1000 before comparing with DataStore.serverTime; at a
            // difference of exactly zero the countdown is still drawn.
            if (productInfo.expireTime / 1000 - DataStore.serverTime < 0) {
                // 展開詳情時剛好到期
                if (null != pageUI.productInfoUI) {
                    if (pageUI.productInfoUI.exchangeProductId == productInfo.id) {
                        Destroy (pageUI.productInfoUI.gameObject);
                        pageUI.productInfoUI = null;
                        SysInfoManager.Instance.showMsgBox (LanguageService.Instance.getFromFile ("SWOP_PRODUCT_EXPIRE", "选择的商品已经过期")).forget ();
                    } else {
                        // An open detail panel for another product holds back the expiry handling:
                        // startCountTime stays true and the check repeats each frame until that
                        // panel is cleared.
                        return;
                    }
                }
                // 時間到，列表刷新
                startCountTime = false;
                // The page sets this to refreshExchangeProductList, whose reload leaves expired
                // entries out.
                if (exchangeSuccessAction != null) {
                    exchangeSuccessAction ();
                }
            } else {
                exchangeTimeText.text = Util.calculateRemainTime ((long) (productInfo.expireTime / 1000));
            }
        }
    }

    void setUIInit () {
        // Currency rewards show a local sprite chosen by productId 0 or 1, and other ids leave the
        // sprite unchanged. Every other type loads its icon from a URL.
        if (productInfo.changeType == Packet.ChangeType.CURRENCY) {
            currencyImg.gameObject.SetActive (true);
            exchangeRewardImg.gameObject.SetActive (false);
            if (productInfo.productId == "0") {
                currencyImg.sprite = currencySprite[0];
            } else if (productInfo.productId == "1") {
                currencyImg.sprite = currencySprite[1];
            }
        } else {
            currencyImg.gameObject.SetActive (false);
            exchangeRewardImg.gameObject.SetActive (true);
            exchangeRewardImg.setUrl (productInfo.icon).forget ();
        }

        if (ribbonImg != null) {
            if (productInfo.tag) {
                ribbonImg.gameObject.SetActive (true);
            } else {
                ribbonImg.gameObject.SetActive (false);
            }
        }

        // N0 adds group separators and no decimals, so a quantity of 12345 reads 12,345 under an
        // English culture. Ordinary items show a count only when it is above 1.
        if (productInfo.productId == "0") {
            exchangeProductNameText.text = LanguageService.Instance.getFromFile ("COIN_NAME", "抓抓币") + "x" + string.Format ("{0:N0}", productInfo.quantity);
        } else if (productInfo.productId == "1") {
            exchangeProductNameText.text = LanguageService.Instance.getFromFile ("INTEGRAL_NAME", "积分") + "x" + string.Format ("{0:N0}", productInfo.quantity);
        } else if (productInfo.quantity > 1) {
            exchangeProductNameText.text = Util.trimNewLine (productInfo.name) + "x" + string.Format ("{0:N0}", productInfo.quantity);
        } else {
            exchangeProductNameText.text = Util.trimNewLine (productInfo.name);
        }

        if (productInfo.tag) {
            // Slot i of conditionLittleImg and exchangeConditionTextGroup shows condition i, so
            // those arrays need at least as many elements as conditionInfos. A num of 0 hides the
            // slot.
            for (int i = 0; i < conditionInfos.Length; i++) {
                // The pick list of each condition is reset every time the card is set up.
                conditionInfos[i].conditionChoose = new List<string> ();
                conditionInfos[i].conditionChoose.Clear ();
                if (conditionInfos[i].num != 0) {
                    conditionLittleImg[i].gameObject.SetActive (true);
                    exchangeConditionTextGroup[i].gameObject.SetActive (true);
                    if (conditionInfos[i].product != null) {
                        exchangeConditionTextGroup[i].gameObject.SetActive (true);
                        //獨立兌換
                        if (conditionInfos[i].product == "0") {
                            //抓抓幣
                            conditionLittleImg[i].sprite = conditionLittleSprite[0];
                            exchangeConditionTextGroup[i].text = string.Format ("{0:N0}", conditionInfos[i].num) + LanguageService.Instance.getFromFile ("COIN_NAME", "抓抓币");
                        } else if (conditionInfos[i].product == "1") {
                            //積分
                            conditionLittleImg[i].sprite = conditionLittleSprite[1];
                            exchangeConditionTextGroup[i].text = string.Format ("{0:N0}", conditionInfos[i].num) + LanguageService.Instance.getFromFile ("INTEGRAL_NAME", "积分");
                        } else {
                            int containCount = 0;
                            for (int j = 0; j < playerBagInfo.Count; j++) {
                                // A bag item matches when the first 7 characters of its productId
                                // equal the condition's product, so each bag productId needs at
                                // least 7 characters. Counting stops at num, so with num 3 and
                                // five matches the slot reads (3/3).
                                if (conditionInfos[i].product == playerBagInfo[j].productId.Substring (0, 7)) {
                                    containCount++;
                                    if (containCount == conditionInfos[i].num) break;
                                }
                            }
                            conditionLittleImg[i].sprite = conditionLittleSprite[2];
                            exchangeConditionTextGroup[i].text = Util.trimNewLine (conditionInfos[i].name) + "(" + containCount + "/" + conditionInfos[i].num + ")";
                        }
                    } else {
                        // With no product id, the slot shows the condition's price and num between
                        // the currency name and the localized price-product label.
                        conditionLittleImg[i].sprite = conditionLittleSprite[3];
                        exchangeConditionTextGroup[i].text = LanguageService.Instance.getFromFile ("COIN_NAME", "抓抓币") + conditionInfos[i].price + LanguageService.Instance.getFromFile ("SWOP_SPECIFY_PRICE_PRODUCT", "以上商品") + "x" + conditionInfos[i].num;
                    }
                } else {
                    conditionLittleImg[i].gameObject.SetActive (false);
                    exchangeConditionTextGroup[i].gameObject.SetActive (false);
                }
            }
        } else {
            // Untagged cards show only the first condition's num, so the array must hold at least
            // one element.
            commonExchangeText.text = string.Format ("{0:N0}", conditionInfos[0].num) + LanguageService.Instance.getFromFile ("INTEGRAL_NAME", "积分");
        }
    }

    void setButtons () {
        exchangeRewardInfoButton.clickHandler = showRewardInfo;
    }

    void setRewardRemain () {
        // A negative over hides the remaining stock, while zero is still shown.
        if (productInfo.over < 0) {
            exchangeRewardRemainText.gameObject.SetActive (false);
        } else {
            exchangeRewardRemainText.gameObject.SetActive (true);
            exchangeRewardRemainText.text = LanguageService.Instance.getFromFile ("SWOP_PRODUCT_REMAIN_TEXT", "剩余") + string.Format ("{0:N0}", productInfo.over);
        }
    }

    void setExchangeTime () {
        // isBlack 1 draws the time in dark grey and any other value in white.
        if (productInfo.expireTime != 0) {
            exchangeTimeText.gameObject.SetActive (true);
            exchangeTimeText.text = Util.calculateRemainTime ((long) (productInfo.expireTime / 1000));
            if (productInfo.isBlack == 1) {
                exchangeTimeText.color = new Color (0.306f, 0.306f, 0.306f, 1);
            } else {
                exchangeTimeText.color = new Color (255 / 255f, 255 / 255f, 255 / 255f, 1);
            }
            startCountTime = true;
        } else {
            exchangeTimeText.gameObject.SetActive (false);
        }
    }

    void showRewardInfo () {
        // The panel is stored on the page so Update on any card can find and close it. closeInfoUI
        // clears it again, and exchangeAction reloads the whole page.
        pageUI.productInfoUI = Util.createGameObjWithPrefab (productInfoUI, root).GetComponent<ExchangeProductInfoUI> ();
        pageUI.productInfoUI.root = root;
        pageUI.productInfoUI.closeInfoUIAction = closeInfoUI;
        pageUI.productInfoUI.exchangeAction = refreshExchange;
        pageUI.productInfoUI.setExchangeProduct (productInfo, conditionInfos, playerBagInfo);
    }

    void closeInfoUI () {
        pageUI.productInfoUI = null;
    }

    void refreshExchange () {
        pageUI.refreshExchangeProductList ();
    }
}
