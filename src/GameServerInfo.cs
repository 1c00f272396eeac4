/// <summary>
/// Plain record pairing a game server's numeric id with its name.
/// </summary>
public class GameServerInfo
{
    public int id;
    public string name;
}
