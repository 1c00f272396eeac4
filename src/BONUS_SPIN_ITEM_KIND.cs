/// <summary>
/// A bonus wheel slot: coins, a prize with or without a picture, points.
/// </summary>
public enum BONUS_SPIN_ITEM_KIND
{
    FREE_COIN = 0,
    PRODUCT = 1,
    PRODUCT_NO_PIC = 2,
    FREE_INTEGRAL = 3
}
