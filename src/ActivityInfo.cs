using MessagePack;

/// <summary>
/// One activity of /announce/new: activityType 1 is a lobby banner, 0 a pop-up notice; goTo and
/// address say where a click leads.
/// </summary>
[MessagePackObject(true)]
public class ActivityInfo
{
    public string _id;
    public int activityType;
    public string img;
    public ACTIVITY_TYPE goTo;
    public string address;
}
