/*
 * Runs the leaderboard window: day, week and all-time tabs, a list of rows, and a player detail
 * popup. Start wires every close and tab handler and records the popup rank text's resting top
 * offset in numLevY, which RankObj offsets from. It then asks for the day ranks and selects the day
 * tab; the scroll list's rows are filled from getRankList's results by setRankInfo. Each tab handler
 * resets all tab backgrounds and colours through changeRankContent, then shows its own background,
 * asks for its ranks and highlights its button. The request methods replace rankInfo with
 * server results for list type 0, 1 or 2 and refill the scroll list from its start.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
public class RankUI : MonoBehaviour
{



    // main
    public ButtonBase CloseRankButton;

    //buttons on top
    public ButtonBase DayRankButton;
    public ButtonBase WeekRankButton;
    public ButtonBase TotalRankButton;
    /// <summary>
    /// Latest server rank entries; its count sets the scroll list length.
    /// </summary>
    public List<RankInfo> rankInfo = new List<RankInfo>();

    //playerInfo
    public ButtonBase closePlayerInfoButton;
    public ButtonBase closePlayerInfo;
    public ButtonBase closePlayerInfoScreen;
    public Text VipLv;
    public Text PlayerName;
    public Text TotalScore;
    public Text NumLev;
    public Text TopScore;
    public Text SecondScore;
    public Image NumLevBg;
    public GameObject RoomButton1;
    public GameObject NullScore1;
    public GameObject RoomButton2;
    public GameObject NullScore2;


    //rank background and content
    public GameObject[] rankBg;
    public GameObject rankObjPrefab;
    public GameObject girdWithRank;

    public RectTransform RankTopButtons;
    public RectTransform RankPlayerInfo;

    /// <summary>
    /// Resting top offset of the popup rank text, captured once in Start before any row click can
    /// move it.
    /// </summary>
    public float numLevY;
    public LoopVerticalScrollRect rankList;

    public void Start()
    {

        CloseRankButton.clickHandler = onCloseRankButtonClick;
        // The window's own ButtonBase also closes it, so a click on the backdrop acts like the
        // close button.
        this.gameObject.GetComponent<ButtonBase>().clickHandler = onCloseRankButtonClick;
        DayRankButton.clickHandler = onDayRankClick;
        WeekRankButton.clickHandler = onWeekRankClick;
        TotalRankButton.clickHandler = onTotalRankClick;
        closePlayerInfo.clickHandler = onClosePlayerInfo;
        closePlayerInfoButton.clickHandler = onClosePlayerInfo;
        closePlayerInfoScreen.clickHandler = onClosePlayerInfo;

        // Must run before any row is clicked, since RankObj places NumLev relative to this value.
        numLevY = NumLev.GetComponent<RectTransform>().offsetMax.y;

        rankList.setNewItemData = setRankInfo;
        requestRankList();
        changeRankContent();
        rankBg[0].SetActive(true);
        // Same highlight the day tab handler applies: white images and a light blue label.
        foreach(Image img in DayRankButton.GetComponentsInChildren<Image>()){
			img.color = Color.white;
		}
        DayRankButton.GetComponentInChildren<Text>().color = new Color(0.654f, 0.866f, 1f);
    }

    public async void requestRankList()
    {
        RankInfo[] info = await ServerProxy.getRankList(0);
        // A null reply keeps the previous entries, but the list is still resized and refilled from
        // index 0 with them.
        if (info != null)
        {
            rankInfo.Clear();
            for (int i = 0; i < info.Length; i++)
            {
                rankInfo.Add(info[i]);
            }
        }
        rankList.totalCount = rankInfo.Count;
        rankList.RefillCells(0);
    }
    public async void requestWeekRankList()
    {
        RankInfo[] info = await ServerProxy.getRankList(1);
        if (info != null)
        {
            rankInfo.Clear();
            for (int i = 0; i < info.Length; i++)
            {
                rankInfo.Add(info[i]);
            }
        }
        rankList.totalCount = rankInfo.Count;
        rankList.RefillCells(0);
    }
    public async void requestTotalRankList()
    {
        RankInfo[] info = await ServerProxy.getRankList(2);
        if (info != null)
        {
            rankInfo.Clear();
            for (int i = 0; i < info.Length; i++)
            {
                rankInfo.Add(info[i]);
            }
        }

        rankList.totalCount = rankInfo.Count;
        rankList.RefillCells(0);
    }


    void setRankInfo(GameObject obj, int idx)
    {
        RankObj row = obj.GetComponent<RankObj>();
        row.SetRankInfo(idx);
        row.rankUI = this;
        row.RankPlayerNameText.text = rankInfo[idx].name;
        row.RankScoreText.text = string.Format("{0:N0}", rankInfo[idx].score);
    }
    public void onCloseRankButtonClick()
    {
        this.gameObject.GetComponent<PopUpEffect>().closeUI( true );
    }

    private void onDayRankClick()
    {
        // Clicking the tab that is already shown does nothing, so its highlight stays as set.
        if (rankBg[0].activeSelf == false)
        {
			changeRankContent();
			rankBg[0].SetActive(true);
			requestRankList();
			foreach(Image img in DayRankButton.GetComponentsInChildren<Image>()){
				img.color = Color.white;
			}
            DayRankButton.GetComponentInChildren<Text>().color = new Color(0.654f, 0.866f, 1f);
        }
    }

    private void onWeekRankClick()
    {
        if (rankBg[1].activeSelf == false)
        {
			changeRankContent();
			rankBg[1].SetActive(true);
			requestWeekRankList();
			foreach(Image img in WeekRankButton.GetComponentsInChildren<Image>()){
				img.color = Color.white;
			}
            WeekRankButton.GetComponentInChildren<Text>().color = new Color(0.654f, 0.866f, 1f);
        }
    }

    private void onTotalRankClick()
    {
        if (rankBg[2].activeSelf == false)
        {
			changeRankContent();
			rankBg[2].SetActive(true);
			requestTotalRankList();
			foreach(Image img in TotalRankButton.GetComponentsInChildren<Image>()){
				img.color = Color.white;
			}
            TotalRankButton.GetComponentInChildren<Text>().color = new Color(0.654f, 0.866f, 1f);
        }
    }

    /// <summary>
    /// Greys every Image and Text under RankTopButtons, so callers must reapply the chosen tab's
    /// highlight afterwards.
    /// </summary>
    public void changeRankContent()
    {
        for (int i = 0; i < rankBg.Length; i++)
        {
            rankBg[i].SetActive(false);
        }
		foreach(Image img in RankTopButtons.GetComponentsInChildren<Image>()){
			img.color = new Color(181 / 255f, 180 / 255f, 175 / 255f);
		}
        foreach(Text txt in RankTopButtons.GetComponentsInChildren<Text>()){
            txt.color = new Color(181 / 255f, 180 / 255f, 175 / 255f);
		}
    }

    public void openPlayerInfo()
    {
        RankPlayerInfo.gameObject.SetActive(true);
    }

    public void onClosePlayerInfo()
    {
        RankPlayerInfo.GetComponent<PopUpEffect>().closeUI(false);
    }

    /// <summary>
    /// Builds twenty placeholder rows indexed 0 to 19 under girdWithRank, each pointed back at this
    /// window so its click can fill the popup. Nothing calls it now: the rows come from getRankList.
    /// </summary>
    private void CreateRank(int num)
    {
        for (int i = 0; i < 20; i++)
        {
            GameObject go = Util.createGameObjWithPrefab(rankObjPrefab, girdWithRank.transform);
            go.GetComponent<RankObj>().SetRankInfo(i);
            go.GetComponent<RankObj>().rankUI = this;
        }
    }
}
