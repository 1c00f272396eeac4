/// <summary>
/// ボタン内のクリック判定を無効にするクラス
/// 名前がEventSystems.OnPointerDown系と近い
/// </summary>
using UnityEngine;
using UnityEngine.EventSystems;

public class ClickEventConsumer : MonoBehaviour, IPointerDownHandler, IPointerClickHandler, IPointerUpHandler
{
    /// <summary>
    /// ボタンのリリース時
    /// </summary>
    public void OnPointerUp(PointerEventData data)
    {
    }

    /// <summary>
    /// ボタンのプレス時
    /// </summary>
    public void OnPointerDown(PointerEventData data)
    {
    }

    /// <summary>
    /// クリック時
    /// </summary>
    public async void OnPointerClick(PointerEventData data)
    {
    }
}
