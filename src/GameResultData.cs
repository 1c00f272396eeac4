/// <summary>
/// Plain data holder with public fields for one player's entry in a game result.
/// </summary>
public class GameResultData
{
    public int no;
    public int weight;
    public int eat;
    public string name;
    public string accountId;
    public bool mvpIconBool;
}
