using MessagePack;

/// <summary>
/// One machine of a room, as the change-machine list shows it.
/// </summary>
[MessagePackObject(true)]
public class ArcadeInfo
{
    public int id;
    public int preorderCount;
    public ROOM_STATUS status;
}
