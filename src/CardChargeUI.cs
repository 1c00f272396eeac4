/*
 * Runs a pop-up where the player types a card password to charge coins. The lazily built singleton
 * lists the server's card point tiers as CardChargeHint rows when it is enabled, sends the
 * password on confirm, and plays the coin reward through GetItemUI. OnDestroy clears the static
 * instance and closing destroys the whole pop-up, so the next Instance access loads the prefab
 * again.
 */
using MessagePack;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// With true, MessagePack serializes these fields using their member names as keys.
/// </summary>
[MessagePackObject(true)]
public class CardChargeHintData
{
    public int point;
    public int coin;
    public int bonusCoin;
}

public class CardChargeHint : MonoBehaviour
{
    public Text textPoint;
    public Text textCoin;
    public Text textBonus;

    /// <summary>
    /// Writes the three numbers as plain integers; data is dereferenced, so it must not be null.
    /// </summary>
    public void setByData(CardChargeHintData data)
    {
        textPoint.text = data.point.ToString();
        textCoin.text = data.coin.ToString();
        textBonus.text = data.bonusCoin.ToString();
    }
}

public class CardChargeUI : MonoBehaviour
{
    private static CardChargeUI instance = null;
    
    [Header("Input Texts")] 
    public InputField inputPassword;
    
    [Header("Button")]
    public ButtonBase buttonConfirm;
    public ButtonBase buttonCancel;

    [Header("Transform")] 
    public Transform cardPointListRoot;

    [Header("Prefab")] 
    public GameObject cardChargeHintPrefab;

    private GameObject uiObj;

    public static CardChargeUI Instance
    {
        get
        {
            if (null == instance)
            {
                // Loads the prefab from Resources and parents it under the scene object named
                // UIBound, which must exist or the Find result throws on .transform.
                GameObject prefab = Resources.Load("NewUIPrefabs/PointCard/pop_Payment_card") as GameObject;
                Transform parentTransform = GameObject.Find("UIBound").transform;
                GameObject go = Util.createGameObjWithPrefab(prefab, parentTransform);
                instance = go.GetComponent<CardChargeUI>();
                instance.uiObj = go;
            }
            return instance;
        }
    }

    public void show()
    {
        
    }

    private void Awake()
    {
        buttonConfirm.clickHandler = onConfirmClick;
        buttonCancel.clickHandler = closeUI;
        buttonCancel.isCancel = true;
    }

    async void OnEnable()
    {
       
        // Runs each time the pop-up is enabled and adds one row per returned entry; a null
        // response adds nothing.
        var cardPointListData = await ServerProxy.getCardPointList();
        if (null != cardPointListData)
        {
            foreach (var data in cardPointListData)
            {
                addCardChargeHint(data);
            }
        }
    }

    void OnDestroy()
    {
        instance = null;
    }

    private void addCardChargeHint(CardChargeHintData data)
    {
        if (null != cardChargeHintPrefab)
        {
            var cardChargeHint = Util.createGameObjWithPrefab(cardChargeHintPrefab, cardPointListRoot);
            if (null != cardChargeHint)
            {
                CardChargeHint hint = cardChargeHint.GetComponent<CardChargeHint>();
                hint.setByData(data);
            }
        }
    }

    private async void onConfirmClick()
    {
        string payment = inputPassword.text;
        if (string.IsNullOrEmpty(payment))
        {
            return;
        }

        // The balance is read before the charge request so GetItemUI receives the pre-charge coin
        // count.
        int oldCoin = DataStore.player.coin;
        int cardCoin = await ServerProxy.cardCharge(payment);
        // A zero or negative result shows nothing and leaves the password in the field.
        if (cardCoin > 0)
        {
            GetItemUI.Instance.showUI(null, cardCoin, null, "0", onFlyCoinFinish, true, oldCoin);
        }
    }

    /// <summary>
    /// GetItemUI calls this when the coin animation finishes; it clears the password for the next
    /// card.
    /// </summary>
    private void onFlyCoinFinish()
    {
        inputPassword.text = string.Empty;
    }

    void closeUI()
    {
        Destroy(this.uiObj);
    }
}
