/// <summary>
/// ボタン内のドラッグ判定を無効にするクラス
/// 名前がEventSystems.OnBeginDrag系と近い
/// </summary>
using UnityEngine;
using UnityEngine.EventSystems;

public class DragEventConsumer : MonoBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IEndDragHandler, IDragHandler, IScrollHandler
{
    /// <summary>
    /// ドラッグ開始前
    /// </summary>
    public virtual void OnInitializePotentialDrag(PointerEventData eventData)
    {
    }

    /// <summary>
    /// ドラッグ開始時
    /// </summary>
    public virtual void OnBeginDrag(PointerEventData eventData)
    {
    }

    /// <summary>
    /// ドラッグ終了時
    /// </summary>
    public virtual void OnEndDrag(PointerEventData eventData)
    {
    }

    /// <summary>
    /// ドラッグ操作中
    /// </summary>
    public virtual void OnDrag(PointerEventData eventData)
    {
    }

    /// <summary>
    /// スクロール操作
    /// </summary>
    public virtual void OnScroll(PointerEventData data)
    {
    }
}
