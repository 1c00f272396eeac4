/*
 * Turns drag deltas from the banner, submenu and product areas into vertical movement of rootUI,
 * clamped between 0 and bannerHeight. When rootUI's top offset is within 4 units of zero, the drag
 * pulls the UIBound transform instead. Start looks that transform up and attaches the callbacks,
 * so an active object named UIBound must exist. For the banner and submenu, drags that are mostly
 * horizontal are discarded by notAllowVerticalMove.
 */
using UnityEngine;

public class LobbyDragManager : MonoBehaviour
{
    public DragCallbackObj banner;
    public DragCallbackObj submenu;
    public DragCallbackObj product;
    public RectTransform rootUI;
    RectTransform refreshUI;
    float bannerHeight = 350f;
    float XShiftThreshold = 120;
    void Start()
    {
        refreshUI = GameObject.Find("UIBound").GetComponent<RectTransform>();
        banner.topCallback = BannerTopMoveCallback;
        banner.downCallback = BannerDownMoveCallback;
        submenu.topCallback = SubmenuTopMoveCallback;
        submenu.downCallback = SubmenuDownMoveCallback;
        product.topCallback = ProductTopMoveCallback;
        product.leftCallback = ProductLeftMoveCallback;
        product.rightCallback = ProductRightMoveCallback;
    }

    /// <summary>
    /// Rejects a delta whose horizontal size is larger than its vertical size or exceeds 120: (50,
    /// 80) passes, while (90, 80) and (130, 200) are rejected.
    /// </summary>
    bool notAllowVerticalMove(Vector3 v3)
    {
        float vx = Mathf.Abs(v3.x);
        float vy = Mathf.Abs(v3.y);
        if (vx > vy || vx > XShiftThreshold)
        {
            return true;
        }

        return false;
    }

    void BannerTopMoveCallback(Vector3 v3)
    {

        if (notAllowVerticalMove(v3))
        {
            return;
        }

        // Offsets strictly between -4 and 4 count as resting at the top; only then does the drag
        // move refreshUI, with x zeroed so the pull stays vertical.
        if (rootUI.offsetMax.y < 4f)
        {
            if (rootUI.offsetMax.y > -4)
            {
                v3.x = 0;
                refreshUI.localPosition += v3;
            }
            else
            {
                float position = rootUI.localPosition.y + v3.y;
                // rangeClamp with max 0 always returns 0, so this branch resets rootUI to y 0 in a
                // single step.
                float range = rangeClamp(position, 0);
                rootUI.localPosition = new Vector3(0, range, 0);
            }
        }
        else
        {
            float position = rootUI.localPosition.y + v3.y;
            float range = rangeClamp(position, 0);
            rootUI.localPosition = new Vector3(0, range, 0);
        }
    }

    void BannerDownMoveCallback(Vector3 v3)
    {
        if (notAllowVerticalMove(v3))
        {
            return;
        }

        float position = rootUI.localPosition.y + v3.y;
        // Clamped to 0..bannerHeight: a y of 300 plus a delta of 80 gives 350, and 20 minus 50
        // gives 0.
        float range = rangeClamp(position, bannerHeight);
        rootUI.localPosition = new Vector3(0, range, 0);
    }

    void SubmenuTopMoveCallback(Vector3 v3)
    {
        if (notAllowVerticalMove(v3))
        {
            return;
        }
        if (rootUI.offsetMax.y < 4f)
        {
            if (rootUI.offsetMax.y > -4)
            {
                v3.x = 0;
                refreshUI.localPosition += v3;
            }
            else
            {
                // Unlike the banner, the submenu resets rootUI only while its top offset is below
                // bannerHeight.
                if (rootUI.offsetMax.y < bannerHeight)
                {
                    float position = rootUI.localPosition.y + v3.y;
                    float range = rangeClamp(position, 0);
                    rootUI.localPosition = new Vector3(0, range, 0);
                }
            }
        }
        else
        {
            if (rootUI.offsetMax.y < bannerHeight)
            {
                float position = rootUI.localPosition.y + v3.y;
                float range = rangeClamp(position, 0);
                rootUI.localPosition = new Vector3(0, range, 0);
            }
        }
    }

    void SubmenuDownMoveCallback(Vector3 v3)
    {
        if (notAllowVerticalMove(v3))
        {
            return;
        }

        float position = rootUI.localPosition.y + v3.y;
        float range = rangeClamp(position, bannerHeight);
        rootUI.localPosition = new Vector3(0, range, 0);
    }

    void ProductTopMoveCallback(Vector3 v3)
    {
        // Product drags skip the horizontal filter and only drive the pull on refreshUI.
        if (rootUI.offsetMax.y < 4f)
        {
            if (rootUI.offsetMax.y > -4)
            {
                v3.x = 0;
                refreshUI.localPosition += v3;
            }
        }
    }

    void ProductLeftMoveCallback(Vector3 v3)
    {

    }

    void ProductRightMoveCallback(Vector3 v3)
    {

    }

    float rangeClamp(float value, float max)
    {
        // Clamps value into 0..max; when max is below 0, the result is max.
        return Mathf.Min(Mathf.Max(0, value), max);
    }
}
