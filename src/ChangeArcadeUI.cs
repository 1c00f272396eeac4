/*
 * Keeps a single menu panel that lists arcade machines in a recycling vertical scroll list, filled
 * page by page from the server. show() wires the close button and scroll callbacks, fills in the
 * current machine id and starts a first request. Reaching the top restarts the list from zero, and
 * reaching the bottom asks for entries after the last received id. Each request cancels the one
 * before it through the shared cts, and its results are appended to infoList, which the scroll
 * list reads by index when it binds cells.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

public class ChangeArcadeUI : MonoBehaviour {
    private static ChangeArcadeUI instance = null;
    public ButtonBase closeButton;
    public Text textCurrentArcadeTitle;
    public Text textCurrentArcdeId;
    public Text textTotalArcadeCount;
    public LoopVerticalScrollRect scrollRect;
    public List<ArcadeInfo> infoList = new List<ArcadeInfo>();
    bool hasInited = false;
    int currentReceivedId = 0;
    CancellationTokenSource cts;

    /// <summary>
    /// Returns the existing panel if there is one. Otherwise it loads the prefab, puts it under the
    /// main page if that is found, and lets a given parent replace that.
    /// </summary>
    public static ChangeArcadeUI GetInstance(Transform parent = null) {
        if (instance != null) {
            return instance;
        }
        GameObject ui = (GameObject)Instantiate(Resources.Load("NewUIPrefabs/GameClow/menu_changeroom"), Vector3.zero, Quaternion.identity);
        instance = ui.GetComponent<ChangeArcadeUI>();
        GameObject mainUI = GameObject.Find("page_main(Clone)");
        if (mainUI != null) {
            ui.transform.SetParent(mainUI.transform, false);
        }
        if (parent != null) {
            ui.transform.SetParent(parent, false);
        }
        return instance;
    }

    /// <summary>
    /// Cancels the token of any request still pending when the panel is destroyed.
    /// </summary>
    void OnDestroy() {
        if (cts != null) {
            cts.Cancel();
        }
    }

    void init() {
        hasInited = true;

        closeButton.clickHandler = close;
        closeButton.isCancel = true;

        textCurrentArcadeTitle.text = LanguageService.Instance.getFromFile("GAME_CLOW_NOW_ARCADE", "目前所在機台");

        scrollRect.prefabName = "obj_room";
        scrollRect.setNewItemData = bindArcadeIconData;
        scrollRect.RefillCells(0);

        TaskExtensions.forget(requestArcadeList());
        scrollRect.onReachTopThreshold = refreshAllArcade;
        scrollRect.onReachBottomThreshold = requestMoreArcade;
    }

    void refreshAllArcade() {
        currentReceivedId = 0;
        TaskExtensions.forget(requestArcadeList());
    }

    void requestMoreArcade() {
        TaskExtensions.forget(requestArcadeList(false));
    }

    /// <summary>
    /// A renew clears the list and count first, and later pages append. The last entry's id becomes
    /// the paging cursor: a page ending with id 57 makes the next bottom request pass 57. A total
    /// of 0 leaves the old count text as it was.
    /// </summary>
    void updateArcadeData(ArcadeInfo[] roomInfoList, int totalCount, bool isRenew) {
        if (isRenew) {
            scrollRect.totalCount = 0;
            infoList.Clear();
        }
        if (roomInfoList.Length > 0) {
            scrollRect.totalCount += roomInfoList.Length;
            currentReceivedId = roomInfoList[roomInfoList.Length - 1].id;
            for (int i = 0; i < roomInfoList.Length; i++) {
                infoList.Add(roomInfoList[i]);
            }
        }
        // update total
        if (totalCount != 0) {
            textTotalArcadeCount.text = totalCount + LanguageService.Instance.getFromFile("GAME_CLOW_ARCADE_TOTAL", "機台數量");
        }
        scrollRect.RefillCells(0);
    }

    /// <summary>
    /// idx indexes infoList, so scrollRect.totalCount must match its length, and updateArcadeData
    /// keeps them in step.
    /// </summary>
    void bindArcadeIconData(GameObject obj, int idx) {
        ArcadeIconButton btn = obj.GetComponent<ArcadeIconButton>();
        if (null != btn) {
            ArcadeInfo info = infoList[idx];
            btn.SetButtonInfo(info);
        }
    }

    /// <summary>
    /// A renew sends 0 as the start id. Any exception, including cancellation, is swallowed and
    /// leaves the list unchanged.
    /// </summary>
    async Task requestArcadeList(bool isRenew = true) {
        try {
            if (cts != null) {
                cts.Cancel();
            }
            cts = new CancellationTokenSource();
            Tuple<ArcadeInfo[], int> result = await ServerProxy.selectMType(
                DataStore.player.currentRoomId, isRenew ? 0 : currentReceivedId, cts.Token);
            updateArcadeData(result.Item1, result.Item2, isRenew);
        } catch { }
    }

    public void show() {
        init();
        textCurrentArcdeId.text = DataStore.player.currentArcadeId.ToString();
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Only hides the panel, so GetInstance later returns this same object.
    /// </summary>
    public void close() {
        gameObject.SetActive(false);
    }
}
