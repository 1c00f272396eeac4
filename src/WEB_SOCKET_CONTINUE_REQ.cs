/// <summary>
/// The player's answer to "play again?", sent as one byte on the machine's TCP link.
/// </summary>
public enum WEB_SOCKET_CONTINUE_REQ : byte
{
    SUCCESS = 0,
    PLAYER_CANCEL = 1,
    TIMEOUT = 2
}
