/// <summary>
/// The bag's sort tabs, in the order of Page_BagUI's filter bar.
/// </summary>
public enum BAG_SORT
{
    TIME,
    AREA,
    PRICE_LOW_TO_HIGH,
    PRICE_HIGH_TO_LOW,
}
