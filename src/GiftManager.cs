/*
 * Creates its own popup lazily. The first read of Instance loads the prefab from Resources, places
 * it under the object named UIBound and keeps its GiftManager; OnDestroy clears the reference so a
 * later read builds a new one. Start fills the recycled list with one cell per
 * DataStore.cache.storeStuffInfo entry. ShowDetail switches from page1 to page2 for the entry at
 * the given index.
 */
using UnityEngine;
using UnityEngine.UI;

public class GiftManager : MonoBehaviour
{
    private static GiftManager instance = null;    
    public static GiftManager Instance
    {
        get
        {
            if (null == instance)
            {
                GameObject uiPrefab = Resources.Load("NewUIPrefabs/Charge/Gift/pop_beginnergift") as GameObject;
                Transform parent = GameObject.Find("UIBound").transform;
                GameObject obj = Util.createGameObjWithPrefab(uiPrefab, parent);
                instance = obj.GetComponent<GiftManager>();
            }
            return instance;
        }
    }

    public GameObject giftButton;
    public Transform giftGrid;
    public LoopVerticalScrollRect storeScrollRect;
    public ButtonBase closeBt;
    public GameObject page1;
    public GameObject page2;
    public GiftMessageDetail giftMessageDetail;

    void Start()
    {
        storeScrollRect.setNewItemData = setStoreStuffInfo;
        storeScrollRect.totalCount = DataStore.cache.storeStuffInfo.Length;
        // RefillCells(0) starts the list at the first entry.
        storeScrollRect.RefillCells(0);
        closeBt.clickHandler = CloseUI;
    }
    private void setStoreStuffInfo(GameObject obj, int idx)
    {
        GiftMessage gm = obj.GetComponent<GiftMessage>();
        gm.SetStuffInfo(DataStore.cache.storeStuffInfo[idx],idx);
    }

    void OnDestroy()
    {
        instance = null;
    }

    public void ShowDetail(int index)
    {
        page1.gameObject.SetActive(false);
        page2.gameObject.SetActive(true);
        giftMessageDetail.ShowUI(DataStore.cache.storeStuffInfo[index]);
    }

    public void ShowUI()
    {
        gameObject.SetActive(true);
    }

    public void CloseUI()
    {
        Destroy(gameObject);
    }
}
