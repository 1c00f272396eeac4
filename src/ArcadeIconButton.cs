/*
 * Shows one arcade's number, preorder count and status, and on click moves the player from their
 * current arcade to this one. SetButtonInfo picks the overlay object and status sprite, and leaves
 * the component disabled for the player's own arcade or an unknown status. The press and release
 * handlers shrink and restore the button. The click handler awaits leave and then enter, and each
 * step continues only on Result.OK.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Threading.Tasks;

public class ArcadeIconButton : ButtonBase
{
    public GameObject goPlaying;    // 别人在玩
    public GameObject goOccupied;   // 别人没玩
    public GameObject goSelf;       // 自己玩
    public Text roomText;
    public Text preorderText;
    public Image arcadeStatus;
    /// <summary>
    /// Indexed 0 for AVAILABLE, 1 for PLAYING, OCCUPIED and any other status, and 2 for the
    /// player's own arcade, so at least three sprites are needed.
    /// </summary>
    public Sprite[] arcadeStatusSprites;

    /// <summary>
    /// Saved on press so that release can restore the exact scale.
    /// </summary>
    Vector3 originScale;
    int arcadeId;


    private int _ticketCost;
    private int _coinCost;

    void Awake()
    {
        pointerDownHandler = onRoomButtonPress;
        pointerUpHandler = onRoomButtonRelease;
        blockingHandler = onRoomButtonClick;
    }

    public void SetButtonInfo(ArcadeInfo info)
    {
        roomText.text = info.id.ToString();
        preorderText.text = info.preorderCount.ToString();
        this.arcadeId = info.id;
        
        bool isClickAble = true;
        Sprite statusSprite;
        // PLAYING and OCCUPIED get identical visuals; only AVAILABLE shows goOccupied.
        switch (info.status)
        {
            case ROOM_STATUS.AVAILABLE:
                goPlaying.SetActive(false);
                goOccupied.SetActive(true);
                goSelf.SetActive(false);
                statusSprite = arcadeStatusSprites[0];
                break;
            case ROOM_STATUS.PLAYING:
                goPlaying.SetActive(true);
                goOccupied.SetActive(false);
                goSelf.SetActive(false);
                statusSprite = arcadeStatusSprites[1];
                break;
            case ROOM_STATUS.OCCUPIED:
                goPlaying.SetActive(true);
                goOccupied.SetActive(false);
                goSelf.SetActive(false);
                statusSprite = arcadeStatusSprites[1];
                break;
            default:
                goPlaying.SetActive(true);
                goOccupied.SetActive(false);
                goSelf.SetActive(false);
                // An unrecognised status looks busy and cannot be clicked.
                isClickAble = false;
                statusSprite = arcadeStatusSprites[1];
                break;
        }

        // The player's own arcade overrides whatever the status switch chose.
        if (info.id == DataStore.player.currentArcadeId)
        {
            goPlaying.SetActive(false);
            goOccupied.SetActive(false);
            goSelf.SetActive(true);
            isClickAble = false;
            statusSprite = arcadeStatusSprites[2];
        }

        arcadeStatus.sprite = statusSprite;

        this.enabled = isClickAble;
    }

    private void onRoomButtonPress()
    {
        RectTransform rt = gameObject.GetComponent<RectTransform>();
        this.originScale = rt.localScale;
        // Uses a fixed 0.95 scale rather than a fraction of the saved scale.
        rt.localScale = new Vector3(0.95f, 0.95f, 0.95f);
    }

    private void onRoomButtonRelease()
    {
        RectTransform rt = gameObject.GetComponent<RectTransform>();
        rt.localScale = new Vector3(originScale.x, originScale.y, originScale.z);
    }

    async private Task onRoomButtonClick()
    {
        AudioManager.Instance.playOnce(AudioManager.Instance.Click_2);

        // Clicking the arcade the player is already in does nothing.
        if(DataStore.player.currentArcadeId != arcadeId )
        {
            // If leaving does not return OK, the method ends without entering or showing a
            // message.
            Result leaveResult = await ServerProxy.leaveArcade(DataStore.player.currentArcadeId);
            if(leaveResult == Result.OK)
            {
                Result enterResult = await ServerProxy.enterArcade(arcadeId);
                if (enterResult == Result.OK)
                {
                    // Old scrolling messages are cleared before the scene switches to the new
                    // arcade.
                    DanmakuManager.Instance.destroyAllMessage();
                    await GameClowLogic.Instance.changeArcade();
                }
                else
                {
                    // Failure message box closes after 3 seconds.
                    await SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("SYSINFO_CHG_ARCADE_FAILED","切换机台失败"), 3f);
                }
            }
        }
    }
}
