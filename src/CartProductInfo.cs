using MessagePack;

/// <summary>
/// A prize in the player's bag (cart): the older ShopProductInfo's fields plus its value in points
/// and in coins. A gift (type 1) ships only together with other prizes.
/// </summary>
[MessagePackObject(true)]
public class CartProductInfo : ShopProductInfo
{
    public int integral;
    public int coinCost;

    public bool isGift()
    {
        return type == 1;
    }
}
