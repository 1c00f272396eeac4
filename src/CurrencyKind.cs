/// <summary>
/// The player's currencies: coins and points.
/// </summary>
public enum CurrencyKind
{
    Coin,
    Integral,
}
