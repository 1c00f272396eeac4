// Stand-in for the Unity members that the bag, exchange and store scripts use beyond the lead's files.
using System;

namespace UnityEngine
{
    public partial struct Vector4
    {
        /// <summary>Moves current toward target by at most maxDistanceDelta, as Unity's does.</summary>
        public static Vector4 MoveTowards(Vector4 current, Vector4 target, float maxDistanceDelta)
        {
            float dx = target.x - current.x, dy = target.y - current.y, dz = target.z - current.z, dw = target.w - current.w;
            float dist = (float)Math.Sqrt(dx * dx + dy * dy + dz * dz + dw * dw);
            if (dist <= maxDistanceDelta || dist == 0f) return target;
            float k = maxDistanceDelta / dist;
            return new Vector4(current.x + dx * k, current.y + dy * k, current.z + dz * k, current.w + dw * k);
        }
    }

    public partial struct Color
    {
        public static implicit operator Vector4(Color c) { return new Vector4(c.r, c.g, c.b, c.a); }
        public static implicit operator Color(Vector4 v) { return new Color(v.x, v.y, v.z, v.w); }
    }
}
