/// <summary>
/// A machine's state: free, someone playing, booked by someone; any other value is out of service.
/// </summary>
public enum ROOM_STATUS
{
    AVAILABLE = 0,
    PLAYING = 1,
    OCCUPIED = 2,
    MAINTAIN = 3
}
