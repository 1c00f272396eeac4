/*
 * Pull-to-refresh for one scroll list: pulling the content more than 160 units down runs the
 * callback that SetRefresh stored. The refresh then stays locked for about 4 seconds. Until
 * SetRefresh is called, the scroll rect stays disabled, so nothing can be pulled.
 */
using UnityEngine;
using UnityEngine.UI;

public class RefreshScrollRectManager : MonoBehaviour
{
    public ScrollRect refreshScrollRect; //上拉刷新容器
    public RectTransform refreshContent; //上拉刷新内容
    private float topCount = 160f; //刷新触发阀值
    private float bottomCount = 0.00001f; //底部阀值（避免滚动条误差）
    private float refreshTime = 4f; //刷新间隔时间 （单位：秒）
    private float refreshTimeBuf = 0f; //刷新间隔时间缓冲
    private bool refreshFlag = true; //是否能进行刷新
    public ScrollRect[] pageScrollRect;  //所有滚动页容器
    private System.Action actionCallback;  //刷新触发回调

    private static RefreshScrollRectManager instance = null;
    public static RefreshScrollRectManager Instance
    {
        get { return instance; }
    }

    //初始化
    void Awake()
    {
        // A new instance replaces any earlier one, and OnDestroy clears it.
        instance = this;
        Initial();
    }

    void OnDestroy()
    {
        instance = null;
    }

    void Update()
    {
        // Counts the 4-second lockout only while a refresh is blocked, then re-arms it.
        if (refreshFlag == false)
        {
            refreshTimeBuf += Time.deltaTime;
            if (refreshTimeBuf > refreshTime)
            {
                refreshFlag = true;
                refreshTimeBuf = 0f;
            }
        }
        // For example, a pull to y = -200 is clamped back to -160, and the callback fires only if
        // the lockout has ended. The Vector2 assignment also sets z to 0.
        if (refreshContent.anchoredPosition3D.y < -topCount)
        {
            refreshContent.anchoredPosition3D = new Vector2(refreshContent.anchoredPosition3D.x, -topCount);
            //当触发刷新
            if (refreshFlag == true)
            {
                refreshFlag = false;
                Util.trigger(actionCallback);
            }
        }
        // A y within ±0.00001 of zero is pushed to +0.00001.
        if (refreshContent.anchoredPosition3D.y < bottomCount)
        {
            if (refreshContent.anchoredPosition3D.y > -bottomCount)
            {
                refreshContent.anchoredPosition3D = new Vector2(refreshContent.anchoredPosition3D.x, bottomCount);
            }
        }
    }

    public void Initial()
    {
        refreshContent.anchoredPosition3D = new Vector2(refreshContent.anchoredPosition3D.x, 0f);
        actionCallback = null;
        // Stays disabled until SetRefresh supplies a callback.
        refreshScrollRect.enabled = false;
    }

    public void SetRefresh(System.Action action)
    {
        refreshScrollRect.enabled = true;
        actionCallback = action;
    }
}
