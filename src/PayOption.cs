/*
 * A payment-choice button that shows the icon for its pay-way code and sets its label and code in
 * init. init also hides the bonus message and ribbon. OnEnable reapplies the icon each time the
 * button is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 儲值按鈕
/// </summary>
public class PayOption : ButtonBase
{
    public byte option;
    public Image imagePayWayIcon;
    public Text bonusMsg;
    public GameObject bonusRibbon;

    [Header("Pay Way Sprites")]
    public Sprite spriteWX;
    public Sprite spriteJFB;
    public Sprite spriteCREDIT;

    private void OnEnable()
    {
        SetSprite();
    }

    public void init(byte option, string name)
    {
        GetComponentInChildren<Text>().text = name;
        this.option = option;

        SetSprite();

        bonusMsg.gameObject.SetActive(false);
        bonusRibbon.gameObject.SetActive(false);
    }

    private void SetSprite()
    {
        // Codes 0, 1 and 2 select the three sprites. Any other code leaves the current icon
        // unchanged.
        switch (option)
        {
            case 0:
                imagePayWayIcon.sprite = spriteWX;
                break;
            case 1:
                imagePayWayIcon.sprite = spriteJFB;
                break;
            case 2:
                imagePayWayIcon.sprite = spriteCREDIT;
                break;
        }
    }
}
