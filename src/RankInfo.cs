using MessagePack;

/// <summary>
/// One row of a rank list (day, week or all time): the player and the score, best first.
/// </summary>
[MessagePackObject(true)]
public class RankInfo
{
    public string accountId;
    public string name;
    public int vip;
    public int score;
}
