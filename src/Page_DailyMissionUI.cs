/*
 * Rebuilds the daily mission page each time it is enabled: refresh fetches the mission points,
 * missions and chests, remakes the mission rows, shows one chest per server entry and stores the
 * number of chests ready to open in Preferences.missionChest. A chest click runs openChest, which
 * opens it on the server, shows the first item it gave and then refreshes the page.
 */
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The daily mission page: today's missions as TaskHintUI rows, the mission points, and the
/// TaskChestUI chests; a chest the points cover opens through getChest and shows what it gave.
/// </summary>
public class Page_DailyMissionUI : MonoBehaviour
{
    public Text textMissionPoint;
    public GameObject taskHintPrefab;
    public Transform taskHintRoot;
    public TaskChestUI[] chests;

    /// <summary>
    /// The rows of the last refresh, destroyed before the next refresh builds its own.
    /// </summary>
    private List<GameObject> rows = new List<GameObject>();

    void OnEnable()
    {
        refresh();
    }

    async void refresh()
    {
        var missionData = await ServerProxy.getMission(CancellationToken.None);
        // A failed call leaves the page as it was.
        if (missionData == null)
        {
            return;
        }
        textMissionPoint.text = missionData.Item1.ToString();

        foreach (GameObject row in rows)
        {
            Destroy(row);
        }
        rows.Clear();
        TaskHintData[] missions = missionData.Item2 ?? new TaskHintData[0];
        for (int i = 0; i < missions.Length; i++)
        {
            GameObject row = Util.createGameObjWithPrefab(taskHintPrefab, taskHintRoot);
            row.GetComponent<TaskHintUI>().setByData(missions[i]);
            rows.Add(row);
        }

        TaskChestData[] chestData = missionData.Item3 ?? new TaskChestData[0];
        int ready = 0;
        for (int i = 0; i < chests.Length; i++)
        {
            // Chest slots beyond the server's list are hidden; with 4 slots and 3 entries, slot 3
            // is off.
            chests[i].gameObject.SetActive(i < chestData.Length);
            if (i < chestData.Length)
            {
                chests[i].setByData(chestData[i], missionData.Item1);
                chests[i].clickCallback = openChest;
                // Ready means not opened and covered by the points: 30 points make a chest needing
                // 30 ready, but not one needing 40.
                if (chestData[i].open == 0 && chestData[i].pointNeed <= missionData.Item1)
                {
                    ready++;
                }
            }
        }
        Preferences.missionChest = ready;
    }

    async void openChest(int chestIndex, int pointNeed)
    {
        // Read before the call and handed to GetItemUI.
        int coinBefore = DataStore.player.coin;
        ChestData[] items = await ServerProxy.getChest(chestIndex, CancellationToken.None);
        if (items != null && items.Length > 0)
        {
            // Only the first item is shown, and a product of "0" is passed as the coin flag.
            GetItemUI.Instance.showUI(items[0].name, items[0].quantity, items[0].icon, items[0].product,
                TopBarManager.Instance.updateCurrency, items[0].product == "0", coinBefore);
        }
        // Runs even when nothing came back, so points and chest states follow the server.
        refresh();
    }
}
