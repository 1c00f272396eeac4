using MessagePack;

/// <summary>
/// The prize a machine holds: its text and picture.
/// </summary>
[MessagePackObject(true)]
public class ArcadeRewardData
{
    public string memo;
    public string showImg;
}
