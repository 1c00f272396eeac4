/// <summary>
/// The machine's answer to a continue request (one byte): a new round starts only on SUCCESS.
/// </summary>
public enum TCP_SOCKET_CONTINUE_RES : byte
{
    SUCCESS = 0,
    PLAYER_CANCEL = 1,
    TIMEOUT = 2,
    NOT_AVAILABLE = 3,
    NO_MONEY = 4
}
