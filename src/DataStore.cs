using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// What the client holds between screens: the signed-in player, the session, the server's settings
/// and clock, and a few values one screen leaves for another.
/// </summary>
public static partial class DataStore
{
    public class Session
    {
        public string sid;
    }

    public partial class Cache
    {
        public StoreStuffInfo[] storeStuffInfo;
        public StoreStuffInfo beforeStoreStuffInfo;
        public string replayUrl;
        public int bagSendLevelLimit;
        public List<ActivityInfo> activityInfoList = new List<ActivityInfo>();
    }

    public static PlayerInfo player = new PlayerInfo();
    public static Session session = new Session();
    public static Cache cache = new Cache();
    public static ServerSetting serverSetting = new ServerSetting();
    public static RoomInfo currentRoomInfo;
    public static RoomInfo preorderedRoomInfo;
    public static string webPage;
    public static string cdn;
    public static string streamHost;

    static long baseTick = System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    static Stopwatch sinceBase = Stopwatch.StartNew();

    /// <summary>
    /// The server's clock in milliseconds since 1970: the time it gave at login plus the time passed
    /// since. Setting it restarts the count.
    /// </summary>
    public static long nowTick
    {
        get { return baseTick + sinceBase.ElapsedMilliseconds; }
        set
        {
            baseTick = value;
            sinceBase = Stopwatch.StartNew();
        }
    }

    /// <summary>
    /// The same clock in seconds.
    /// </summary>
    public static long serverTime
    {
        get { return nowTick / 1000; }
    }

    public static bool NotEnoughMoney(CurrencyKind kind, int cost)
    {
        int own = kind == CurrencyKind.Coin ? player.coin : player.integral;
        return own < cost;
    }
}
