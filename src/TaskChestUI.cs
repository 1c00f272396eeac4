/*
 * Shows one chest on the task reward track and reports clicks on it. setByData stores a
 * TaskChestData and derives two states from it: opened when open is above zero, and openable when
 * the current points reach pointNeed. Clicks arrive through ButtonBase's clickHandler and reach
 * requestOpenChest, which passes the chest index and point need to clickCallback.
 */
using MessagePack;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// With true, MessagePack keys each field by its name.
/// </summary>
[MessagePackObject(true)]
public class TaskChestData
{
    public int chestIndex;
    public int pointNeed;
    public int open;

    public TaskChestData() { }
}
/// <summary>
/// 宝箱开出的 UI Element
/// </summary>
public class TaskChestUI : ButtonBase
{
    public Text textName;
    public Text textPoint;
    public GameObject objChestOpenable;
    public GameObject objChestOpened;

    [HideInInspector]
    public System.Action<int, int> clickCallback;

    private TaskChestData data;
    private Image imgButtonClickArea;

    private void Awake()
    {
        clickHandler = requestOpenChest;
        // setOpened uses this cached Image, so Awake must have run before the first setByData.
        imgButtonClickArea = this.GetComponent<Image>();
    }

    public void setByData(TaskChestData data, int currentPoint)
    {
        this.data = data;
        setName(data.pointNeed);
        setOpened(data.open > 0, currentPoint >= data.pointNeed);
    }

    private void setName(int point)
    {
        string unit = LanguageService.Instance.getFromFile("TASK_EXCHANGE", "活跃");
        textName.text = unit;
        textPoint.text = "" + point;
    }

    /// <summary>
    /// An unopened chest keeps its handler but takes raycasts and animates only when openable; for
    /// example, 40 points against pointNeed 60 leaves it still and unclickable.
    /// </summary>
    public void setOpened(bool opened, bool openable=false)
    {
        objChestOpenable.SetActive(!opened);
        objChestOpened.SetActive(opened);
        if(opened)
        {
            // 开完了就不能再点
            imgButtonClickArea.raycastTarget = false;
            clickHandler = null;
        }
        else
        {
            imgButtonClickArea.raycastTarget = openable;
            clickHandler = requestOpenChest;
            var anim = objChestOpenable.GetComponent<Animator>();
            anim.enabled = openable;
        }
    }

    private void requestOpenChest()
    {
        if (clickCallback != null)
            clickCallback(data.chestIndex, data.pointNeed);
    }
}
