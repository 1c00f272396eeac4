/*
 * Takes part in UI raycasts while drawing nothing: its vertex list is cleared and dirty marks are
 * ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class NoDrawingRaycast : Graphic
{
    public override void SetMaterialDirty()
    {
        return;
    }


    public override void SetVerticesDirty()
    {
        return;
    }


    protected override void OnFillVBO(List<UIVertex> vbo)
    {
        vbo.Clear();
    }
}
