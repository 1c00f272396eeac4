/// <summary>
/// The exchange page's filter tabs; the others equal an offer's changeType.
/// </summary>
public enum EXCHANGE_TYPE
{
    ALL,
    DOLL,
    PHONE_CARD,
    GIFT_CARD,
}
