/*
 * Creates a confirm-occupation dialog from a prefab under the "UIBound" object on first access and
 * hands it out as a shared instance. After getting Instance, the caller must call Init to wire the
 * buttons and choose between the pass panel and the coin panel. Confirming or cancelling destroys
 * the dialog, and the next Instance access builds a new one.
 */
using UnityEngine;
using UnityEngine.UI;

public class OccupiedScreenInstantiate : MonoBehaviour
{
    static OccupiedScreenInstantiate instance = null;
    public ButtonBase buttonConfirm, buttonCancel;
    public RectTransform occupiedItemPanel, occupiedCoinPanel;
    public Text txtOwnItem, txtCostCoin;
    /// <summary>
    /// Coin price shown in the coin panel when the player owns no passes.
    /// </summary>
    int OccupiedItemCost = 123456;

    public static OccupiedScreenInstantiate Instance
    {
        get
        {
            // Unity's bool test on objects treats a destroyed instance as false, so after closeUI
            // this branch instantiates a fresh panel.
            if (!instance)
            {
                GameObject go = GameObject.Find("UIBound");
                GameObject panelObj = (GameObject)Instantiate(Resources.Load("Prefabs/OccupiedPanel"));
                panelObj.transform.SetParent(go.transform,false);
                instance = panelObj.GetComponent<OccupiedScreenInstantiate>();
            }
            return instance;
        }
    }
    public void Init()
    {
        if (buttonConfirm != null)
        {
            buttonConfirm.clickHandler = ConfirmOccupied;
        }        

        if (buttonCancel != null)
        {
            buttonCancel.clickHandler = closeUI;
        }

        // One or more owned passes shows the pass count; zero or fewer shows the coin panel with
        // OccupiedItemCost as the price.
        if (DataStore.player.OccupiedItem > 0)
        {
            occupiedItemPanel.gameObject.SetActive(true);
            occupiedCoinPanel.gameObject.SetActive(false);
            txtOwnItem.text = DataStore.player.OccupiedItem.ToString();
        }
        else
        {
            occupiedCoinPanel.gameObject.SetActive(true);
            occupiedItemPanel.gameObject.SetActive(false);
            txtCostCoin.text = OccupiedItemCost.ToString();
        }
    }

    public void ConfirmOccupied()
    {
        closeUI();
    }

    public void closeUI()
    {
        // Destroys the whole panel object, which makes the static instance read as destroyed on
        // the next access.
        Destroy(this.gameObject);
    }

}
