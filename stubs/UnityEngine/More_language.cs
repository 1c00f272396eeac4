// Stand-in for Unity's built-in resources (Resources.GetBuiltinResource): a blank asset of the asked type and name.
using System;

namespace UnityEngine
{
    public static partial class Resources
    {
        public static T GetBuiltinResource<T>(string path) where T : Object
        {
            var asset = (T)Activator.CreateInstance(typeof(T));
            asset.name = path;
            return asset;
        }
    }
}
