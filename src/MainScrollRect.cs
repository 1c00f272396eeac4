/*
 * Scroll view that, outside replay mode, keeps content from scrolling past a vertical offset of
 * 190 by zeroing velocity and clamping the position each frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MainScrollRect : ScrollRect {
    #region Non-Public Fields
    private float height = 190f;
    #endregion

    #region Monobehaviour Functions

    void Update()
    {
        if (!DataStore.serverSetting.replay)
        {
            if (content.anchoredPosition.y > height)
            {
                velocity = Vector2.zero;
                content.anchoredPosition = new Vector2(content.anchoredPosition.x, height);
            }
        }
    }

    #endregion
}
