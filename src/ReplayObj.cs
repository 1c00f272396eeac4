/*
 * Shows one replay list entry and opens the owning window's playback screen when its play button
 * is clicked; ReplayUI sets ui and calls setReplayInfo for each row.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ReplayObj : MonoBehaviour {    
	public string replayImgUrl;
	public string replayeUrl;
	public GameObject gotchaIcon;
	public Text productName;
	public Text playerName;
	public Text time;
	public ButtonBase playButton;
	public ReplayUI ui;

	void Start () {
		playButton.clickHandler = openPlayingScreen;
	}
	
	public void setReplayInfo(ReplayInfo info)
    {
		// playTime is milliseconds since the Unix epoch in UTC, shown in local time; 0 shows
		// "1970-01-01 00:00:00" on a UTC clock.
		DateTime dt = new DateTime(1970, 1, 1,0,0,0,DateTimeKind.Utc).AddMilliseconds(info.playTime);
		dt = dt.ToLocalTime();
		time.text = "時間 : " + dt.ToString ("yyyy-MM-dd HH:mm:ss");
		playerName.text = info.playerName;
		productName.text = info.productName;
		replayImgUrl = info.imgUrl;
		replayeUrl = info.replayUrl;
		// The gotcha icon is visible only for replays whose isCatch is set.
		if (info.isCatch) {
			gotchaIcon.SetActive (true);
		} else {
			gotchaIcon.SetActive (false);
		}
	}

	public void openPlayingScreen(){
		ui.replayScreen.SetActive(true);
	}
}
