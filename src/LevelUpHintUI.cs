/*
 * A level-up popup that animates earned coins to the top bar. showUI fills the texts and prepares
 * CoinFly, and the confirm click emits the coins. When all coins finish, closeUI advances the
 * lobby message queue and destroys the popup. OnDestroy then clears the static, so the next
 * Instance access loads a fresh copy.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelUpHintUI : MonoBehaviour
{
    private static LevelUpHintUI instance = null;

    public Text textPreviousLevel;
    public Text textCurrentLevel;
    public Text textLevelUpHintMsg;
    public Text textCoin;
    public RectTransform flyCoinFromRT;

    public ButtonBase buttonConfirm;

    GameObject uiObj;

    public static LevelUpHintUI Instance
    {
        get
        {
            if (null == instance)
            {
                GameObject prefab = Resources.Load("NewUIPrefabs/LevelUpHintUI") as GameObject;
                Transform uibound = GameObject.Find("UIBound").transform;
                GameObject obj = Util.createGameObjWithPrefab(prefab, uibound);
                instance = obj.GetComponent<LevelUpHintUI>();
                instance.uiObj = obj;
            }
            return instance;
        }
    }

    void Awake()
    {
        buttonConfirm.clickHandler = onConfirmClick;
    }

    private void OnDestroy()
    {
        instance = null;
    }

    public void showUI(int previousLv, int currentLv, int originCoin, int unlocked = -1)
    {
        if (AppManager.isSimplify)
        {
            return;
        }

        // Earned coins are the current balance minus originCoin, so 1500 - 1000 shows 500; the
        // same amounts are passed to CoinFly.
        int earnCoin = DataStore.player.coin - originCoin;
        textPreviousLevel.text = previousLv.ToString();
        textCurrentLevel.text = currentLv.ToString();
        textCoin.text = earnCoin.ToString();
        CoinFly.Instance.setPos(this.flyCoinFromRT.position, TopBarManager.Instance.currentLayerCoinGO.transform.position);
        CoinFly.Instance.setBufCoin(originCoin, earnCoin);
        CoinFly.Instance.onAllFinish = delegate (CoinFly i)
        {
            closeUI();
        };

        // Only a positive unlocked value shows the unlock message; the default -1 and 0 both hide
        // it.
        if(unlocked > 0)
        {
            textLevelUpHintMsg.gameObject.SetActive(true);
            string unlockMsg = LanguageService.Instance.getFromFile("LEVEL_UP_UNLOCK", "开放【{0}金币】台");
            unlockMsg = string.Format(unlockMsg, unlocked);
            textLevelUpHintMsg.text = unlockMsg;
        }
        else
        {
            textLevelUpHintMsg.gameObject.SetActive(false);
        }
    }

    void closeUI()
    {
        LobbyMessage.nextMessage();
        Destroy(instance.uiObj);
    }

    void onConfirmClick()
    {
        // The button is never re-enabled, because closing destroys the popup.
        buttonConfirm.enabled = false;
        CoinFly.Instance.Emit();
    }
}
