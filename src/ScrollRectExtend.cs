/// <summary>
/// 引っ張り更新のアニメーション付きScrollRect
///　LoopScrollRectを入れることで、引っ張り更新と無限ループスクロールを同時実装する事ができる
/// </summary>
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScrollRectExtend : ScrollRect, IDragHandler, IBeginDragHandler, IEndDragHandler, IInitializePotentialDragHandler
{
    public float                bannerHeight                                    = 350;                //オフセットバナーの高さ
    public float                loadingEffectHeight                             = 200;                //中間部分の楕円形の高さ


    private float               anchorValue;                                    //停止高さ
    private float               updateEffectShowHeight;                         //引っ張りマークの登場開始位置
    /// <summary>
    /// 225 units: releasing with the content below -225 fires onDragDownRelease.
    /// </summary>
    private float               triggerThreshold                                = 255f - 30f;          //引っ張り更新処理を実行する閾値
    public Action               onDragDownRelease;                              //引っ張り更新を実行するイベント
    private Image               refreshIcon;                                    //引っ張りマークの画像
    private Animator            refreshAnimator;                                //引っ張りマークのアニメータ
    private bool                anchored;
    private bool                isDragging;
    private LoopScrollRect      childScrollRect;                                //内部に埋め込んだLoopScrollRect
    public static bool          eventConsumed                                   = false;
    
    /// <summary>
    /// オフセットバナーの高さ、引っ張りマークの登場タイミングをセットする
    /// </summary>
    private void adjustViewSize()
    {
        // With the defaults the content is 350 + 200 = 550 tall, anchorValue is 275, and
        // updateEffectShowHeight is -|150| / 2 = -75, which is where the content starts.
        content.sizeDelta = new Vector2(0, bannerHeight + loadingEffectHeight);
        anchorValue = (bannerHeight + loadingEffectHeight) / 2;
        updateEffectShowHeight = -Math.Abs(bannerHeight - loadingEffectHeight) / 2;
        setHeight(updateEffectShowHeight);
    }

    protected override void Awake()
    {
        adjustViewSize();
        // The child LoopScrollRect is optional; LateUpdate checks it for null.
        childScrollRect = gameObject.GetComponentInChildren<LoopScrollRect>();
        // If this path is missing, refreshIcon and refreshAnimator stay null and the icon helpers
        // do nothing.
        Transform viewTrans = gameObject.transform.Find("pageBody/list_refresh/icon");
        if (null != viewTrans)
        {
            GameObject refreshIconObj = viewTrans.gameObject;
            refreshIcon = refreshIconObj.GetComponent<Image>();
            refreshAnimator = refreshIconObj.GetComponent<Animator>();
        }
        setAnimatorEnable(false);
    }

    private void setAnimatorEnable(bool enable)
    {
        // The animator is toggled only when its state actually changes.
        if (null != refreshAnimator && refreshAnimator.enabled != enable)
        {
            refreshAnimator.enabled = enable;
        }
    }

    private void setRefreshIconAlpha(float value)
    {
        if (null != refreshIcon)
        {
            Color originCol = refreshIcon.color;
            refreshIcon.color = new Color(originCol.r, originCol.g, originCol.b, value);
        }
    }

    private void updateRefreshEffect()
    {
        //引っ張りマークを更新する
        float height = content.localPosition.y;
        // Example with threshold 225: at height -100, alpha = (100 + 30) / 255 ≈ 0.51; at -230,
        // alpha = 260 / 255 > 1, so the animator starts.
        float alpha = Mathf.Abs(height) + (255 - Math.Abs(triggerThreshold));
        alpha /= 255;
        // Anything at or above -225 keeps the animator off, however visible the icon is.
        if (height >= -triggerThreshold)
        {
            setAnimatorEnable(false);
        }
        else if (alpha > 1)
        {
            setAnimatorEnable(true);
        }
        // Negative values are clamped to 0; values above 1 are passed on unchanged.
        setRefreshIconAlpha(Math.Max(0, alpha));
    }

    private void setHeight(float height)
    {
        content.localPosition = new Vector3(content.localPosition.x, height, content.localPosition.z);
    }

    public override void OnInitializePotentialDrag(PointerEventData eventData)
    {
        base.OnInitializePotentialDrag(eventData);
    }

    /// <summary>
    /// base is not called, so the pointer never moves the content directly; movement comes from
    /// velocity applied in base.LateUpdate.
    /// </summary>
    public override void OnDrag(PointerEventData eventData)
    {
        isDragging = true;
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        isDragging = true;
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        isDragging = false;

        //引っ張り更新を実行する
        float height = content.localPosition.y;
        // Example: releasing at -240 (below -225) fires the refresh, while releasing at -200 does
        // not.
        if (0 > height && height < -triggerThreshold)
        {
            Util.trigger(onDragDownRelease);
        }
    }

    /// <summary>
    /// スクロール終了処理
    /// </summary>
    private bool checkReachAnchorHeight()
    {
        float height = content.localPosition.y;
        // At or within 1 unit of the anchor, the content snaps to anchorValue and the method
        // returns false.
        if (height >= anchorValue - 1)
        {
            setHeight(anchorValue);            //コンテンツ先頭の座標をスクロール終了位置に変更
            return false;
        }
        return true;
    }

    //減速処理
    private void decelerate(float deltaTime)
    {
        var velocity = this.velocity.y;
        // The speed shrinks by decelerationRate per second of time, so with a rate of 0.1 it drops
        // to a tenth after one second.
        velocity *= Mathf.Pow(decelerationRate, deltaTime); //減衰処理
        // Below 1 unit per second the speed is zeroed, so it ends instead of decaying forever.
        if (Mathf.Abs(velocity) < 1)                        //ほぼ静止していたら
        {
            velocity = 0f;
        }

        // The horizontal speed is always set to zero.
        this.velocity = new Vector2(0f, velocity);          //現在の速度で更新
    }

    protected override void LateUpdate()
    {
        float deltaTime = Time.unscaledDeltaTime;
        // true means the content is still below the anchor, and the normal or pull-to-refresh path
        // applies.
        bool check = checkReachAnchorHeight();
        if (check)
        {
            //スクロール全体の更新はここ
            if (content.localPosition.y < updateEffectShowHeight)
            {
                //引っ張り更新
                updateRefreshEffect();

                //引っ張り更新マーク部分を更新
                if (isDragging)
                {
                    base.LateUpdate();
                }
                else
                {
                    // Once released, the content is pushed upward at 800 so that it springs back
                    // toward the icon threshold.
                    if (velocity.y <= 0)
                    {
                        velocity = new Vector2(0, 800);
                    }
                    base.LateUpdate();
                    // Overshooting is clamped: the content stops exactly at updateEffectShowHeight
                    // with zero velocity.
                    if (content.localPosition.y > updateEffectShowHeight)
                    {
                        setHeight(updateEffectShowHeight);
                        velocity = Vector2.zero;
                    }
                }
            }
            else
            {
                //通常の更新
                base.LateUpdate();
            }
        }
        else
        {
            //offsetEffectより下
            if (anchored)
            {
                //初回よりも後
                if (velocity.y < 0 && (null == childScrollRect || childScrollRect.isAtBegin))
                {
                    //LoopScrollRectで停止する位置まで来た時、childScrollRectの座標計算の邪魔しない処理
                    base.LateUpdate();
                    // Clearing the flag makes the next anchored frame decelerate first again.
                    anchored = false;
                }
                else
                {
                    decelerate(deltaTime);
                }
            }
            else
            {
                //初回
                anchored = true;
                // On the first frame at the anchor, base.LateUpdate is skipped and only the speed
                // decays.
                decelerate(deltaTime);
            }
            if (null != childScrollRect)
            {
                // The parent's velocity is handed to the child so that the child keeps scrolling
                // with it.
                childScrollRect.velocity = velocity;
            }
        }
    }
}
