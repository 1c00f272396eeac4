using System.Collections.Generic;

public static partial class DataStore
{
    public partial class Cache
    {
        public List<ActivityInfo> activityInfoList = new List<ActivityInfo>();
    }
}
