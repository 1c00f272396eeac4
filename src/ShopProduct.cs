/*
 * Fills one product row in a Unity UI and toggles its selection, either in a shop cart or on an
 * exchange screen. setCartInfo and setExpireProduct copy a ShopProductInfo into the labels and
 * icon; only setCartInfo wires the click handler, choosing shop mode if shop is set, otherwise
 * swop mode. In shop mode, SelectProduct flips the selection, updates the shop's counter and cart
 * id list, then asks the server for shipping data and updates the shop's fee and flag controls. In
 * swop mode, swopSelectProduct enforces the per-condition limit and a price-gap warning, and
 * confirmChoose repeats the selection steps without those checks; both then call
 * swop.onSelectedChange.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class ShopProduct : MonoBehaviour
{
    public UrlImage urlImage;

    public Text ProductNameText;
    public Text ProductValueText;
    public Text ProductLimitTime;

    public Text ProductSendPlace;

    public ButtonBase ProductSelect;
    
    public Image ProductBg;
    public Image TickIcon;

    public GameObject timeObject;

    public BarMessage barMessage;

    public string ShopProductID;


    public string imageURL;
	public ShopUI shop;

    //换购值添加
    public SwopProduct swop;
    /// <summary>
    /// Index into swop.conditionInfo for the condition this row fills; it is also copied into
    /// productInfo.selectBy, and every swop path indexes with it, so it must be in range.
    /// </summary>
    public int chosenBy;
    //换购值添加
    public ShopProductInfo productInfo;
    public GameObject NotAccessibleCovor;

    public void setCartInfo(ShopProductInfo info)
    {
                productInfo = info;
        // expireTime is read as Unix milliseconds in UTC and converted to local time, so that
        // subtracting DateTime.Now gives the real time left.
        DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(info.expireTime);
        dt = dt.ToLocalTime();
        DateTime now = DateTime.Now;
        ProductNameText.text = info.name;
        ProductValueText.text = string.Format("{0:N0}", info.price);
        ShopProductID = info.cart_id;

        imageURL = productInfo.icon;
        urlImage.setUrl(imageURL);

        // The branches show only the largest whole unit left. For 1 day 3 hours it shows "1" plus
        // the day word; for 5 hours 20 minutes, "5" plus the hour word; for 45 seconds, "45" plus
        // the second word. If expiry has passed by 30 seconds, Seconds is -30 and the text becomes
        // "ErrorTime".
        if ((dt - now).Days >= 1)
        {
            ProductLimitTime.text = (dt - now).Days + LanguageService.Instance.getFromFile("SWOP_PRODUCT_DAY", "天");
        }
        else if ((dt - now).Days <= 0 && (dt - now).Hours >= 1)
        {
            ProductLimitTime.text = (dt - now).Hours + LanguageService.Instance.getFromFile("SWOP_PRODUCT_HOUR", "小时");
        }
        else if ((dt - now).Hours <= 0 && (dt - now).Minutes >= 1)
        {
            ProductLimitTime.text = (dt - now).Minutes + LanguageService.Instance.getFromFile("SWOP_PRODUCT_MINUTE", "分钟");
        }
        else if ((dt - now).Minutes <= 0 && (dt - now).Seconds >= 0)
        {
            ProductLimitTime.text = (dt - now).Seconds + LanguageService.Instance.getFromFile("SWOP_PRODUCT_SECOND", "秒");
        }
        else
        {
            ProductLimitTime.text = "ErrorTime";
        }


        ProductSendPlace.text = LanguageService.Instance.getFromFile("SHOP_PRODUCT_SEND_PLACE", "出货地:") + " " + info.address;

        // A selected row gets the pale yellow background, the tick and the cover object.
        if (info.isSelect)
        {
            ProductBg.color = new Color(255 / 255f, 238 / 255f, 143 / 255f);
            TickIcon.enabled = true;
            NotAccessibleCovor.SetActive(true);

        }
        else
        {
            ProductBg.color = Color.white;
            TickIcon.enabled = false;
            NotAccessibleCovor.SetActive(false);

        }
		//setActive会走awake和onenable。
        //换购值添加

        ProductSelect.isSpecial = true;
        // Shop mode is checked first, and there the cover is hidden even when isSelect turned it
        // on above. If neither shop nor swop is set, clickHandler is left unchanged.
        if (shop != null)
        {
            NotAccessibleCovor.gameObject.SetActive(false);
            ProductSelect.clickHandler = SelectProduct;
        }
        else if (swop != null)
        {
            ProductSelect.clickHandler = swopSelectProduct;
        }
    }
    /// <summary>
    /// Fills the same fields as setCartInfo but hides the time label and timeObject, always shows
    /// the unselected look and assigns no click handler.
    /// </summary>
    public void setExpireProduct(ShopProductInfo info)
    {
        productInfo = info;
        ProductNameText.text = info.name;
        ProductValueText.text = string.Format("{0:N0}", info.price);
        ProductSendPlace.text = LanguageService.Instance.getFromFile("SHOP_PRODUCT_SEND_PLACE", "出货地:") + " " + info.address;
        ShopProductID = info.cart_id;

        imageURL = productInfo.icon;
        urlImage.setUrl(imageURL);

        ProductLimitTime.gameObject.SetActive(false);

        ProductBg.color = Color.white;
        TickIcon.enabled = false;
        NotAccessibleCovor.SetActive(false);
        timeObject.SetActive(false);

    }

    /// <summary>
    /// Local state and shop counters change first, before the server call. The fee UI is only
    /// updated after the await, when the call returns.
    /// </summary>
    private async void SelectProduct()
    {
        if (productInfo.isSelect)
        {
            //注意Y
            shop.SelectProductNum--;
            shop.SelectProductNumText1.text = shop.SelectProductNum.ToString();
            shop.SelectProductNumText2.text = shop.SelectProductNum.ToString();
            shop.cartId.Remove(ShopProductID);
            ProductBg.color = Color.white;
            TickIcon.enabled = false;
            AudioManager.Instance.playOnce(AudioManager.Instance.Cancel);
            productInfo.isSelect = false;
        }
        else
        {
            //注意Y
            shop.SelectProductNum++;
            shop.SelectProductNumText1.text = shop.SelectProductNum.ToString();
            shop.SelectProductNumText2.text = shop.SelectProductNum.ToString();
            shop.cartId.Add(ShopProductID);
            ProductBg.color = new Color(255 / 255f, 238 / 255f, 143 / 255f);
            TickIcon.enabled = true;
            AudioManager.Instance.playOnce(AudioManager.Instance.Click);
            productInfo.isSelect = true;
        }
        Canvas.ForceUpdateCanvases();
        // Sends every cart id now selected, plus the shop's city. Item1 is the shipping price, and
        // -1 skips the price UI block. Item2 is read as bit flags, and an Item3 of 1 selects the
        // branch with no visible shipping price.
        var shipping = await ServerProxy.getShippingPrice(Util.toArray<string>(shop.cartId), shop.city);
        //显示运费，紧急通讯费

        if (shipping.Item1 != -1) {
            //紧急通讯费开启后 运费并没有显示，只显示紧急通讯费
            if (shipping.Item3 == 1) {
                // In this branch the money texts replace the price and coin icons, shopActivity is
                // turned on, activeReason becomes 1 and Frieght becomes 0.
                shop.moneyText.gameObject.SetActive (true);
                shop.monetTextInSend.gameObject.SetActive (true);
                shop.shippingPriceText.gameObject.SetActive (false);
                shop.shippingPriceInSendText.gameObject.SetActive (false);
                shop.coinImg.gameObject.SetActive (false);
                shop.showSendCoinImg.gameObject.SetActive (false);
                shop.shopActivity.isOn = true;
                shop.activeReason = 1;
                shop.Frieght = 0;
            } else {
                shop.shippingPriceText.gameObject.SetActive (true);
                shop.shippingPriceInSendText.gameObject.SetActive (true);
                shop.coinImg.gameObject.SetActive (true);
                shop.showSendCoinImg.gameObject.SetActive (true);
                shop.shippingPriceText.text = string.Format ("{0:N0}", shipping.Item1);
                shop.shippingPriceInSendText.text = string.Format ("{0:N0}", shipping.Item1);
                shop.moneyText.gameObject.SetActive (false);
                shop.monetTextInSend.gameObject.SetActive (false);
                // The price turns red when the player's coins are fewer than the shipping price,
                // for example 800 coins against a fee of 1,000.
                if (DataStore.player.coin < shipping.Item1)
                {
                    shop.shippingPriceText.color = new Color(255f/255,0,0);
                }
                else
                {
                    shop.shippingPriceText.color = new Color(255f/255,255f/255,255f/255);
                }
                shop.shopActivity.isOn = false;
                shop.activeReason = 0;
                shop.Frieght = shipping.Item1;
            }
        }

        // This block runs even when Item1 is -1. Any nonzero Item2 turns needMoreBox on. Bits 0, 1
        // and 2 drive tooBig, tooHeavy and differentWay, which on little-endian platforms are the
        // low bits of the value. For example, 5 (binary 101) turns on tooBig and differentWay and
        // leaves tooHeavy off.
        byte[] bytes=BitConverter.GetBytes(shipping.Item2);
        System.Collections.BitArray bitArray=new System.Collections.BitArray(bytes);
        if (shipping.Item2 == 0) {
            shop.needMoreBox.isOn = false;
        } else {
            shop.needMoreBox.isOn = true;
        }
        shop.tooBig.isOn=bitArray[0];
        shop.tooHeavy.isOn=bitArray[1];
        shop.differentWay.isOn=bitArray[2];
    }

    /// <summary>
    /// Deselects, or tries to select, this row for condition chosenBy. Every path ends in
    /// onSelectedChange, including the full-condition warning.
    /// </summary>
    public void swopSelectProduct() {
        //已经选择   取消选择
        if (productInfo.isSelect)
        {
            ProductBg.color = Color.white;
            TickIcon.enabled = false;
            AudioManager.Instance.playOnce(AudioManager.Instance.Cancel);
            productInfo.isSelect = false;
            swop.conditionInfo[chosenBy].conditionChoose.Remove(this);
            swop.resultInfo.sendId.Remove(ShopProductID);
            productInfo.selectBy = -1;
            // Each call flips whether this row is in shopProductChoose, so the list holds rows
            // whose membership has been toggled an odd number of times.
            if (swop.shopProductChoose.Contains(this))
            {
                swop.shopProductChoose.Remove(this);
            }
            else
            {
                swop.shopProductChoose.Add(this);
            }

		}
        //没有选择
        else
        {
            //=可选[0]件 选择数量已满
            if (swop.conditionInfo[chosenBy].conditionChoose.Count == swop.conditionInfo[chosenBy].num)
            {
                swop.swopUI.openSwopFullWarning();
            }
            else
            {
                if (!Preferences.notShowExchangeOver)
                {
                    //大于300大洋
                    if (productInfo.price - swop.conditionInfo[chosenBy].price >= 300)
                    {
                        swop.swopUI.nowChooseProduct = this;
                        swop.swopUI.openSwopExchangeWarning();
                    }
                    else
                    {
                        ProductBg.color = new Color(255 / 255f, 238 / 255f, 143 / 255f);
                        TickIcon.enabled = true;
                        AudioManager.Instance.playOnce(AudioManager.Instance.Click);
                        productInfo.isSelect = true;
                        productInfo.selectBy = chosenBy;
                        swop.conditionInfo[chosenBy].conditionChoose.Add(this);
                        swop.resultInfo.sendId.Add(ShopProductID);
                        if (swop.shopProductChoose.Contains(this))
                        {
                            swop.shopProductChoose.Remove(this);
                        }
                        else
                        {
                            swop.shopProductChoose.Add(this);
                        }

                    }
                }
                else
                {
                    // With the warning preference switched off, the row is selected whatever the
                    // price gap.
                    ProductBg.color = new Color(255 / 255f, 238 / 255f, 143 / 255f);
                    TickIcon.enabled = true;
                    AudioManager.Instance.playOnce(AudioManager.Instance.Click);
                    productInfo.isSelect = true;
                    productInfo.selectBy = chosenBy;
                    swop.conditionInfo[chosenBy].conditionChoose.Add(this);
                    swop.resultInfo.sendId.Add(ShopProductID);
                    if (swop.shopProductChoose.Contains(this))
                    {
                        swop.shopProductChoose.Remove(this);
                    }
                    else
                    {
                        swop.shopProductChoose.Add(this);
                    }

                }
            }

        }
        //刷新VIP条件物品       缺少的优惠杯数    进度条已经剩余的VIP条件物品显示
        swop.onSelectedChange();
    }
    /// <summary>
    /// Applies the swop selection with no limit or price check and no sound, so the caller must
    /// already have checked the conditionChoose count against num; otherwise the condition can
    /// exceed its limit.
    /// </summary>
    public void confirmChoose()
    {
        ProductBg.color = new Color(255 / 255f, 238 / 255f, 143 / 255f);
        TickIcon.enabled = true;
        productInfo.isSelect = true;
        productInfo.selectBy = chosenBy;
        swop.conditionInfo[chosenBy].conditionChoose.Add(this);
        swop.resultInfo.sendId.Add(ShopProductID);
        if (swop.shopProductChoose.Contains(this))
        {
            swop.shopProductChoose.Remove(this);
        }
        else
        {
            swop.shopProductChoose.Add(this);
        }
        swop.onSelectedChange();
    }

}
