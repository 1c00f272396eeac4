/*
 * Floating gift button that opens the gift UI. It can be dragged around inside a grid rectangle
 * and shows a countdown when there is exactly one gift with an expiry time. Start restores the
 * saved position, precomputes clamp bounds from the grid and button sizes, and hides the object
 * until show(true) is called. During a drag, OnDrag keeps the button inside those bounds, and
 * OnEndDrag snaps it to the nearer left or right edge and saves the position. Update drives the
 * countdown from DataStore.cache.storeStuffInfo[0] while setTime is on, and checkSetTime decides
 * that flag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using UnityEngine.UI;

public class GiftRoot : MonoBehaviour,IBeginDragHandler,IDragHandler,IEndDragHandler
{
    public ButtonBase enterBt;
    public Text giftCount;
    public Text giftRemainTimeText;
    public GameObject giftRemainTimeObject;
    public RectTransform m_pRcCanvas;
    public RectTransform m_pRcTrans;
    public RectTransform m_pRcGridTrans;

    /// <summary>
    /// Turns the per-frame countdown in Update on; only checkSetTime sets it to true.
    /// </summary>
    private bool setTime = false;
    private float grid_Left;
    private float grid_Right;
    private float grid_Top;
    private float grid_Down;
    /// <summary>
    /// Set in Start and cleared in OnDestroy, so it holds no instance before the first Start or
    /// after this object is destroyed.
    /// </summary>
    public static GiftRoot instance;
    // Use this for initialization
    void Start()
    {
        instance = this;
        enterBt.clickHandler = ClickCallback;
        m_pRcTrans.anchoredPosition = Preferences.getGiftPosition();
        // Bounds are the furthest centre positions that keep the button inside the grid. With a
        // grid 1000 wide and a button 100 wide, grid_Left is -450 and grid_Right is 450, and
        // grid_Right also adds the grid's anchored x. The bounds are computed once here, so later
        // size changes are not picked up.
        grid_Left = -m_pRcGridTrans.rect.size.x / 2 + m_pRcTrans.rect.size.x / 2; ;
        grid_Right = m_pRcGridTrans.anchoredPosition.x + m_pRcGridTrans.rect.size.x / 2 - m_pRcTrans.rect.size.x / 2;
        grid_Top = m_pRcGridTrans.rect.size.y / 2 - m_pRcTrans.rect.size.y / 2;
        grid_Down = -m_pRcGridTrans.rect.size.y / 2 + m_pRcTrans.rect.size.y / 2;
        // The object is hidden right after setup; show(true) brings it back.
        gameObject.SetActive(false);
    }
    void OnDestroy()
    {
        instance = null;
    }
    public void show(bool show)
    {
        gameObject.SetActive(show);
    }

    void ClickCallback()
    {
        // With exactly one gift, the detail view for index 0 opens directly; zero or several gifts
        // open the full gift UI.
        if (DataStore.cache.storeStuffInfo.Length == 1) {
            GiftManager.Instance.ShowDetail(0);
        }
        else
        {
            GiftManager.Instance.ShowUI();
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 tempVec = eventData.position;
        Vector2 m_pPos;
        m_pPos = new Vector2();
        // screen to uiPos
        bool isRect = RectTransformUtility.ScreenPointToLocalPointInRectangle(m_pRcCanvas, tempVec, eventData.enterEventCamera, out m_pPos);
        // 设置目标
        if (isRect)
        {
            // The raw pointer position is applied first, then each axis is clamped separately
            // against the bounds from Start.
            m_pRcTrans.anchoredPosition = m_pPos;
            if (grid_Left > m_pRcTrans.anchoredPosition.x) {
                m_pRcTrans.anchoredPosition = new Vector2(grid_Left,m_pRcTrans.anchoredPosition.y);
            }
            if (grid_Right < m_pRcTrans.anchoredPosition.x)
            {
                m_pRcTrans.anchoredPosition = new Vector2(grid_Right, m_pRcTrans.anchoredPosition.y);
            }
            if (grid_Top < m_pRcTrans.anchoredPosition.y)
            {
                m_pRcTrans.anchoredPosition = new Vector2( m_pRcTrans.anchoredPosition.x, grid_Top);
            }
            if (grid_Down > m_pRcTrans.anchoredPosition.y)
            {
                m_pRcTrans.anchoredPosition = new Vector2(m_pRcTrans.anchoredPosition.x, grid_Down);
            }
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Clicks on the button are disabled for the whole drag and enabled again in OnEndDrag.
        enterBt.enabled = false;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        enterBt.enabled = true;
        // Snaps to the nearer horizontal edge. At x = 100 with bounds -450..450, the distance to
        // the right (350) is less than to the left (550), so it goes to 450; an exact tie also
        // goes right. The vertical position is kept.
        if (grid_Right - m_pRcTrans.anchoredPosition.x > m_pRcTrans.anchoredPosition.x - grid_Left)
        {
            m_pRcTrans.anchoredPosition = new Vector2(grid_Left, m_pRcTrans.anchoredPosition.y);
        }
        else {
            m_pRcTrans.anchoredPosition = new Vector2(grid_Right, m_pRcTrans.anchoredPosition.y);
        }
        // The snapped position is saved so that Start restores it the next time.
        Preferences.setGiftPosition(m_pRcTrans.anchoredPosition.x, m_pRcTrans.anchoredPosition.y);
    }

    void Update()
    {
        if (setTime)
        {
            // Both the expiry base and the current time are shifted by eight hours, so the offsets
            // cancel and ts is the expiry in Unix milliseconds minus now.
            System.DateTime giftTime = new System.DateTime(1970, 1, 1, 8, 0, 0, DateTimeKind.Utc).AddMilliseconds(DataStore.cache.storeStuffInfo[0].giftExpireTime);
            System.DateTime dt = System.DateTime.UtcNow.AddHours(8);
            TimeSpan ts = giftTime - dt;
            // Once expired, the countdown stops, any open gift UI is closed and
            // LobbyMessage.checkGift is called; the label below is still written this frame.
            if (ts < TimeSpan.Zero)
            {
                setTime = false;
                if (GiftManager.Instance) {
                    GiftManager.Instance.CloseUI();
                }
                LobbyMessage.checkGift();
            } 
            // hh is only the hours component of the span, so 1 day 2 hours is shown as 02:00:00.
            giftRemainTimeText.text =  ts.ToString(@"hh\:mm\:ss");
        }
    }

    public void init() {
        checkSetTime();
        giftCount.text = DataStore.cache.storeStuffInfo.Length.ToString();
    }

    public void checkSetTime()
    {
        // The countdown runs only for exactly one gift whose giftExpireTime is non-zero; in every
        // other case the timer is stopped and its label hidden.
        if (DataStore.cache.storeStuffInfo.Length == 1) {
            if (DataStore.cache.storeStuffInfo[0].giftExpireTime != 0)
            {
                setTime = true;
                giftRemainTimeObject.SetActive(true);
            }
            else {
                setTime = false;
                giftRemainTimeObject.SetActive(false);
            }
        } else {
            setTime = false;
            giftRemainTimeObject.SetActive(false);
        }
    }
}
