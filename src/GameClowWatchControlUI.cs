/*
 * Drives the screen for watching and playing a remote claw machine. Start binds the stream
 * textures and wires the buttons, then hands this component to GameClowLogic.Instance.init. The
 * public setters update room cost, viewer and preorder counts, the current player, the timers and
 * the game mode. setGameModeUI switches the info, control and continue views and the state button
 * for each GAME_CLOW_MODE. Player presses go out through the onPreorderClick,
 * onCancelPreorderClick, onContinueClickHandler and onCancelContinueClickHandler delegates. The
 * camera button swaps streams through StreamTextureManager and remaps the direction buttons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

public class GameClowWatchControlUI : MonoBehaviour
{
    /// <summary>
    /// Shown when entering CONTINUE_CATCH mode, and hidden again by either a continue click or a
    /// cancel click.
    /// </summary>
    public GameObject cachaEffect;
    public GameObject bonusGameUI;
    public GameObject readyGoEffect;
    public ButtonBase buttonChangeCamera;
    public ButtonBase buttonContinue;
    public ButtonBase buttonContinue_Catch;
    public ButtonBase buttonCancelContinue;
    public ButtonBase buttonCancelContinue_Catch1;
    public GameButton buttonDirUp;
    public GameButton buttonDirDown;
    public GameButton buttonDirLeft;
    public GameButton buttonDirRight;
    public GameButton buttonCatch;
    public GameObject currentPlayerGroup;
    public UrlImage currentPlayerImage;
    public Text currentPlayerName;

    public ArcadeRewardDetailUI arcadeRewardDetailUI;
    public RectTransform itemInfoView;
    public RectTransform controlView;
    public RectTransform continueView;
    public Text textViewerCount;
    public Text textPreorderCount;
    public Text textArcadeCostCoin;
    public Text textArcadeContinueCoin;
    public Text textArcadeContinueCoin_Catch;
    public Text textGameStartTitle;
    public WebStreamTexture socketStreamTexture_front;
    public RectTransform socketStreamTexture_side;
    public RTSPTexture urlStreamTexture;
    /// <summary>
    /// Indexed by setMachineInfo, so an idx at or past Count throws ArgumentOutOfRangeException.
    /// </summary>
    public List<ArcadeInfo> roomIcon = new List<ArcadeInfo>();
    //攝影機放大縮小用的參數
    Vector3 textureZoomInSize;
    Vector3 textureOriginSize;
    float currentScreenSize;
    //按鈕狀態切換用的參數
    public GameStateButton gameStateButton;
    public GameTimeCount roundTimeCount;
    public GameTimeCount continueTimeCount;
    public ScrollRect viewScrollRect;
    /// <summary>
    /// Content position captured in Start and restored on entering PLAYING, so the view always
    /// returns to its initial scroll offset.
    /// </summary>
    Vector3 viewScrollOriginalV3;
    /// <summary>
    /// Passed to gameStateButton by the setGameStateButton methods, which store the delegate value
    /// at that moment, so assign these before those methods run.
    /// </summary>
    public Func<Task> onPreorderClick;
    public Func<Task> onCancelPreorderClick;
    /// <summary>
    /// Invoked after the click handling; when null, a click only plays the sound and hides
    /// cachaEffect.
    /// </summary>
    public Action onContinueClickHandler;
    public Action onCancelContinueClickHandler;

    [HideInInspector]
    public GAME_CLOW_MODE currentUIMode;
    /// <summary>
    /// True once an empty player name has hidden the player group; it forces the next non-empty
    /// name to refresh the view even if it equals nameBuf.
    /// </summary>
    private bool playingChangeFlag = false;

    public void Awake()
    {
        // The player group starts hidden, and the title shows the start label.
        currentPlayerViewStatus(false);
    }

    void Start()
    {
        init();
        viewScrollOriginalV3 = viewScrollRect.content.localPosition;
    }

    /// <summary>
    /// The first OnEnable comes right after Awake during load, so only later re-activations restart
    /// GameClowLogic's reset coroutine.
    /// </summary>
    bool firstEnable = true;
    void OnEnable()
    {
        // The bonus and ready-go visuals are hidden on every activation, so neither stays on
        // screen from an earlier visit.
        bonusGameUI.SetActive(false);
        readyGoEffect.SetActive(false);
        if (!firstEnable)
        {
            StartCoroutine(GameClowLogic.Instance.reset());
        }

        if (firstEnable)
        {
            firstEnable = false;
        }
    }

    private void OnDestroy()
    {
        TopBarManager.Instance.setMask(false);

        GC.WaitForPendingFinalizers();
        GC.Collect();
    }

    void init()
    {
        // Order matters: texture scales are captured and bound first, then the buttons are wired,
        // and only then is the logic given this UI, so it starts with a fully wired component.
        setupStreamTexture();
        setupButtons();

        GameClowLogic.Instance.init(this);
    }

    public void reset()
    {
        // Returns to the info view and clears the top-bar mask; gameStateButton and currentUIMode
        // are left as they are.
        itemInfoView.gameObject.SetActive(true);
        controlView.gameObject.SetActive(false);
        TopBarManager.Instance.updateTopArcade();
        TopBarManager.Instance.setMask(false);
        ChangeArcadeUI.GetInstance(null).close();
    }


    /// <summary>
    /// Fills the ArcadeIconButton on obj from roomIcon[idx]; an object without that component is
    /// left unchanged.
    /// </summary>
    void setMachineInfo(GameObject obj, int idx)
    {
        ArcadeIconButton btn = obj.GetComponent<ArcadeIconButton>();
        if (null != btn)
        {
            ArcadeInfo info = roomIcon[idx];
            btn.SetButtonInfo(info);
        }
    }

    /// <summary>
    /// Last non-empty name passed to setCurrentPlayerUI; an empty name does not clear it.
    /// </summary>
    string nameBuf = string.Empty;

    /// <summary>
    /// Trace for the calls "A", "A", "", "A": the first shows A because nameBuf differs, the second
    /// does nothing, the empty one hides the group once and sets playingChangeFlag, and the last
    /// shows A again because the flag is set.
    /// </summary>
    public void setCurrentPlayerUI(string name, string headUrl)
    {
        if (string.IsNullOrEmpty(name))
        {
            if (!playingChangeFlag)
            {
                currentPlayerViewStatus(false);
                playingChangeFlag = true;
            }
        }
        else
        {
            if (playingChangeFlag || nameBuf != name)
            {
                currentPlayerViewStatus(true);
                currentPlayerName.text = name;
                if (!string.IsNullOrEmpty(headUrl))
                {
                    // The image load is started and not awaited; a missing headUrl falls back to
                    // the default image instead.
                    TaskExtensions.forget(currentPlayerImage.setUrl(headUrl, false));
                }
                else
                {
                    currentPlayerImage.setDefault();
                }

                playingChangeFlag = false;
            }
            nameBuf = name;
        }
    }

    public void changeCamera()
    {
        StreamTextureManager.Instance.swapCamera();
        // Even stream ids use the front mapping and odd ids use the top mapping, so id 2 gives
        // front and id 3 gives top. Both adjust methods assign the same four commands, only in a
        // different order.
        bool isFront = StreamTextureManager.Instance.currentStreamId % 2 == 0;
        if (isFront)
        {
            AdjustButtonDirectionTofront();
        }
        else
        {
            AdjustButtonDirectionToTop();
        }
    }

    /// <summary>
    /// 跳來跳去浪費時間
    /// 設-1強製正前為A
    /// </summary>
    public void forceToFrontCamera()
    {
        // changeCamera swaps from -1, and its parity check then picks the button mapping for
        // whatever id swapCamera produces.
        StreamTextureManager.Instance.currentStreamId = -1;
        changeCamera();
    }

    public void updateArcadeReward(ArcadeRewardData[] infoList)
    {
        // Only the first reward entry is shown; an empty array leaves the detail UI unchanged.
        if (infoList.Length > 0)
        {
            arcadeRewardDetailUI.setData(infoList[0]);
        }
    }

    public void updateArcadeInfo()
    {
        // discountCost wins when it is positive: coinCost 30 with discountCost 20 shows 20 plus
        // the localized suffix, while discountCost 0 shows 30. The same text goes to all three
        // cost labels.
        string arcadeCost = (DataStore.currentRoomInfo.discountCost > 0 ? DataStore.currentRoomInfo.discountCost.ToString() : DataStore.currentRoomInfo.coinCost.ToString()) + LanguageService.Instance.getFromFile("GAME_CLOW_PREORDER_COIN", "币/次");
        textArcadeCostCoin.text = arcadeCost;
        textArcadeContinueCoin.text = arcadeCost;
        textArcadeContinueCoin_Catch.text = arcadeCost;
    }
    public void updatePlayerInfo()
    {
    }

    public void setViewerCount(int count)
    {
        // The count is concatenated with the localized unit, so 12 becomes "12" followed by the
        // unit text.
        textViewerCount.text = count + LanguageService.Instance.getFromFile("GAME_CLOW__PEOPLE", "人");
    }

    public void setPreorderCount(int count)
    {
        textPreorderCount.text = count.ToString();
    }

    public void setWaitingCount(int count)
    {
        gameStateButton.setWaitingCount(count);
    }
    #region 攝影機控制

    private void setupStreamTexture()
    {
        //放大倍率
        textureZoomInSize = socketStreamTexture_front.gameObject.transform.localScale * 1.4f;
        //原長
        textureOriginSize = socketStreamTexture_front.gameObject.transform.localScale;
        StreamTextureManager.Instance.bindTexture(socketStreamTexture_front, socketStreamTexture_side, urlStreamTexture);
    }
    #endregion

    #region 按鈕控制
    private void setupButtons()
    {
        // The normal and catch-screen versions of continue and cancel share the same handlers, so
        // both routes hide cachaEffect and reach the same delegate.
        buttonContinue.clickHandler = onContinueClick;
        buttonContinue.isSpecial = true;

        buttonContinue_Catch.clickHandler = onContinueClick;
        buttonContinue_Catch.isSpecial = true;

        buttonCancelContinue.clickHandler = onCancelContinueClick;
        buttonCancelContinue.isCancel = true;

        buttonCancelContinue_Catch1.clickHandler = onCancelContinueClick;
        buttonCancelContinue_Catch1.isCancel = true;
        //設定攝影機切換按鈕
        buttonChangeCamera.clickHandler = changeCamera;
        //操作按鈕初始化為鏡頭方向，，
        AdjustButtonDirectionTofront();
        // Catch is mapped once here; camera changes remap only the four direction buttons.
        setCommandButton(buttonCatch, DIRECTION.CATCH);
    }

    void onReplayClick()
    {
    }

    /// <summary>
    /// 將移動按鍵方向調整為畫面方向
    /// </summary>
    public void AdjustButtonDirectionToTop()
    {
        setCommandButton(buttonDirRight, DIRECTION.RIGHT);
        setCommandButton(buttonDirLeft, DIRECTION.LEFT);
        setCommandButton(buttonDirDown, DIRECTION.REAR);
        setCommandButton(buttonDirUp, DIRECTION.FORWARD);
    }

    public void AdjustButtonDirectionTofront()
    {
        setCommandButton(buttonDirUp, DIRECTION.FORWARD);
        setCommandButton(buttonDirDown, DIRECTION.REAR);
        setCommandButton(buttonDirRight, DIRECTION.RIGHT);
        setCommandButton(buttonDirLeft, DIRECTION.LEFT);
    }

    private void setCommandButton(GameButton button, DIRECTION cmd)
    {
        // Also re-enables the button component, so every remap undoes an earlier disable.
        button.command = cmd;
        button.enabled = true;
    }
    #endregion

    //State Button
    public void setGameStateButtonCanOrder()
    {
        gameStateButton.setAudience(onPreorderClick);
    }
    public void setGameStateButtonPreordered()
    {
        // The waiting count is refreshed from DataStore before the button switches to its waiting
        // group.
        gameStateButton.setWaitingCount(DataStore.player.waitingCount);
        gameStateButton.setPreordered(onCancelPreorderClick);
    }

    public void setGameModeUI(GAME_CLOW_MODE mode)
    {
        // The state button is disabled in PLAYING, CONTINUE and CONTINUE_CATCH, and enabled in
        // every other mode.
        gameStateButton.enabled = mode != GAME_CLOW_MODE.PLAYING &&
            mode != GAME_CLOW_MODE.CONTINUE && mode != GAME_CLOW_MODE.CONTINUE_CATCH;
        currentUIMode = mode;

        // A mode with no case below only updates the state button's enabled flag and
        // currentUIMode.
        switch (mode)
        {
            case GAME_CLOW_MODE.AUDIENCE:
                itemInfoView.gameObject.SetActive(true);
                controlView.gameObject.SetActive(false);
                continueView.gameObject.SetActive(false);
                setGameStateButtonCanOrder();
                StreamTextureManager.Instance.switchMode(GAME_CLOW_MODE.AUDIENCE);
                viewScrollRect.enabled = true;
                TopBarManager.Instance.setMask(false);
                break;
            case GAME_CLOW_MODE.PLAYING:
                continueView.gameObject.SetActive(false);
                itemInfoView.gameObject.SetActive(false);
                controlView.gameObject.SetActive(true);
                // Restores the content offset captured in Start before scrolling is locked, so the
                // control view sits at the starting position.
                viewScrollRect.content.localPosition = viewScrollOriginalV3;
                viewScrollRect.enabled = false;
                TopBarManager.Instance.setMask(true);
                TopBarManager.Instance.updateCurrency();
                // Open lobby popups are closed so that none of them covers the controls.
                ChangeArcadeUI.GetInstance(null).close();
                BindBoxUI.GetInstance(null).CloseUI();
                depositURL.Instance.DestroyObject();
                break;
            case GAME_CLOW_MODE.CONTINUE:
                itemInfoView.gameObject.SetActive(false);
                controlView.gameObject.SetActive(false);
                continueView.gameObject.SetActive(true);
                break;
            // continueView keeps whatever state it had before.
            case GAME_CLOW_MODE.OCCUPIED:
                itemInfoView.gameObject.SetActive(false);
                controlView.gameObject.SetActive(true);
                break;
            // cachaEffect stays visible until a continue or cancel click hides it; continueView is
            // not changed here.
            case GAME_CLOW_MODE.CONTINUE_CATCH:
                {
                    itemInfoView.gameObject.SetActive(false);
                    controlView.gameObject.SetActive(false);
                    cachaEffect.SetActive(true);
                }
                break;
            // Both main views are hidden; bonusGameUI is shown separately by showBonus.
            case GAME_CLOW_MODE.BONUS_GAME:
                itemInfoView.gameObject.SetActive(false);
                controlView.gameObject.SetActive(false);
                break;
        }
    }

    void onContinueClick()
    {
        AudioManager.Instance.playOnce(AudioManager.Instance.Click_2);
        Debug.Log("onContinueClick");
        cachaEffect.SetActive(false);
        if (null != onContinueClickHandler)
        {
            onContinueClickHandler();
        }
    }

    void onCancelContinueClick()
    {
        cachaEffect.SetActive(false);
        if (null != onCancelContinueClickHandler)
        {
            onCancelContinueClickHandler();
        }
    }

    /// <summary>
    /// Because this is async void, the caller cannot await it. The spin game is set up 1.2 seconds
    /// after the bonus UI becomes visible, and an exception from setInit does not reach the caller.
    /// </summary>
    public async void showBonus(BonusSpinItemData[] dailySpinItems, int targetIndex, int awardType)
    {
        bonusGameUI.SetActive(true);
        await System.Threading.Tasks.Task.Delay(TimeSpan.FromSeconds(1.2f));
        BonusSpinGame.Instance.setInit(dailySpinItems, targetIndex, awardType);
    }
    public void setRoundRemainingTime(int time)
    {
        roundTimeCount.setTime(time);
    }

    public void startContinueCountDown(int time)
    {
        // Both continue methods set the same counter, and setTime ignores a value that repeats the
        // current one.
        continueTimeCount.setTime(time);
    }

    public void setContinueRemainingTime(int time)
    {
        continueTimeCount.setTime(time);
    }

    #region 攝影機放大
    /// <summary>
    /// Each frame lerps from the current scale toward the target with t = 1 - remaining/time, so
    /// with time 0.5 the factor is 0.5 after 0.25 s and the motion eases out; z is kept. A time of
    /// zero or less skips the loop and runs the callback at once.
    /// </summary>
    IEnumerator countZoom(float time, bool zoom, Action callback)
    {
        float endTime = Time.time + time;
        Vector3 targetScale = zoom ? textureZoomInSize : textureOriginSize;
        while ((endTime - Time.time) > 0)
        {
            float remainTime = (endTime - Time.time);
            float ratio = remainTime / time;
            Vector3 newScale = Vector3.Lerp(socketStreamTexture_front.gameObject.transform.localScale, targetScale, 1 - ratio);
            socketStreamTexture_front.gameObject.transform.localScale = new Vector3(newScale.x, newScale.y, socketStreamTexture_front.gameObject.transform.localScale.z);
            yield return null;
        }
        // Zoom-out snaps to the exact original scale because the loop can end before the lerp gets
        // there; zoom-in keeps the last lerped scale.
        if (zoom == false)
        {
            socketStreamTexture_front.gameObject.transform.localScale = textureOriginSize;
        }

        if (null != callback)
        {
            callback();
        }
        yield return null;
    }
    #endregion
    public void showReadyGoEffect()
    {
        AudioManager.Instance.playOnce(AudioManager.Instance.ReadyGo);
        // Deactivating first makes the activation restart the effect even when it is already
        // showing.
        readyGoEffect.SetActive(false);
        readyGoEffect.SetActive(true);
    }

    public void showNoCachaEffect(bool show)
    {

    }
    /// <summary>
    /// Showing the player group switches the title to the preorder label; hiding it switches the
    /// title to the start label.
    /// </summary>
    public void currentPlayerViewStatus(bool show)
    {
        if (show)
        {
            currentPlayerGroup.SetActive(true);
            textGameStartTitle.text = $"{string.Format(LanguageService.Instance.getFromFile("GAME_CLOW_PREORDER", "預約"))}";
        }
        else
        {
            currentPlayerGroup.SetActive(false);
            textGameStartTitle.text = $"{string.Format(LanguageService.Instance.getFromFile("GAME_CLOW_PREORDER_START", "開始"))}";
        }
    }
}
