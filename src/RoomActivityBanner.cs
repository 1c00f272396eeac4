/*
 * Runs a horizontally scrolling carousel of activity banners with page dots. requestActivityInfo
 * fetches the activity list once and caches it in full. It keeps entries with activityType 1 and
 * builds one dot and one element per kept entry around x = 0. Update advances a page every 3
 * seconds while not dragging, and drags move all elements by the pointer step until a threshold
 * commits a page change. turnRight and turnLeft move the edge element to the opposite end so the
 * strip appears endless. The lerpToPosition coroutine then slides everything until the selected
 * page, tracked by forceActivityIndex, sits at x = 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RoomActivityBanner : MonoBehaviour , IBeginDragHandler, IEndDragHandler, IDragHandler
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so Instance is null before any banner wakes and after
    /// it is destroyed.
    /// </summary>
    private static  RoomActivityBanner instance = null;
    [Header("Activity")]
    public RectTransform[] activityElements;
    public BannerPoint[] bannerPoints;
    [Header("GameObject")]
    public GameObject defaultGroup;
    public GameObject bannerPointPrefab;
    public GameObject activityPrefab;
    public Transform bannerPointRoot;
    public Transform activityElementRoot;
    [Header("Info")]
    private List<ActivityInfo> activityInfoList;
    /// <summary>
    /// Only activities with activityType 1; its count sets how many dots and elements exist.
    /// </summary>
    private List<ActivityInfo> filterActivityInfoList;
    /// <summary>
    /// Pointer x at the press; the commit threshold and the wrap checks measure total drag from
    /// here.
    /// </summary>
    private float originDragPositionX;
    /// <summary>
    /// Pointer x at the previous drag event, so each OnDrag moves the strip only by the step since
    /// then.
    /// </summary>
    private float startDragPositionX;
    private float currentDragPositionX;
    private float autoNextTime;
    /// <summary>
    /// Current x of each element, used by turnRight and turnLeft to find the leftmost and rightmost
    /// ones.
    /// </summary>
    private float[] distanceToCenter;
    /// <summary>
    /// Target x of each element for the current slide, filled in before checkComplete runs.
    /// </summary>
    private float[] distanceToPosition;
    /// <summary>
    /// Index of the page currently centred, whose dot is highlighted.
    /// </summary>
    private int forceActivityIndex;
    private bool dragging;
    private bool lerping;
    /// <summary>
    /// 1 for the next page, -1 for the previous one, reset to 0 when a slide ends.
    /// </summary>
    private int finalDircetionIndex;
    /// <summary>
    /// Set when a drag passes the threshold; OnEndDrag reads it to choose between changing page and
    /// snapping back.
    /// </summary>
    private bool lerpToNext;
    /// <summary>
    /// Limits the server request to the first call on this component.
    /// </summary>
    private bool requestActivityOnce;
    //---------------------------------------------------
    public static RoomActivityBanner Instance
    {
        get
        {
            return instance;
        }
    }
    //---------------------------------------------------
    private void Awake()
    {
        instance = this;
    }
    //---------------------------------------------------
    void Start()
    {
    }
    //---------------------------------------------------
    void Update()
    {
        // After 3 seconds without dragging, the leftmost element is wrapped to the right end and a
        // slide to the next page starts. While dragging, or with one page or fewer, the timer is
        // held at 0.
        if (dragging == false && activityElements.Length > 1)
        {
            autoNextTime += Time.deltaTime;
            if (autoNextTime >= 3f)
            {
                finalDircetionIndex = 1;
                turnRight(true);
                StartCoroutine(lerpToPosition(true));
                autoNextTime = 0;
            }
        }
        else if (autoNextTime > 0f)
        {
            autoNextTime = 0;
        }
        if (activityElements.Length > 1)
        {
            // Records the press position every frame a press begins anywhere, from the mouse or
            // otherwise the first touch, so drags start from the latest press.
            if (Input.GetMouseButtonDown(0))
            {
                originDragPositionX = Input.mousePosition.x;
                startDragPositionX = Input.mousePosition.x;
            }
            else if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    originDragPositionX = Input.GetTouch(0).position.x;
                    startDragPositionX = Input.GetTouch(0).position.x;
                }
            }
        }
    }
    //---------------------------------------------------
    private void OnDestroy()
    {
        instance = null;
    }
    //---------------------------------------------------
    public async System.Threading.Tasks.Task requestActivityInfo()
    {
        // Skipped in simplified mode and after the first call. The flag is set before the await,
        // so an overlapping call also returns, and a null result leaves the carousel unbuilt.
        if(!AppManager.isSimplify && requestActivityOnce == false)
        {
            requestActivityOnce = true;
            var activityArray = await ServerProxy.getActivityList();
            if(activityArray != null)
            {
                activityInfoList = new List<ActivityInfo>();
                activityInfoList.Clear();
                filterActivityInfoList = new List<ActivityInfo>();
                filterActivityInfoList.Clear();
                for(int i=0 ; i < activityArray.Length ; i++)
                {
                    activityInfoList.Add(activityArray[i]);
                    if(activityArray[i].activityType == 1)
                    {
                        filterActivityInfoList.Add(activityArray[i]);
                    }
                }
                // The full unfiltered list goes to the cache, while the carousel shows only the
                // filtered entries.
                DataStore.cache.activityInfoList = Util.toList<ActivityInfo>(activityInfoList);
                // With no filtered entries, setBannerPoint shows the default group and returns,
                // and setActivityElements then builds empty arrays.
                setBannerPoint();
                setActivityElements();
            }
        }
    }
    //---------------------------------------------------
    private void setBannerPoint()
    {
        if (filterActivityInfoList.Count == 0)
        {
            defaultGroup.SetActive(true);
            return;
        }
        else
        {
            defaultGroup.SetActive(false);
        }

        // One dot per page under bannerPointRoot; the first gets sprite 1 because page 0 starts
        // centred, and the rest get sprite 0.
        bannerPoints = new BannerPoint[filterActivityInfoList.Count];

        for(int i=0 ; i < filterActivityInfoList.Count ; i++)
        {
            bannerPoints[i] = Util.createGameObjWithPrefab(bannerPointPrefab, bannerPointRoot).GetComponent<BannerPoint>();
            if(i == 0)
            {
                bannerPoints[i].pointImg.sprite = bannerPoints[i].pointSprite[1];
            }
            else
            {
                bannerPoints[i].pointImg.sprite = bannerPoints[i].pointSprite[0];
            }
        }
    }
    //---------------------------------------------------
    private void setActivityElements()
    {
        activityElements = new RectTransform[filterActivityInfoList.Count];
        distanceToPosition = new float[filterActivityInfoList.Count];
        distanceToCenter = new float[filterActivityInfoList.Count];

        for (int i = 0; i < filterActivityInfoList.Count; i++)
        {
            activityElements[i] = Util.createGameObjWithPrefab(activityPrefab, activityElementRoot).GetComponent<RectTransform>();
            // Each element's ActivityPrefab receives its entry before setInfo fills in its
            // visuals.
            activityElements[i].GetComponent<ActivityPrefab>().info = filterActivityInfoList[i];
            activityElements[i].GetComponent<ActivityPrefab>().setInfo();

            // Elements are placed in steps of the prefab width w. Indexes up to Count/2 go right
            // of 0, and the rest wrap to the left. For example, with 5 items the positions are 0,
            // w, 2w, -2w and -w, so page 0 is centred with neighbours on both sides.
            if(i <= filterActivityInfoList.Count /2)
            {
                activityElements[i].localPosition = new Vector3(activityPrefab.gameObject.GetComponent<RectTransform>().rect.size.x * i, 0, 0);
                distanceToCenter[i] = activityElements[i].localPosition.x;
            }
            else
            {
                activityElements[i].localPosition = new Vector3(-(activityPrefab.gameObject.GetComponent<RectTransform>().rect.size.x * (filterActivityInfoList.Count - i)), 0, 0);
                distanceToCenter[i] = activityElements[i].localPosition.x;
            }
        }
        // Page 0 sits at x = 0, so it starts as the selected page.
        forceActivityIndex = 0;
    }
    //--------------------------------------------------
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (activityElements.Length > 1)
        {
            dragging = true;
        }
    }
    //--------------------------------------------------
    public void OnDrag(PointerEventData eventData)
    {
        if (dragging == true && lerping == false)
        {
            // The pointer x comes from the mouse while its button is held, or else from the first
            // touch while it moves. Otherwise the previous value is kept and the step below is
            // zero.
            if (Input.GetMouseButton(0))
            {
                currentDragPositionX = Input.mousePosition.x;
            }
            else if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    currentDragPositionX = Input.GetTouch(0).position.x;
                }
            }
            // A negative step means a drag to the left, toward the next page; zero or positive
            // means toward the previous page.
            var dragLength = currentDragPositionX - startDragPositionX;
            startDragPositionX = currentDragPositionX;
            if (dragLength < 0f)
            {
                turnRight(false, dragLength);
                // Once the total drag reaches 1/40 of the prefab width (15 units for a 600-wide
                // prefab), the page change is committed. dragging is cleared, so later drag events
                // do nothing until a new drag begins.
                if (Mathf.Abs(originDragPositionX - currentDragPositionX) >= activityPrefab.GetComponent<RectTransform>().rect.size.x / 40)
                {
                    finalDircetionIndex = 1;
                    lerpToNext = true;
                    dragging = false;
                }
            }
            else
            {
                turnLeft(false, dragLength);
                if (Mathf.Abs(currentDragPositionX - originDragPositionX) >= activityPrefab.GetComponent<RectTransform>().rect.size.x / 40)
                {
                    finalDircetionIndex = -1;
                    lerpToNext = true;
                    dragging = false;
                }
            }
        }
    }
    //--------------------------------------------------
    public void OnEndDrag(PointerEventData eventData)
    {
        if (activityElements.Length > 1)
        {
            // Slides to the committed neighbour page, or back to the current page if the drag
            // stayed under the threshold.
            StartCoroutine(lerpToPosition(lerpToNext));
        }
        dragging = false;
    }
    //--------------------------------------------------
    IEnumerator lerpToPosition(bool goNext)
    {
        lerping = true;
        bool isFinish = false;
        if (goNext == true)
        {
            // Clears the commit flag so the next drag starts uncommitted.
            lerpToNext = false;
            // Next page: the old dot is dimmed and the index advances, wrapping from the last to
            // 0. Each target is the element's x minus the new page's x, which centres that page
            // and keeps the spacing. For example, a page at w and its neighbour at 2w get targets
            // 0 and w.
            if (finalDircetionIndex == 1)
            {
                bannerPoints[forceActivityIndex].pointImg.sprite = bannerPoints[forceActivityIndex].pointSprite[0];
                forceActivityIndex++;
                if (forceActivityIndex == filterActivityInfoList.Count)
                {
                    forceActivityIndex = 0;
                }
                bannerPoints[forceActivityIndex].pointImg.sprite = bannerPoints[forceActivityIndex].pointSprite[1];
                float lastPositionX = activityElements[forceActivityIndex].localPosition.x;
                for (int i = 0; i < distanceToPosition.Length; i++)
                {
                    distanceToPosition[i] = activityElements[i].localPosition.x - lastPositionX;
                }
                while (isFinish == false)
                {
                    isFinish = checkComplete();
                    // checkComplete moves every element one step and reports whether all arrived;
                    // the coroutine waits for the end of each frame between steps.
                    yield return new WaitForEndOfFrame();
                }
            }
            else
            {
                bannerPoints[forceActivityIndex].pointImg.sprite = bannerPoints[forceActivityIndex].pointSprite[0];
                // Previous page: the index steps back, wrapping from 0 to the last element. The
                // same shift, x minus the selected x, centres the new page.
                forceActivityIndex--;
                if (forceActivityIndex == -1)
                {
                    forceActivityIndex = activityElements.Length - 1;
                }
                bannerPoints[forceActivityIndex].pointImg.sprite = bannerPoints[forceActivityIndex].pointSprite[1];
                float lastPositionX = -activityElements[forceActivityIndex].localPosition.x;
                for (int i = 0; i < distanceToPosition.Length; i++)
                {
                    distanceToPosition[i] = activityElements[i].localPosition.x + lastPositionX;
                }
                while (isFinish == false)
                {
                    isFinish = checkComplete();
                    yield return new WaitForEndOfFrame();
                }
            }
        }
        else
        {
            // No page change: the current page slides back to x = 0, undoing a short drag.
            float lastPositionX = activityElements[forceActivityIndex].localPosition.x;
            for (int i = 0; i < distanceToPosition.Length; i++)
            {
                distanceToPosition[i] = activityElements[i].localPosition.x - lastPositionX;
            }
            while (isFinish == false)
            {
                isFinish = checkComplete();
                yield return new WaitForEndOfFrame();
            }
        }
        // The selected dot is highlighted again. finalDircetionIndex returns to 0 and lerping is
        // cleared, so drags move the strip again.
        bannerPoints[forceActivityIndex].pointImg.sprite = bannerPoints[forceActivityIndex].pointSprite[1];
        finalDircetionIndex = 0;
        lerping = false;
    }
    //--------------------------------------------------
    private void turnRight(bool isAuto , float moveLength =0f)
    {
        int fromMinDistanceIndex = 0;
        int toMaxDistanceIndex = 0;
        // Finds the leftmost element, the lowest x, taking the first index on ties. The element
        // before it in index order, wrapping 0 to the last, is taken as the rightmost, which
        // relies on the circular index order that the layout sets up.
        float cacheMinDistanceToCenter = Mathf.Min(distanceToCenter);
        for (int i = 0; i < distanceToCenter.Length; i++)
        {
            if (distanceToCenter[i] == cacheMinDistanceToCenter)
            {
                fromMinDistanceIndex = i;
                break;
            }
        }
        if (fromMinDistanceIndex == 0)
        {
            toMaxDistanceIndex = activityElements.Length - 1;
        }
        else
        {
            toMaxDistanceIndex = fromMinDistanceIndex - 1;
        }

        if (isAuto)
        {
            // Unless the leftmost is the selected page, it moves one prefab width right of the
            // rightmost. For example, with 3 items at 0, w and -w, the one at -w moves to 2w.
            if (fromMinDistanceIndex != forceActivityIndex)
            {
                float cachePosX = (activityElements[toMaxDistanceIndex]).transform.localPosition.x;
                activityElements[fromMinDistanceIndex].localPosition = new Vector3(cachePosX + activityPrefab.GetComponent<RectTransform>().rect.size.x, 0, 0);
            }
            // Auto mode only records the new positions; the coroutine started in Update does the
            // slide.
            for (int i = 0; i < activityElements.Length; i++)
            {
                distanceToCenter[i] = activityElements[i].localPosition.x;
            }
        }
        else
        {
            // During a drag, wrapping happens only while the pointer is left of the press point.
            // Every element then moves by the (negative) drag step.
            if (currentDragPositionX < originDragPositionX)
            {
                if (fromMinDistanceIndex != forceActivityIndex)
                {
                    float cachePosX = (activityElements[toMaxDistanceIndex]).transform.localPosition.x;
                    activityElements[fromMinDistanceIndex].localPosition = new Vector3(cachePosX + activityPrefab.GetComponent<RectTransform>().rect.size.x, 0, 0);
                }
            }
            for(int i=0 ; i < activityElements.Length ; i++)
            {
                activityElements[i].transform.localPosition = new Vector3(activityElements[i].transform.localPosition.x + moveLength , 0 , 0);
                distanceToCenter[i] = activityElements[i].localPosition.x;
            }
        }
    }
    //--------------------------------------------------
    private void turnLeft(bool isAuto , float moveLength =0f)
    {
        int fromMaxDistanceIndex = 0;
        int toMinDistanceIndex = 0;
        // Mirror of turnRight: toMinDistanceIndex here holds the rightmost element, the highest x,
        // and the element after it in index order (last wraps to 0) is treated as the leftmost.
        float cacheMaxDistanceToCenter = Mathf.Max(distanceToCenter);
        for (int i = 0; i < distanceToCenter.Length; i++)
        {
            if (distanceToCenter[i] == cacheMaxDistanceToCenter)
            {
                toMinDistanceIndex = i;
                break;
            }
        }
        if (toMinDistanceIndex == activityElements.Length - 1)
        {
            fromMaxDistanceIndex = 0;
        }
        else
        {
            fromMaxDistanceIndex = toMinDistanceIndex + 1;
        }

        if (isAuto)
        {
            // Unless the rightmost is the selected page, it moves one prefab width left of that
            // leftmost element.
            if (toMinDistanceIndex != forceActivityIndex)
            {
                float cachePosX = (activityElements[fromMaxDistanceIndex]).transform.localPosition.x;
                activityElements[toMinDistanceIndex].localPosition = new Vector3(cachePosX - activityPrefab.GetComponent<RectTransform>().rect.size.x, 0, 0);
            }
            for (int i = 0; i < activityElements.Length; i++)
            {
                distanceToCenter[i] = activityElements[i].localPosition.x;
            }
        }
        else
        {
            // During a drag, wrapping needs the pointer right of the press point; moveLength is
            // zero or positive here.
            if (currentDragPositionX > originDragPositionX)
            {
                if (toMinDistanceIndex != forceActivityIndex)
                {
                    float cachePosX = (activityElements[fromMaxDistanceIndex]).transform.localPosition.x;
                    activityElements[toMinDistanceIndex].localPosition = new Vector3(cachePosX - activityPrefab.GetComponent<RectTransform>().rect.size.x, 0, 0);
                }
            }
            for (int i = 0; i < activityElements.Length; i++)
            {
                activityElements[i].transform.localPosition = new Vector3(activityElements[i].transform.localPosition.x + moveLength, 0, 0);
                distanceToCenter[i] = activityElements[i].localPosition.x;
            }
        }
    }
    //--------------------------------------------------
    private bool checkComplete()
    {
        int finishIndex = 0;
        for (int i = 0; i < activityElements.Length; i++)
        {
            // Each call moves every element a fraction deltaTime*20 of its remaining gap. At 60
            // fps that is about a third (0.0167*20 = 0.33); from 0.05 s per frame the fraction
            // clamps at 1 and the element lands at once.
            var value = Mathf.Lerp(activityElements[i].localPosition.x, distanceToPosition[i], Time.deltaTime * 20);
            // Assigning a Vector2 sets z to 0, as the other position writes do.
            Vector2 lerpPositon = new Vector2(value, 0);
            activityElements[i].localPosition = lerpPositon;
        }
        for (int i = 0; i < activityElements.Length; i++)
        {
            // Elements within 1 unit snap exactly to their target. The slide is done only when
            // every element is within range in the same call.
            if(Mathf.Abs(activityElements[i].localPosition.x - distanceToPosition[i]) <= 1f)
            {
                activityElements[i].localPosition = new Vector3(distanceToPosition[i], 0, 0);
                finishIndex++;
            }
        }
        if(finishIndex == activityElements.Length)
        {
            return true;
        }
        return false;
    }
    //--------------------------------------------------
}
