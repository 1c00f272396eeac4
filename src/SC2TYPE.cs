/// <summary>
/// The first byte of a lobby websocket message from the server; the payload follows.
/// </summary>
public enum SC2TYPE : byte
{
    ARCADE_INFO = 1,
    CHAT_MESSAGE = 2,
    MARQUEE_MESSAGE = 3,
    PURCHASE_DONE = 4,
    SOCKET_TEST = 5,
    ALIPAY_DONE = 6,
    INVALID_VERSION = 7,
    MAINTENANCE = 8,
    PLAYING = 9,
    CREDIT_DONE = 10,
}
