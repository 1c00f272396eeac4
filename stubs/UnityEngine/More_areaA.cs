// Engine members that the lobby and claw-room scripts call (stand-in for UnityEngine).
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public abstract partial class Graphic
    {
        // Unity keeps this old mesh hook as an obsolete virtual beside OnPopulateMesh; it is never called.
        [Obsolete("Use OnPopulateMesh instead.")]
        protected virtual void OnFillVBO(List<UIVertex> vbo) { }
    }
}
