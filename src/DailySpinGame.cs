using UnityEngine;
using MessagePack;

/// <summary>
/// What a day of the seven-day sign-in board pays.
/// </summary>
public enum DAILY_SPIN_ITEM_KIND
{
    FREE_COIN,
    PRODUCT,
    PRODUCT_NO_PIC,
    FREE_INTEGRAL,
    ROULETTE
}

/// <summary>
/// One day of the sign-in board.
/// </summary>
[MessagePackObject(true)]
public class DailySpinItemData
{
    public DAILY_SPIN_ITEM_KIND kind;
    public string name;
    public int quantity;
    public string icon;
}

/// <summary>
/// The daily sign-in pop-up, the first lobby notice of the day: it shows the seven days through
/// DailySigninManager with today's reward taken, and closing it moves the notice queue on.
/// </summary>
public class DailySpinGame : MonoBehaviour
{
    public DailySigninManager signinManager;
    public ButtonBase closeButton;

    private static DailySpinGame instance = null;
    public static DailySpinGame Instance
    {
        get
        {
            if (null == instance)
            {
                GameObject prefab = Resources.Load("NewUIPrefabs/pop_dailysignin") as GameObject;
                Transform parent = GameObject.Find("UIBound").transform;
                GameObject uiObj = Util.createGameObjWithPrefab(prefab, parent);
                instance = uiObj.GetComponent<DailySpinGame>();
            }
            return instance;
        }
    }

    void Awake()
    {
        closeButton.clickHandler = closeUI;
    }

    void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// signinDay counts the days signed in a row, today's included; coin and integral are the
    /// player's amounts after today's reward.
    /// </summary>
    public void setInit(int signinDay, DailySpinItemData[] signinItems, int coin, int integral)
    {
        signinManager.SetData(signinDay, signinItems);
        DataStore.player.coin = coin;
        DataStore.player.integral = integral;
        TopBarManager.Instance.updateCurrency();
    }

    void closeUI()
    {
        Destroy(gameObject);
        LobbyMessage.nextMessage();
    }
}
