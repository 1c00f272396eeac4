/// <summary>
/// Where an activity banner leads: nowhere (NONE and NOTHING are one value), the store, the bag,
/// the exchange, the ranks, a room (address is its id), a web page (address is the URL), the
/// invitation page.
/// </summary>
public enum ACTIVITY_TYPE
{
    NONE = 0,
    NOTHING = 0,
    STORE = 1,
    CART = 2,
    CHANGE = 3,
    RANK = 4,
    ROOMID = 5,
    URL = 6,
    INVITE = 7
}
