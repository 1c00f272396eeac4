/*
 * Renders one wheel slot and holds the server data for it. setSpinItemData turns on only the views
 * for the slot's kind and fills them, and the game switches the slot's animator on to flash it
 * when won.
 */
using MessagePack;
using UnityEngine;
using UnityEngine.UI;

public class BonusSpinItem : MonoBehaviour {

    public Text quantityText;
    public GameObject coinImage;

    public UrlImage productImage;
    public Text productText;
    
    public Image integralImage;

    /// <summary>
    /// A kind outside the four cases leaves the views as they were, and null data throws before any
    /// view changes.
    /// </summary>
    public void setSpinItemData(BonusSpinItemData data) {
        switch (data.kind) {
            case BONUS_SPIN_ITEM_KIND.FREE_COIN:
                quantityText.gameObject.SetActive(true);
                coinImage.SetActive(true);
                quantityText.text = data.quantity.ToString();
                productImage.gameObject.SetActive(false);
                productText.gameObject.SetActive(false);
                integralImage.gameObject.SetActive(false);
                break;
            case BONUS_SPIN_ITEM_KIND.PRODUCT:                
                quantityText.gameObject.SetActive(false);
                coinImage.SetActive(false);
                productImage.gameObject.SetActive(true);
                // The icon load isn't awaited, so the slot can show before the image arrives.
                productImage.setUrl(data.icon, true).forget();
                productText.gameObject.SetActive(false);
                integralImage.gameObject.SetActive(false);
                break;
            case BONUS_SPIN_ITEM_KIND.PRODUCT_NO_PIC:
                quantityText.gameObject.SetActive(false);
                coinImage.SetActive(false);
                productImage.gameObject.SetActive(false);
                productText.gameObject.SetActive(true);
                integralImage.gameObject.SetActive(false);
                string txt = Util.trimNewLine(data.name);
                productText.text = Util.TextChangeVertical(txt,5);
                break;
            case BONUS_SPIN_ITEM_KIND.FREE_INTEGRAL:
                quantityText.gameObject.SetActive(true);
                coinImage.SetActive(false);
                quantityText.text = data.quantity.ToString();
                productImage.gameObject.SetActive(false);
                productText.gameObject.SetActive(false);
                integralImage.gameObject.SetActive(true);
                break;
        }
    }

    public void showGotEffect(bool show) {
        // Turning the Animator component off leaves the slot in whatever pose the flash had
        // reached.
        GetComponent<Animator>().enabled = show;
    }
}

/// <summary>
/// With keys taken from member names, the serialized map uses these field names, so renaming a
/// field changes what is read.
/// </summary>
[MessagePackObject(true)]
public class BonusSpinItemData
{
    public BONUS_SPIN_ITEM_KIND kind;
    public string name;
    public int quantity;
    public string icon;
}
