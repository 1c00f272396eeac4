/*
 * Runs one arcade room session on the client. init wires the UI callbacks, and Update polls the
 * room's status from the server about every six seconds. A round moves through preorder, a
 * continue request, play and result states. Server replies arrive through the public handlers,
 * which switch the UI mode and reuse a single TimeTicker for each countdown, replacing its onTick
 * and onTimeUp every time. mainCts covers preorder requests and loopCts covers the status poll;
 * OnDestroy cancels both. init must run before any method that uses ui.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

public class GameClowLogic : MonoBehaviour {
    /// <summary>
    /// Obtained in Awake and parented under this object; handleGameResult clears it and queues the
    /// result steps on it.
    /// </summary>
    [HideInInspector]
    public Sequencer sequencer;
    /// <summary>
    /// Cleared by onClowDown so a second CATCH in the same round is ignored; newRound sets it
    /// again.
    /// </summary>
    [HideInInspector]
    public bool enableClowDown = true;
    /// <summary>
    /// Gate for every control command; newRound sets it and onClowDown clears it, so it is true
    /// only during play before the CATCH.
    /// </summary>
    [HideInInspector]
    public bool enableCommand;

    // 基本參數
    private CancellationTokenSource mainCts;
    /// <summary>
    /// Replaced on each syncArcadeInfo call after the previous source is cancelled, so a newer poll
    /// cancels an older one that is still waiting.
    /// </summary>
    private CancellationTokenSource loopCts;
    /// <summary>
    /// Assigned only in init; every method that touches ui depends on init having run.
    /// </summary>
    private GameClowWatchControlUI ui;
    /// <summary>
    /// Makes init run once per component; later calls return at once.
    /// </summary>
    private bool hasInited;

    // 週期性同步
    private float syncTimeAccum = 0;

    // 局內計時
    private TimeTicker gameTicker;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy; if more than one object wakes, the last one wins.
    /// </summary>
    private static GameClowLogic instance;

    public static GameClowLogic Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Creates the ticker and gets the sequencer, then parents both under this object so they move
    /// with it in the hierarchy.
    /// </summary>
    private void Awake()
    {
        instance = this;
        gameTicker = TimeTicker.Create("GameClowTimeTicker");
        gameTicker.transform.SetParent(transform);
        sequencer = Sequencer.Get();
        sequencer.gameObject.transform.SetParent(transform);
    }

    private void Update()
    {
        syncTimeAccum += Time.deltaTime;
        // At 60 fps about 360 frames add up to 6 seconds. syncArcadeInfo sets the counter back to
        // 0, and reset() sets it to 6 so the next frame polls at once.
        if (syncTimeAccum >= 6f)
        {
            syncArcadeInfo();
        }
    }

    /// <summary>
    /// Cancels and then drops both sources; the null checks let it run more than once.
    /// </summary>
    private void cancelAllCts()
    {
        if (mainCts != null)
        {
            mainCts.Cancel();
            mainCts = null;
        }

        if (loopCts != null)
        {
            loopCts.Cancel();
            loopCts = null;
        }
    }

    private void OnDestroy()
    {
        // A pending no-money log is sent before teardown, and the request is not awaited.
        if (NoMoneyUI.noMoneyLogInfo != null)
        {
            ServerProxy.noMoneyLogRequest().forget();
        }
        cancelAllCts();
        instance = null;
    }

    public void init(GameClowWatchControlUI ui)
    {
        if (hasInited)
        {
            return;
        }
        // The flag is set first, so any later call returns even if the rest of init throws.
        hasInited = true;
        mainCts = new CancellationTokenSource();
        this.ui = ui;

        //視訊載入后
        ui.socketStreamTexture_front.onReadFirstFrame += onDecodedSocketFirstFrame;

        //UI事件 會跟著UI建立刪除
        ui.onPreorderClick = reqPreorderArcade;
        ui.onCancelPreorderClick = askCancelPreorder;
        ui.onContinueClickHandler = reqContinueGame;
        ui.onCancelContinueClickHandler = reqCancelContinueGame;
        // Stream data is cleared before resetUI so the new room does not show stale data.
        StreamDataManager.Instance.clear();
        playNormalBGM();
        resetUI();
    }

    /// <summary>
    /// Coroutine: waits half a second, clears the stream data and returns to audience mode. Setting
    /// the counter to 6 makes Update sync on the next frame.
    /// </summary>
    public IEnumerator reset()
    {
        yield return new WaitForSeconds(0.5f);
        StreamDataManager.Instance.clear();
        ui.setGameModeUI(GAME_CLOW_MODE.AUDIENCE);
        syncTimeAccum = 6f;
    }

    private void playNormalBGM()
    {
        AudioManager.Instance.playBGM(AudioManager.Instance.BGM_MainGame);
    }

    private void playPlayingBGM()
    {
        AudioManager.Instance.playBGM(AudioManager.Instance.BGM_GameStart);
    }

    /// <summary>
    /// Puts placeholder counts on screen, then syncArcadeInfo(true) replaces them with server
    /// values and seeds the danmaku name list.
    /// </summary>
    private void resetUI()
    {
        ui.reset();
        ui.updateArcadeInfo();
        ui.updatePlayerInfo();
        ui.setViewerCount(1);
        ui.setPreorderCount(0);
        ui.setCurrentPlayerUI(string.Empty, string.Empty);
        ui.setGameModeUI(GAME_CLOW_MODE.AUDIENCE);
        ui.forceToFrontCamera();
        syncArcadeInfo(true);
    }

    /// <summary>
    /// async void, so callers do not wait for it. Any exception, including the one from a cancelled
    /// token, is caught and dropped, which leaves the UI as it was.
    /// </summary>
    private async void syncArcadeInfo(bool firstSync = false)
    {
        // Reset on entry, so Update's next poll comes six seconds after this one starts, whether
        // or not it succeeds.
        syncTimeAccum = 0;

        try{
            if (loopCts != null)
            {
                loopCts.Cancel();
            }
            loopCts = new CancellationTokenSource();

            var res = await ServerProxy.refreshArcade(DataStore.player.currentArcadeId, loopCts.Token);
            // A null reply changes nothing on screen.
            if (res == null)
            {
                return;
            }

            ui.setViewerCount(res.Item1);
            ui.setPreorderCount(res.Item2);
            // A negative waiting count is shown as 1.
            if (res.Item3 >= 0)
            {
                ui.setWaitingCount(res.Item3);
            }
            else
            {
                ui.setWaitingCount(1);
            }

            ui.updateArcadeReward(new ArcadeRewardData[] { res.Item4 });

            if (res.Item5 != null)
            {
                setPlayerUI(res.Item5.name, res.Item5.headUrl);
            }
            else
            {
                setPlayerUI(string.Empty, string.Empty);
            }

            // 留言檢查
            if (res.Item6 != null)
            {
                // The first sync seeds the name list and posts an entry message; later syncs pass
                // the list to checkLogin.
                if (firstSync)
                {
                    DanmakuManager.Instance.setNameListData(res.Item6);
                    DanmakuManager.Instance.addMessage(string.Format("{0} : {1}", DataStore.player.name, LanguageService.Instance.getFromFile("GAME_CLOW_PLAYER_ENTER", "进入房间")));
                }
                else
                {
                    DanmakuManager.Instance.checkLogin(res.Item6);
                }
                NewViewersManager.instance.SetViewers(res.Item6);
            }
        } catch { 
        
        }
    }

    public void handleIdentifyFinish(bool success)
    {
        Debug.Log("handleIdentifyFinish: " + success);
        if (!success)
        {
            SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("SYSINFO_GAME_IDENTIFY_FAILED", "游戏连线认证失败"), 10f).forget();
        }
        else
        {
            // Stream mode switches to playing only after identification succeeds; a failure shows
            // a ten-second message and leaves the mode unchanged.
            StreamTextureManager.Instance.switchMode(GAME_CLOW_MODE.PLAYING);
        }
    }

    private void onDecodedSocketFirstFrame()
    {
        Debug.Log("onDecodedSocketFirstFrame");
        // The first decoded frame of the front stream sends the continue request.
        reqContinueGame();
    }

    /// <summary>
    /// 确认硬币是否足够
    /// </summary>
    private bool checkMoney()
    {
        // discountCost is checked when it is positive, and coinCost otherwise. Example:
        // discountCost 0 and coinCost 20 checks 20 coins.
        return !DataStore.NotEnoughMoney(CurrencyKind.Coin, DataStore.currentRoomInfo.discountCost > 0 ? DataStore.currentRoomInfo.discountCost : DataStore.currentRoomInfo.coinCost);
    }

    private void onNotEnoughMoney()
    {
        // Simplified mode shows a three-second message instead of opening NoMoneyUI.
        if (AppManager.isSimplify)
        {
            SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("SYSINFO_NOT_ENOUGH_COIN", "抓抓币不足"), 3f).forget();
            return;
        }
        NoMoneyUI.Instance.ShowUI();
    }

    private bool checkLevel()
    {
        return DataStore.player.level >= DataStore.currentRoomInfo.level;
    }

    private void onNotEnoughLevel()
    {
        // In simplified mode a level shortfall is shown as the maintenance message; -1 is passed
        // as the duration.
        if (AppManager.isSimplify)
        {
            SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("SYSINFO_ARCADE_MAINTAIN", "机台维护中"), -1f).forget();
        }
        else
        {
            SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("NOT_ENOUGH_LEVEL", "等级未达\n亲，您只能围观哒！"), -1f).forget();
        }
    }

    /// <summary>
    /// The level is checked before coins, and the server is called only when both pass.
    /// </summary>
    private async Task reqPreorderArcade()
    {
        if (!checkLevel())
        {
            onNotEnoughLevel();
            return;
        }

        // 确认硬币数量是否足够一次扭蛋
        if (!checkMoney())
        {
            onNotEnoughMoney();
            return;
        }

        AudioManager.Instance.playOnce(AudioManager.Instance.Preorder);
        Debug.Log("reqPreorderArcade: " + DataStore.player.currentArcadeId);
        try
        {
            // Uses mainCts, which OnDestroy cancels.
            var res = await ServerProxy.preorderArcade(DataStore.player.currentArcadeId, mainCts.Token);
            if (res == Result.SUCCESS)
            {
                ui.setGameStateButtonPreordered();
            }
            else if (res == Result.ERR_INVALID_LEVEL)
            {
                onNotEnoughLevel();
            }
            else
            {
                var msg = string.Format(LanguageService.Instance.getFromFile("SYSINFO_PREORDER_FAILED", "预约失败")) + "\n";
                // Failure results other than an invalid level build the message that precedes the
                // return to the lobby.
                switch (res)
                {
                    case Result.ERR_INVALID_ARCADE:
                        msg += LanguageService.Instance.getFromFile("SYSINFO_ARCADE_INVALID", "机台数据异常");
                        break;
                    default:
                        msg += LanguageService.Instance.getFromFile("SYSINFO_ARCADE_MAINTAIN", "机台维护中");
                        break;
                }
                msg = msg + " " + LanguageService.Instance.getFromFile("SYSINFO_BACK_LOBBY", "将返回大厅");
                AppManager.Instance.showErrMsgThenBackToLobby(msg);
            }
        } catch (Exception e){
            Debug.Log(e);
            SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("SYSINFO_PREORDER_FAILED", "预约失败"), 3f).forget();
        }
    }

    private async Task askCancelPreorder()
    {
        // Confirming runs onCancelPreorderConfirmed; the second callback is empty, so dismissing
        // does nothing.
        SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("GAME_CLOW_ASK_CANCEL_PREORDER", "确定取消预约"), -1f, null, onCancelPreorderConfirmed, () => { }).forget(); 
    }

    public async Task reqCancelPreorder()
    {
        AudioManager.Instance.playOnce(AudioManager.Instance.Cancel);
        try
        {
            // A non-success result leaves the button unchanged.
            var res = await ServerProxy.cancelPreorder(mainCts.Token);
            Debug.Log("cancel preorder: " + res);
            if (res == Result.SUCCESS)
            {
                ui.setGameStateButtonCanOrder();
            }
        }
        catch
        {
            SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("SYSINFO_CANCEL_PREORDER_FAILED", "取消预约失败"), 3f).forget();
        }
    }

    private void reqContinueGame()
    {
        GC.Collect();
        // Only sends the request; the outcome arrives later through handleContinueResult.
        C2SPacketManager.Instance.sendContinueReq(WEB_SOCKET_CONTINUE_REQ.SUCCESS);
    }

    private void reqCancelContinueGame()
    {
        // Both branches run the local PLAYER_CANCEL handling; the packet is sent only while the
        // socket is connected.
        if (TCPSocketManager.Instance.isConnected)
        {
            C2SPacketManager.Instance.sendContinueReq(WEB_SOCKET_CONTINUE_REQ.PLAYER_CANCEL);
            handleContinueResult(TCP_SOCKET_CONTINUE_RES.PLAYER_CANCEL);
        }
        else
        {
            Debug.Log("disconnected auto cancel");
            handleContinueResult(TCP_SOCKET_CONTINUE_RES.PLAYER_CANCEL);
        }
    }

    public void handleContinueResult(TCP_SOCKET_CONTINUE_RES res)
    {
        // Stops whichever countdown is running before the ticker is reused.
        gameTicker.interrupt();
        ui.updatePlayerInfo();
        // -1 clears the preorder record whatever the result.
        DataStore.player.preorderArcadeId = -1;
        Debug.Log("res: " + res);
        if (res == TCP_SOCKET_CONTINUE_RES.SUCCESS)
        {
            newRound();
        }
        else
        {
            playNormalBGM();
            TCPSocketManager.Instance.Close();
            ui.AdjustButtonDirectionTofront();
            syncArcadeInfo();
            switch (res)
            {
                // NOT_AVAILABLE returns early and goes to the lobby; NO_MONEY shows the money
                // prompt and then falls through to audience mode.
                case TCP_SOCKET_CONTINUE_RES.NOT_AVAILABLE:
                    AppManager.Instance.showErrMsgThenBackToLobby(LanguageService.Instance.getFromFile("SYSINFO_ARCADE_MAINTAIN", "机台维护中") + " " + LanguageService.Instance.getFromFile("SYSINFO_BACK_LOBBY", "将返回大厅"));
                    return;
                case TCP_SOCKET_CONTINUE_RES.NO_MONEY:
                    onNotEnoughMoney();
                    break;
                default:
                    break;
            }
            ui.setGameModeUI(GAME_CLOW_MODE.AUDIENCE);
        }
    }

    /// <summary>
    /// Stops the current sequence and queues new steps. Example: cacha true and bonusGame true
    /// outside simplified mode queues content_BonusGame and then content_Cacha; cacha false queues
    /// content_WaitContinue.
    /// </summary>
    public void handleGameResult(bool cacha, bool bonusGame)
    {
        ui.forceToFrontCamera();
        sequencer.StopSequence(true);
        if (bonusGame && !AppManager.isSimplify)
        {
            AudioManager.Instance.playOnce(AudioManager.Instance.BonusStart);
            sequencer.AddNewSequence(content_BonusGame);
        }
        if (cacha)
        {
            sequencer.AddNewSequence(content_Cacha);
        }
        else
        {
            sequencer.AddNewSequence(content_WaitContinue);
        }
        sequencer.StartSequence();
    }

    #region Results
    public string content_BonusGame()
    {
        ui.setGameModeUI(GAME_CLOW_MODE.BONUS_GAME);
        // The bonus request is not awaited.
        ServerProxy.getBonus().forget();
        return "bonusGame";
    }

    public string content_Cacha()
    {
        AudioManager.Instance.playOnce(AudioManager.Instance.Catch_Success);
        waitShareContinue();
        return string.Empty;
    }

    public string content_NonCacha()
    {
        // NonCacha effects
        AudioManager.Instance.playOnce(AudioManager.Instance.Catch_Fail);
        ui.showNoCachaEffect(true);
        return string.Empty;
    }

    public string content_WaitContinue()
    {
        waitContinue();
        return string.Empty;
    }
    #endregion

    public void StartBonusGame(BonusSpinItemData[] dailySpinItems, int targetIndex, int awardType)
    {
        ui.showBonus(dailySpinItems, targetIndex, awardType);
    }

    public void setPlayerUI(string name, string url)
    {
        ui.setCurrentPlayerUI(name, url);
    }

    public void connectToGame()
    {
        C2SPacketManager.Instance.connectToGame(DataStore.player.accountId, (uint)DataStore.player.currentArcadeId);
    }

    /// <summary>
    /// Reopens both command gates and starts a 30-second round.
    /// </summary>
    private void newRound()
    {
        ui.setGameModeUI(GAME_CLOW_MODE.PLAYING);
        ui.showReadyGoEffect();
        enableCommand = true;
        enableClowDown = true;
        ui.showNoCachaEffect(false);
        playPlayingBGM();
        gameTicker.onTick = ui.setRoundRemainingTime;
        // Time-up goes through onControlCommand, so the same gates apply as a player's CATCH.
        gameTicker.onTimeUp = () => onControlCommand(DIRECTION.CATCH);
        gameTicker.count(30);
    }

    private void sendCommandToServer(DIRECTION command)
    {
        C2SPacketManager.Instance.sendGameCmd(command);
    }

    /// <summary>
    /// Other commands need only enableCommand. CATCH also needs enableClowDown, and it locks both
    /// gates before the command is sent.
    /// </summary>
    public void onControlCommand(DIRECTION command)
    {
        if (!enableCommand) return;
        if (command == DIRECTION.CATCH)
        {
            if (!enableClowDown)
                return;

            onClowDown();
        }
        sendCommandToServer(command);
    }

    private void onClowDown()
    {
        enableCommand = false;
        enableClowDown = false;

        // Stops the round countdown so its time-up cannot send a second CATCH.
        gameTicker.interrupt();
        AudioManager.Instance.playOnce(AudioManager.Instance.Catch);
    }

    public void waitShareContinue()
    {
        ui.updatePlayerInfo();
        playNormalBGM();
        ui.setGameModeUI(GAME_CLOW_MODE.CONTINUE_CATCH);
        ShareBoxUI shareBox = ui.cachaEffect.GetComponent<ShareBoxUI>();
        // The share box shows the ten-second window after a catch; time-up sends TIMEOUT.
        gameTicker.onTick = shareBox.setTime;
        gameTicker.onTimeUp = () => C2SPacketManager.Instance.sendContinueReq(WEB_SOCKET_CONTINUE_REQ.TIMEOUT);
        gameTicker.count(10);
    }

    public void waitContinue()
    {
        ui.updatePlayerInfo();
        playNormalBGM();
        ui.setGameModeUI(GAME_CLOW_MODE.CONTINUE);
        // Same ten-second window as after a catch, but it uses the continue timer on the main UI.
        gameTicker.onTick = ui.setContinueRemainingTime;
        gameTicker.onTimeUp = () => C2SPacketManager.Instance.sendContinueReq(WEB_SOCKET_CONTINUE_REQ.TIMEOUT);
        gameTicker.count(10);
    }

    /// <summary>
    /// Coroutine that updates every 0.1 s using whole seconds truncated down. With time 10, 9.95 s
    /// left shows 9. The no-catch effect is hidden while 6 to just under 7 seconds remain.
    /// </summary>
    public IEnumerator startContinueCountDown(float time, Action callback = null)
    {
        var endTime = UnityEngine.Time.time + time;
        while (endTime > UnityEngine.Time.time)
        {
            int remainTime = (int)(endTime - UnityEngine.Time.time);
            if (remainTime == 6)
            {
                ui.showNoCachaEffect(false);
            }
            ui.setContinueRemainingTime((int)(endTime - Time.time));
            yield return new WaitForSeconds(0.1f);
        }

        if (callback != null)
        {
            // Runs once, after the time is up.
            callback();
        }
        yield return null;
    }

    public async Task changeArcade()
    {
        // resetUI runs only after the loading screen has started; its sync is not awaited, so
        // loadingEnd can come before the server reply.
        await SysInfoManager.Instance.loadingStart();
        resetUI();
        SysInfoManager.Instance.loadingEnd().forget();
    }

    private void onCancelPreorderConfirmed()
    {
        // Not awaited; reqCancelPreorder shows its own message on failure.
        reqCancelPreorder().forget();
    }
}
