/*
 * A button that shows one child group per state and runs an async callback when clicked.
 * setAudience and setPreordered each store the callback, swap the sprite set and activate the
 * matching group. Awake sends ButtonBase clicks to clickAction and starts in CANORDER.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Threading.Tasks;

public class GameStateButton : ButtonBase
{
    public Sprite[] spriteEnable, spriteEnablePress, spriteDisable, spriteDisablePress;
    public Text textWaitingCount;
    public GameObject[] buttonGroup;

    Func<Task> stateClickAction;
    Text textCountDown;


    private enum GAME_STATE_BUTTON_TYPE
    {
        CANORDER = 0,
        WAITING,
        PLAYING,
        OCCUPIED,
        TYPE_MAX,
    }

    void Awake()
    {
        clickHandler = clickAction;
        switchButton(GAME_STATE_BUTTON_TYPE.CANORDER);
    }


    /// <summary>
    /// Activates only the group whose index equals type. It checks up to TYPE_MAX (4) slots, but
    /// never more than buttonGroup holds. For example, WAITING activates index 1 and hides 0, 2 and
    /// 3.
    /// </summary>
    void switchButton(GAME_STATE_BUTTON_TYPE type)
    {
        int index = (int)type;
        for(int i = 0; i < (int)GAME_STATE_BUTTON_TYPE.TYPE_MAX; i++)
        {
            if (buttonGroup.Length > i)
            {
                buttonGroup[i].SetActive(index == i);
            }
        }
    }

    void setBtnSpriteEnable(bool enable)
    {
        spriteNormal = enable ? spriteEnable : spriteDisable;
        spritePress = enable ? spriteEnablePress : spriteDisablePress;
        applySprite(true);
    }

    public void setAudience(Func<Task> callback)
    {
        setClickAction(callback);
        setBtnSpriteEnable(true);
        switchButton(GAME_STATE_BUTTON_TYPE.CANORDER);
    }

    public void setPreordered(Func<Task> callback)
    {
        setClickAction(callback);
        setBtnSpriteEnable(false);
        switchButton(GAME_STATE_BUTTON_TYPE.WAITING);
    }

    public void setWaitingCount(int count)
    {
        textWaitingCount.text = string.Format(LanguageService.Instance.getFromFile("GAME_CLOW__WAITING_INFO_NEW", "等待{0}人"), count);
    }

    private void setClickAction(Func<Task> action)
    {
        stateClickAction = action;
    }

    /// <summary>
    /// async void so that it fits clickHandler; when stateClickAction is null, the click does
    /// nothing.
    /// </summary>
    async void clickAction()
    {
        if (null != stateClickAction)
        {
            await stateClickAction();
        }
    }

}
