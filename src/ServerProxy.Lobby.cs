using System.Threading;
using System.Threading.Tasks;
using MessagePack;

/// <summary>
/// The lobby's calls: tags, rooms, choosing a room and entering or leaving one of its machines,
/// and the activities of the banners.
/// </summary>
public static partial class ServerProxy
{
    #region lobby responses
    [MessagePackObject(true)]
    public class TagListResponse : ServerResponse
    {
        public TagInfo[] list;
    }

    [MessagePackObject(true)]
    public class RoomListResponse : ServerResponse
    {
        public RoomInfo[] list;
    }

    [MessagePackObject(true)]
    public class SelectRoomResponse : ServerResponse
    {
        public string currentRoomId;
        public int currentArcadeId;
    }

    [MessagePackObject(true)]
    public class EnterArcadeResponse : ServerResponse
    {
        public int currentArcadeId;
        public int preorderArcadeId;
    }

    [MessagePackObject(true)]
    public class ActivityListResponse : ServerResponse
    {
        public ActivityInfo[] list;
    }
    #endregion

    #region lobby
    /// <summary>
    /// The room tags, or null when the call fails.
    /// </summary>
    public static async Task<TagInfo[]> getTagList()
    {
        var response = decode<TagListResponse>(await provider.tagList());
        return response.res == Result.SUCCESS ? response.list : null;
    }

    /// <summary>
    /// The first page of all rooms, or null when the call fails.
    /// </summary>
    public static async Task<RoomInfo[]> getRoomList()
    {
        var response = decode<RoomListResponse>(await provider.list());
        return response.res == Result.SUCCESS ? response.list : null;
    }

    /// <summary>
    /// The first page of the rooms of one tag (0: all), or null when the call fails.
    /// </summary>
    public static async Task<RoomInfo[]> getTagRoomList(int tag, CancellationToken ct)
    {
        var response = decode<RoomListResponse>(await provider.listByTag(tag, ct));
        return response.res == Result.SUCCESS ? response.list : null;
    }

    /// <summary>
    /// The next page of a tag's rooms after the first currentCount; empty at the end or on failure.
    /// </summary>
    public static async Task<RoomInfo[]> requestMoreArcadeRoom(int currentCount, int tag)
    {
        var response = decode<RoomListResponse>(await provider.requestMoreArcadeRoom(currentCount, tag));
        return response.res == Result.SUCCESS && response.list != null ? response.list : new RoomInfo[0];
    }

    /// <summary>
    /// Chooses a room; the server picks the machine of it that the player will enter.
    /// </summary>
    public static async Task<Result> selectRoom(string type)
    {
        var response = decode<SelectRoomResponse>(await provider.select(type));
        if (response.res == Result.SUCCESS)
        {
            DataStore.player.currentRoomId = response.currentRoomId;
            DataStore.player.currentArcadeId = response.currentArcadeId;
        }
        return response.res;
    }

    public static async Task<Result> enterArcade(int arcadeId)
    {
        var response = decode<EnterArcadeResponse>(await provider.enterArcade(arcadeId));
        if (response.res == Result.SUCCESS)
        {
            DataStore.player.currentArcadeId = response.currentArcadeId;
            DataStore.player.preorderArcadeId = response.preorderArcadeId;
        }
        return response.res;
    }

    public static async Task<Result> leaveArcade(int arcadeId)
    {
        var response = decode<ServerResponse>(await provider.leaveArcade(arcadeId));
        if (response.res == Result.SUCCESS)
        {
            DataStore.player.preorderArcadeId = -1;
        }
        return response.res;
    }

    /// <summary>
    /// The activities (banners and pop-up notices), or null when the call fails. The older
    /// notice bar passes true; the server sends the same list either way.
    /// </summary>
    public static async Task<ActivityInfo[]> getActivityList(bool jumper = false)
    {
        var response = decode<ActivityListResponse>(await provider.activityListGet());
        return response.res == Result.SUCCESS ? response.list : null;
    }
    #endregion
}
