/*
 * Drives one lobby room button. SetButtonInfo copies a RoomInfo into the labels, icon, tag, price
 * groups and level badge, and converts its expiry; Update then ticks the countdown and swaps the
 * game tag at random intervals. A tap goes through the base button's blocking handler into
 * onRoomButtonClick, which records the button's index and calls enterArcade. enterArcade asks the
 * server to select the room type and then to enter the player's current arcade. It shows a loading
 * box only if this takes over two seconds, and moves to the main page on success.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using System.Threading.Tasks;

public class RoomButton : ButtonBase
{
    //ui variable
    public UrlImage urlImage;
    public Text roomText;
    public Text coinText;

    [Header("Discount Use")]
    public Text originCostText;
    public Text discountCostText;
    public Text textLevelLimit;
    public Text RemainingTime;
    public GameObject levelGroup;
    public GameObject normalCostGroup;
    public GameObject discountCostGroup;

    //variable
    private string roomType;
    private string gameName;
    /// <summary>
    /// Scale saved on press and restored on release. It is a zero vector until the first press, so
    /// release relies on press having run first.
    /// </summary>
    private Vector3 originScale;

    //ui variable
    private RoomInfo roomInfo;
    private long expireTime;
    public Image roomTagImg;
    public Sprite[] roomTagSprite;
    /// <summary>
    /// Position of this button in the room list, copied to RoomClowManager.lastRoomUiIdx when
    /// tapped.
    /// </summary>
    private int uiIdx;
    private string imgUrl;
    private Coroutine hintRoutine;
    public Image gameTagImg;
    public Sprite[] gameTagSprite;
    /// <summary>
    /// Seconds until the next game-tag swap. It starts at 0, so the first Update with a positive
    /// deltaTime swaps at once.
    /// </summary>
    private float gameTagSwapInterval;
    private float gameTagSwapTimer;

    private void Awake()
    {
        // Tap handling goes through the base ButtonBase, which is given onRoomButtonClick as its
        // blockingHandler.
        isSpecial = true;
        blockingHandler = onRoomButtonClick;
    }

    void Update()
    {
        //更新過期倒數時間
        if (expireTime > 0)
        {
            RemainingTime.text = Util.calculateRemainTime(expireTime);
            if (!RemainingTime.gameObject.activeSelf)
            {
                RemainingTime.gameObject.SetActive(true);
            }
        }
        else if (RemainingTime.gameObject.activeSelf)
        {
            RemainingTime.gameObject.SetActive(false);
        }

        gameTagSwapTimer += Time.deltaTime;
        if (gameTagSwapTimer > gameTagSwapInterval)
        {
            // The next interval is a whole number from 0 to 29 seconds and the sprite index is 0
            // or 1, because the int overloads of Random.Range exclude the maximum.
            gameTagSwapInterval = UnityEngine.Random.Range(0, 30);
            gameTagSwapTimer = 0;
            gameTagImg.sprite = gameTagSprite[UnityEngine.Random.Range(0, 2)];
        }
    }

    public void SetButtonInfo(RoomInfo info, int uiIdx)
    {
        this.uiIdx = uiIdx;

        roomInfo = info;
        roomText.text = Util.toNewLine(roomInfo.name);

        imgUrl = roomInfo.icon;
        urlImage.setUrl(imgUrl, true).forget();
        setTagImage();
        // Positive costs get group separators, e.g. 12500 becomes 12,500 in an English culture;
        // zero or negative costs show 0.
        coinText.text = (roomInfo.coinCost > 0) ? string.Format("{0:N0}", roomInfo.coinCost) : "0";
        updateCoinCostInfo(info.coinCost, info.discountCost);

        // The level badge appears only for rooms that require level 2 or above.
        if (roomInfo.level > 1)
        {
            levelGroup.SetActive(true);
            textLevelLimit.text = roomInfo.level.ToString();
        }
        else
        {
            levelGroup.SetActive(false);
        }

        // The room id is kept as the room type sent to ServerProxy.selectRoom when tapped.
        roomType = roomInfo._id;
        setGameName(GameDefine.SCENE_GAME_CLOW_WATCH_NH);
        // 域的時間轉毫秒，這邊轉相同單位做比較
        expireTime = (long)info.expired / 1000;  //限時機售後倒數方便閱讀，轉為秒為單位
    }

    private void updateCoinCostInfo(int originCost, int discountCost)
    {
        // A positive discount swaps the plain price group for the group showing both original and
        // discounted prices. Otherwise the discount texts keep their old values while hidden.
        var showDiscountCost = discountCost > 0;

        discountCostGroup.SetActive(showDiscountCost);
        normalCostGroup.SetActive(!showDiscountCost);

        if (showDiscountCost)
        {
            originCostText.text = String.Format("{0:N0}", originCost);
            discountCostText.text = String.Format("{0:N0}", discountCost);
        }
    }

    private void setTagImage()
    {
        // A null tag list hides the tag image entirely.
        if (roomInfo.tag == null)
        {
            roomTagImg.gameObject.SetActive(false);
            return;
        }

        //有多個標籤顯示時，依標籤對照表取優先順序最大的那個
        Sprite img = roomTagSprite[0];
        roomTagImg.gameObject.SetActive(true);
        // Tags are checked in the order 1, 2, 3, 4, and the first one present picks sprite 0 to 3,
        // so a room tagged [3, 2] shows sprite 1. If none of these is present the image is hidden,
        // though sprite 0 is still assigned.
        if (Util.toList<int>(roomInfo.tag).Contains(1))
        {
            img = roomTagSprite[0];
        }
        else if (Util.toList<int>(roomInfo.tag).Contains(2))
        {
            img = roomTagSprite[1];
        }
        else if (Util.toList<int>(roomInfo.tag).Contains(3))
        {
            img = roomTagSprite[2];
        }
        else if (Util.toList<int>(roomInfo.tag).Contains(4))
        {
            img = roomTagSprite[3];
        }
        else
        {
            roomTagImg.gameObject.SetActive(false);
        }
        roomTagImg.sprite = img;
    }

    private void setGameName(string name)
    {
        gameName = name;
    }

    private async Task onRoomButtonClick()
    {
        // Taps are ignored while the main page is showing.
        if (!PageManager.Instance.isInPage(PageName.main))
        {
            RoomClowManager.lastRoomUiIdx = uiIdx;
            AudioManager.Instance.playOnce(AudioManager.Instance.Click_2);
            await enterArcade();
        }
    }

    private async Task enterArcade()
    {
        // The loading box appears only if the server calls take longer than two seconds; stopping
        // the coroutine before then keeps it from ever showing.
        hintRoutine = StartCoroutine(delayLoadingHint());

        Result result = await ServerProxy.selectRoom(roomType);
        if (result != Result.SUCCEED)
        {
            // The hint is stopped before the message box, and the loading box is hidden in case
            // the two-second hint already opened it.
            StopCoroutine(hintRoutine);
            await SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("SYSINFO_SELECT_ROOM_FAILED", "选择机台类型失败"), 3f);
            SysInfoManager.Instance.showResourcesLoadingBox(false);
            return;
        }

        DataStore.currentRoomInfo = roomInfo;
        // Fakes progress with a random value from 26 to 92 once the room is selected; the hint
        // coroutine uses 1 to 24.
        SysInfoManager.Instance.setResourcesLoadingProgress(UnityEngine.Random.Range(26, 93));

        // Entry uses DataStore.player.currentArcadeId rather than the room id.
        result = await ServerProxy.enterArcade(DataStore.player.currentArcadeId);
        StopCoroutine(hintRoutine);
        SysInfoManager.Instance.showResourcesLoadingBox(false);
        if (result == Result.SUCCEED)
        {
            await PageManager.Instance.nextPage(PageName.main);
        }
        else
        {
            // Any failed enter result shows this no-free-machine message.
            await SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("SYSINFO_NO_AVALIBLE_ROOM", "目前没有空閒机台"), 3f);
        }
    }

    private IEnumerator delayLoadingHint()
    {
        yield return new WaitForSeconds(2);
        SysInfoManager.Instance.showResourcesLoadingBox(true);
        SysInfoManager.Instance.setResourcesLoadingProgress(UnityEngine.Random.Range(1, 25));
    }

    /// <summary>
    /// Sets the scale to 0.95 on every axis, whatever the previous scale was, after saving that
    /// scale for onRoomButtonRelease.
    /// </summary>
    private void onRoomButtonPress()
    {
        RectTransform btnTran = base.gameObject.GetComponent<RectTransform>();
        originScale = btnTran.localScale;
        btnTran.localScale = new Vector3(0.95f, 0.95f, 0.95f);
    }

    private void onRoomButtonRelease()
    {
        RectTransform btnTran = base.gameObject.GetComponent<RectTransform>();
        btnTran.localScale = new Vector3(originScale.x, originScale.y, originScale.z);
    }
}
