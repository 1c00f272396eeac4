/// <summary>
/// A store item's kind (StoreStuffInfo.type); week and month cards are also getCardMoney's type.
/// </summary>
public enum STORE_STUFF_TYPE
{
    ITEM = 0,
    ACTIVITY = 1,
    WEEKCARD = 2,
    MONTHCARD = 3,
    POINTCARD = 4,
}
