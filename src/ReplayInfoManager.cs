/*
 * Replay list page: on Start it fetches replays for the player's current arcade, creates one
 * ReplayInfoItem row per entry under the grid, and shows the empty message when none arrived.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using UnityEngine;

public class ReplayInfoManager : MonoBehaviour 
{
    public GameObject nullMsg;
    public GameObject InfoGrid;
    public GameObject replayInfoItemObj;
    public List<ReplayInfo> replayList = new List<ReplayInfo>();

    // Use this for initialization
    void Start () 
    {
        TaskExtensions.forget(requestReplayList());
    }

    async Task requestReplayList()
    {
        ReplayInfo[] info = await ServerProxy.replayRequest(DataStore.player.currentArcadeId);
        // A null reply leaves the previous list, initially empty, so the empty message is shown.
        if (info != null)
        {
            replayList = new List<ReplayInfo>();
            for (int i = 0; i < info.Length; i++)
            {
                replayList.Add(info[i]);
                GameObject obj = Util.createGameObjWithPrefab(replayInfoItemObj, InfoGrid.transform);
                ReplayInfoItem uiObj = obj.GetComponent<ReplayInfoItem>();
                uiObj.setReplayInfo(info[i]);
            }
        }
        
        if (replayList.Count > 0)
        {
            nullMsg.SetActive(false);
        }
        else
        {
            nullMsg.SetActive(true);
        }

    }
}
