using MessagePack;

/// <summary>
/// One recorded round of a machine: who played, when (milliseconds since 1970), what and whether
/// it was caught, and where the video is.
/// </summary>
[MessagePackObject(true)]
public class ReplayInfo
{
    public string playerName;
    public string playerUrl;
    public int playerLV;
    public long createdAt;
    public long playTime;
    public string productName;
    public string imgUrl;
    public string replayUrl;
    public bool isCatch;
}
