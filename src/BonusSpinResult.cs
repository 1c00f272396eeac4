/*
 * Shows the won prize and closes the bonus game. setResultData records the kind and award type and
 * fills the panel. onConfirm is reached by either button, or by a timer three seconds after the
 * panel appears. It fires the sequencer's bonusGame trigger, follows up according to the kind, and
 * deactivates the wheel through BonusSpinGame.Instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class BonusSpinResult : MonoBehaviour {

    public GameObject coinImage;

    public UrlImage productImage;
    public Text resultText;

    public GameObject integralImage;

    public ButtonBase btnConfirm;
    public ButtonBase btnTable;

    private BONUS_SPIN_ITEM_KIND targetKind;
    private int awardType;

    void Awake()
    {
        btnConfirm.clickHandler = this.onConfirm;
        btnTable.clickHandler = this.onConfirm;
    }

    /// <summary>
    /// The countdown restarts each time the panel becomes active, so it is timed from showResult.
    /// </summary>
    void OnEnable()
    {
        autoConfirmCountdown();
    }

    #region Auto confirm
    void autoConfirmCountdown()
    {
        StartCoroutine(autoConfirm());
    }

    IEnumerator autoConfirm()
    {
        yield return new WaitForSeconds(3.0f);
        onConfirm();
    }
    #endregion

    /// <summary>
    /// Text reads as name, then "x", then quantity; 50 coins shows the coin name followed by "x
    /// 50".
    /// </summary>
    public void setResultData(BonusSpinItemData data, int awardType) {
        this.targetKind = data.kind;
        this.awardType = awardType;
        switch (data.kind) {
            case BONUS_SPIN_ITEM_KIND.FREE_COIN:
                coinImage.SetActive(true);
                integralImage.SetActive(false);
                productImage.gameObject.SetActive(false);
                resultText.text = string.Format("{0} x {1}", LanguageService.Instance.getFromFile("COIN_NAME", "抓抓币"), data.quantity);
                break;
            case BONUS_SPIN_ITEM_KIND.PRODUCT:
            case BONUS_SPIN_ITEM_KIND.PRODUCT_NO_PIC:
                coinImage.SetActive(false);
                integralImage.SetActive(false);
                // Only this branch shows productImage; the coin and point branches hide it.
                productImage.gameObject.SetActive(true);
                productImage.setUrl(data.icon, true).forget();
                resultText.text = string.Format("{0} x {1}", Util.trimNewLine(data.name), data.quantity);
                break;
            case BONUS_SPIN_ITEM_KIND.FREE_INTEGRAL:
                coinImage.SetActive(false);
                integralImage.SetActive(true);
                productImage.gameObject.SetActive(false);
                resultText.text = string.Format("{0} x {1}", LanguageService.Instance.getFromFile("INTEGRAL_NAME", "积分"), data.quantity);
                break;
        }
    }

    /// <summary>
    /// Coins refresh the top bar balance and products show where the prize went; points get nothing
    /// beyond the trigger.
    /// </summary>
    void onConfirm() {
        GameClowLogic.Instance.sequencer.SetTrigger("bonusGame");
        switch (targetKind) {
            case BONUS_SPIN_ITEM_KIND.FREE_COIN:
                TopBarManager.Instance.updateCurrency();
                break;
            case BONUS_SPIN_ITEM_KIND.PRODUCT:
            case BONUS_SPIN_ITEM_KIND.PRODUCT_NO_PIC:
                // Award type 1 shows the message keyed for the mailbox, and any other value shows
                // the backpack one.
                if (awardType == 1)
                {
                    SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("SWOP_SUCCESS_SEND_TO_MAIL", "奖品已寄送至收件箱->特殊奖励")).forget();
                }
                else {
                    SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("SIGN_IN_PRODUCT_NEW", "奖品已放入我的背包")).forget();
                }
                break;
        }
        BonusSpinGame.Instance.gameObject.SetActive(false);
    }
}
