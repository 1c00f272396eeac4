/// <summary>
/// Where the player is: the login screen, the lobby or a claw room.
/// </summary>
public enum PLAYER_LOCATION
{
    LOGIN,
    ROOM_CLOW,
    GAME_CLOW,
}
