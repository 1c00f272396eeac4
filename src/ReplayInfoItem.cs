/*
 * One row in the replay list: setReplayInfo fills avatar, level, name and a relative age, and
 * wires the replay button. Clicking warns first if the player holds an arcade preorder, cancelling
 * it on confirm; replayCallback then either reports the video is still uploading or stores the
 * replay path in the cache and opens the replay page.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReplayInfoItem : MonoBehaviour 
{
	public UrlImage userImage;
    public Text lvText;
    public Text nameText;
    public Text timeText;
    public ButtonBase replayBt;

    ReplayInfo replayInfo;

    static System.Action clickEventFunction;

    public void setReplayInfo(ReplayInfo info)
    {
        replayInfo = info;
        TaskExtensions.forget(userImage.setUrl(info.playerUrl, false));
        lvText.text = info.playerLV.ToString();
        nameText.text = info.playerName;
        // createdAt is Unix milliseconds; both times get the same local base UTC offset, so it
        // cancels in the difference and only elapsed time matters.
        var startTime = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc).AddMilliseconds(info.createdAt) + System.TimeZoneInfo.Local.BaseUtcOffset;
        var currentTime = System.DateTime.UtcNow + System.TimeZoneInfo.Local.BaseUtcOffset;

       // Shows the largest whole unit: 1 day 5 hours shows 1 day, 3 hours 20 minutes shows 3
       // hours, and under an hour shows minutes, which is 0 under a minute.
       if((currentTime - startTime).Days >= 1)
        {
            string showText = LanguageService.Instance.getFromFile("GAME_CLOW_TIME_DAY", "{0}天前");
            showText = string.Format(showText, (currentTime - startTime).Days.ToString());
            timeText.text = showText;
        }
        else if (((currentTime - startTime).Days <= 0) && ((currentTime - startTime).Hours >= 1))
        {
            string showText = LanguageService.Instance.getFromFile("GAME_CLOW_TIME_HOUR", "{0}小时前");
            showText = string.Format(showText, (currentTime - startTime).Hours.ToString());
            timeText.text = showText;
        }
        else if((currentTime - startTime).Hours <= 0)
        {
            string showText = LanguageService.Instance.getFromFile("GAME_CLOW_TIME_MINUTE", "{0}分钟前");
            showText = string.Format(showText, (currentTime - startTime).Minutes.ToString());
            timeText.text = showText;
        }

        replayBt.clickHandler = openReplayScreen;
    }

    void openReplayScreen()
    {
        if (0 < DataStore.player.preorderArcadeId)
        {
            string warning = LanguageService.Instance.getFromFile("GAME_CLOW_WARNING_CANCEL_PREORDER", "亲, 离开后您的预约将被取消\n是否确定离开 ? ");

            warning = Util.toNewLine(warning);

            TaskExtensions.forget(SysInfoManager.Instance.showMsgBox(
                warning,
                -1,
                null,
                //確定
                delegate { 
                    // The preorder id is read again when OK is pressed; the cancel and replay run
                    // only if it is still positive, otherwise nothing happens.
                    if (0 < DataStore.player.preorderArcadeId)
                    {
                        TaskExtensions.forget(GameClowLogic.Instance.reqCancelPreorder());
                        replayCallback();
                    }
                },
                //取消
                delegate { }));
        }
        else
        {
            replayCallback();
        }
    }

    void replayCallback()
    {
        // An empty replayUrl gives the still-uploading message instead of opening the page.
        if (0 == string.Compare(replayInfo.replayUrl, string.Empty))
        {
            TaskExtensions.forget(SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("GAME_CLOW_REPLAY_LOADING", "资料上传中,请稍后再试"), 3.0f));
        }
        else
        {
            // ReplayView reads this cache value, appended to the server's replay base URL, when it
            // is enabled.
            DataStore.cache.replayUrl = replayInfo.replayUrl;
            TaskExtensions.forget(PageManager.Instance.nextPage(PageName.replay));
        }
    }
}
