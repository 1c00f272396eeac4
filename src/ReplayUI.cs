/*
 * Controls the replay window: a scroll list of replays for the player's current arcade and a
 * playback screen. Start wires the close buttons, empties the list and hides the playback screen.
 * requestReplayList fetches entries for DataStore.player.currentArcadeId and resizes the scroll
 * list. setReplayObjInfo fills a row by index and hands it this window, so the row's play button
 * can open replayScreen.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

public class ReplayUI : MonoBehaviour {

    // main
    public GameObject replayScreen;
    public ButtonBase closeReplayButton;
    public ButtonBase closeReplay;
    public ButtonBase closeReplayScreenButton;
    public LoopVerticalScrollRect replayScrollRect;

    public List<ReplayInfo> replayList = new List<ReplayInfo>();

    void Start()
    {
        closeReplayButton.clickHandler = onReplayClose;
        closeReplay.clickHandler = onReplayClose;

        closeReplayScreenButton.clickHandler = onPlayingScreenClose;

        replayList.Clear();
        replayScreen.SetActive(false);
    }        

    private void onReplayClose()
    {
        this.gameObject.GetComponent<PopUpEffect>().closeUI(false);
    }

    private void onPlayingScreenClose()
    {
        replayScreen.GetComponent<PopUpEffect>().closeUI(false);
    }// End of onPlayingScreenClose


    private async Task requestReplayList()
    {
        ReplayInfo[] info = await ServerProxy.replayRequest(DataStore.player.currentArcadeId);
        // On a null reply the old list and scroll contents stay as they were.
        if (info != null)
        {
            replayList = new List<ReplayInfo>();
            replayList.Clear();
            for (int i = 0; i < info.Length; i++)
            {
                replayList.Add(info[i]);
            }
            // totalCount must equal replayList.Count, because setReplayObjInfo indexes replayList
            // by row index.
            replayScrollRect.totalCount = replayList.Count;
            replayScrollRect.RefillCells(0);
        }
    }

    /// <summary>
    /// idx must lie in 0 to replayList.Count-1.
    /// </summary>
    private void setReplayObjInfo(GameObject obj, int idx)
    {
        ReplayObj replayObj = obj.GetComponent<ReplayObj>();
        replayObj.ui = this;
        replayObj.setReplayInfo(replayList[idx]);
    }



}
