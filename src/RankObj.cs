/*
 * Fills one leaderboard row from its index and opens the player detail popup with that row's data
 * when its user button is clicked. SetRankInfo derives rank, name and score from the zero-based
 * index, picks a medal sprite for the top three and wires the button. The click handler then
 * copies the row's shown texts and sprite into the RankUI popup. rankUI must be set before the
 * button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankObj : MonoBehaviour {
    public Text RankLVText;
    public Text RankPlayerNameText;
    public Text RankScoreText;
    public Image LevelImage;
    public Sprite[] LevelSprite;

    private int RankLv;
    private ButtonBase RankPlayerInfoButton;
    private int RankID;

    public RankUI rankUI;

    /// <summary>
    /// Shown rank is index+1 and score is 200 times that, with group separators; index 4 gives rank
    /// "5" and score "1,000", while the name uses index as is, "玩家4號".
    /// </summary>
    public void SetRankInfo(int index)
    {
        RankLVText.text = (index + 1).ToString();
        RankPlayerNameText.text = "玩家" + index + "號";
        RankScoreText.text = string.Format("{0:N0}", (200*(index + 1)));
        RankID = index;
        // Indices 0 to 2 get their own sprites, and the rank text's top edge is lowered by 15
        // units. Every later row uses LevelSprite[3], so the array needs at least four entries.
        if (index == 0)
        {
            LevelImage.sprite = LevelSprite[0];
            RankLVText.GetComponent<RectTransform>().offsetMax = new Vector2(RankLVText.GetComponent<RectTransform>().offsetMax.x, RankLVText.GetComponent<RectTransform>().offsetMax.y-15);
        }
        else if (index == 1)
        {
            LevelImage.sprite = LevelSprite[1];            
            RankLVText.GetComponent<RectTransform>().offsetMax = new Vector2(RankLVText.GetComponent<RectTransform>().offsetMax.x, RankLVText.GetComponent<RectTransform>().offsetMax.y - 15);
        }
        else if (index == 2)
        {
            LevelImage.sprite = LevelSprite[2];            
            RankLVText.GetComponent<RectTransform>().offsetMax = new Vector2(RankLVText.GetComponent<RectTransform>().offsetMax.x, RankLVText.GetComponent<RectTransform>().offsetMax.y - 15);
        }
        else
        {
            LevelImage.sprite = LevelSprite[3];
        }

        // Needs a child named "UserButton" carrying a ButtonBase.
        RankPlayerInfoButton = transform.Find("UserButton").GetComponent<ButtonBase>();
        RankPlayerInfoButton.clickHandler = onPlayerInfoClick;
    }

    private void onPlayerInfoClick()
    {
        rankUI.openPlayerInfo();
        rankUI.VipLv.text = "12";
        rankUI.PlayerName.text = RankPlayerNameText.text;
        rankUI.TotalScore.text = RankScoreText.text;
        rankUI.NumLev.text = RankLVText.text;
        rankUI.TopScore.text = RankScoreText.text;
        rankUI.SecondScore.text = "--";
        rankUI.NumLevBg.sprite = LevelImage.sprite;
        rankUI.RoomButton1.SetActive(true);
        rankUI.RoomButton2.SetActive(false);
        rankUI.NullScore1.SetActive(false);
        rankUI.NullScore2.SetActive(true);
        // Mirrors the row layout: the top three set the popup rank text 15 below numLevY, and
        // others set it back to numLevY, so reopening the popup for different rows never stacks
        // offsets.
        if (RankID == 0 || RankID == 1 || RankID == 2)
        {
            rankUI.NumLev.GetComponent<RectTransform>().offsetMax = new Vector2(RankLVText.GetComponent<RectTransform>().offsetMax.x, rankUI.numLevY - 15);
        }
        else
        {
            rankUI.NumLev.GetComponent<RectTransform>().offsetMax = new Vector2(RankLVText.GetComponent<RectTransform>().offsetMax.x, rankUI.numLevY);
        }
    }
}
