/*
 * Builds a row of filter option buttons from dataset through a Filter and forwards option changes
 * to optionChangedCallBack. It also animates the highlight moving between options. setFilter must
 * run before setFilterOption, which uses the Filter it creates. While the animation coroutine
 * runs, scrolling is disabled and isFiltering is true.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class FilterBar : MonoBehaviour {
    [Header("UIImage")]
    public ScrollRect scrollRect;

    [Header("filter")]
    public GameObject filterButtonPrefab;
    /// <summary>
    /// Key-to-label pairs handed to the Filter. Count also sets the scroll step in changeSize.
    /// </summary>
    public Dictionary<int, string> dataset = new Dictionary<int, string>();

    public Transform scrollContentRoot;

    [Header("Info")]
    public bool isFiltering = false;
    private Filter filter;

    private Coroutine myCoroutine;

    public Action<int> optionChangedCallBack;

    private FilterOption targetOption;
    
    private Vector3 targetLocalPos = Vector3.zero;


    /// <summary>
    /// A disable stops the coroutine mid-animation. Re-enabling therefore clears isFiltering, turns
    /// scrolling back on and snaps the last target's dash line to the stored local position.
    /// </summary>
    private void OnEnable() {
        isFiltering = false;
        scrollRect.enabled = true;
        if (null != targetOption) {
            targetOption.optionDashLine.transform.localPosition = targetLocalPos;
        }
    }

    private void stopPerform() {
        if (myCoroutine != null) {
            StopCoroutine(myCoroutine);
            myCoroutine = null;
        }
    }
    private void OnDisable() {
        stopPerform();
    }

    private void OnDestroy() {
        stopPerform();
    }

    public void setFilter() {
        filter = initFilterGroup();
    }

    public void setFilterOption(int optionValue) {
        filter.setOption(optionValue);
    }

    public Filter initFilterGroup() {
        return createFilterButton(dataset);
    }
    private Filter createFilterButton(Dictionary<int, string> dataSet) {
        Filter filter = new Filter(filterButtonPrefab);
        filter.filterBar = this;
        filter.notifyOptionChanged += onButtonFilter;
        filter.notifyOptionUIChanged = onButtonUIChanged;
        filter.setup(scrollContentRoot, dataSet);
        return filter;
    }

    private void onButtonFilter(int optionNum) {
        if (optionChangedCallBack != null) {
            optionChangedCallBack(optionNum);
        }
    }
    IEnumerator changeSize(FilterOption originOption, FilterOption currentOption) {        
        targetOption = currentOption;
        targetLocalPos = currentOption.point.transform.localPosition;
        // The scroll target is option divided by option count; for example, option 2 of 5 entries
        // gives 0.4.
        float length = dataset.Count;
        float targetNormalized = currentOption.option / length;
        isFiltering = true;
        scrollRect.enabled = false;
        
        Color originColor = originOption.optionText.color;
        Color currentColor = currentOption.optionText.color;
        
        Vector3 originScale = originOption.optionText.transform.localScale;
        Vector3 currentScale = currentOption.optionText.transform.localScale;

        // Text scales are swapped at once, while the colours fade and the dash line slides in the
        // loop below.
        originOption.optionText.transform.localScale = currentScale;
        currentOption.optionText.transform.localScale = originScale;


        float originPosY =  currentOption.point.transform.position.y;
        float originPosZ = currentOption.point.transform.position.z;
        
        Vector3 targetImgPos = new Vector3(currentOption.point.transform.position.x, originPosY, originPosZ);
        Vector3 currentImgPos = new Vector3(originOption.point.transform.position.x, originPosY, originPosZ);

        // The new option's dash line starts at the old option's x, with the new point's y and z,
        // then moves toward the new point.
        currentOption.optionDashLine.transform.position = currentImgPos;

        currentOption.optionDashLine.gameObject.SetActive(true);
        originOption.optionDashLine.gameObject.SetActive(false);

        Vector3 velocity = Vector3.zero;
        float currentVelocity = 0f;
        // Each frame, each colour moves by at most 0.3 toward the other option's starting colour.
        // The dash line and scroll position ease with a 0.1 second smoothing time. The loop ends
        // when both colours are swapped and a frame leaves the dash line where it was.
        while (originOption.optionText.color != currentColor ||
                currentOption.optionText.color != originColor ||
                currentOption.optionDashLine.transform.position != currentImgPos) {
            originOption.optionText.color = Vector4.MoveTowards(originOption.optionText.color, currentColor, 0.3f);
            currentOption.optionText.color = Vector4.MoveTowards(currentOption.optionText.color, originColor, 0.3f);
            targetImgPos = new Vector3(currentOption.point.transform.position.x, currentOption.point.transform.position.y, currentOption.point.transform.position.z);
            currentImgPos = currentOption.optionDashLine.transform.position;
            currentOption.optionDashLine.transform.position = Vector3.SmoothDamp(currentOption.optionDashLine.transform.position, targetImgPos, ref velocity, 0.1f);
            scrollRect.horizontalNormalizedPosition = Mathf.SmoothDamp(scrollRect.horizontalNormalizedPosition, targetNormalized, ref currentVelocity, 0.1f);
            yield return null;
        }
        // Snaps to the exact target after the easing settles.
        currentOption.optionDashLine.transform.position = targetImgPos;
        isFiltering = false;
        scrollRect.enabled = true;
    }
    private void onButtonUIChanged(FilterOption originOption, FilterOption currentOption) {
        // The handle is kept so stopPerform can stop the animation on disable or destroy.
        myCoroutine = StartCoroutine(changeSize(originOption, currentOption));
    }
}
