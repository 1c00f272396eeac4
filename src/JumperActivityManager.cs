/*
 * Walks the cached activity list with a static cursor, opening one type-0 activity pop-up per
 * call. Once none remain, it hands over to LobbyMessage.nextMessage.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class JumperActivityManager : MonoBehaviour
{
    private static int searchIdx = 0;

    void Awake()
    {
        searchIdx = 0;
        isFirstTimeLobby = true;
    }

    private bool isFirstTimeLobby = true;
    void OnEnable()
    {
        // The first enable after Awake is skipped, and each later re-enable shows the next pop-up.
        if(isFirstTimeLobby)
        {
            isFirstTimeLobby = false;
            return;
        }

        JumperActivityManager.nextJumperActivity();
    }

    public static void nextJumperActivity()
    {
        if (null != DataStore.cache.activityInfoList)
        {
            List<ActivityInfo> activityList = DataStore.cache.activityInfoList;
            // For types [1,0,0], the first two calls show entries 1 and 2, and the third call
            // reaches LobbyMessage.
            while(searchIdx < activityList.Count)
            {
                if(activityList[searchIdx].activityType == 0)
                {
                    PopActivityUI.Instance.showUI(activityList[searchIdx]);
                    ++searchIdx;
                    return;
                }

                ++searchIdx;
            }
        }

        LobbyMessage.nextMessage();
    }
}
