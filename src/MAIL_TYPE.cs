/// <summary>
/// A mail's kind, also the mail page's tab: general (MAIL and GENERAL_MAIL are one value), reward,
/// serial-number card.
/// </summary>
public enum MAIL_TYPE
{
    MAIL = 0,
    GENERAL_MAIL = 0,
    SPECIAL_MAIL = 1,
    CARD_MAIL = 2,
}
