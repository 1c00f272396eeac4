/*
 * Wraps the bag, shipping, recipient and exchange calls. Each method awaits a ServerProvider call,
 * decodes the reply with decode and checks res before reading any other field. Replies that carry
 * coin and integral overwrite the player's totals through setCurrency, and some of them also
 * redraw the top bar. sendInfo replies are kept in DataStore.player. Failures come back as null, a
 * -1 price or the raw Result, so callers must check for these before using the data.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using MessagePack;

/// <summary>
/// The bag (cart), shipping, the recipient's address and the exchange offers.
/// </summary>
public static partial class ServerProxy
{
    #region bag responses
    /// <summary>
    /// MessagePackObject(true) keys each field by its own name, so these field names must match the
    /// server's map keys exactly; a renamed field decodes as its default.
    /// </summary>
    [MessagePackObject(true)]
    public class CartListResponse : ServerResponse
    {
        public CartProductInfo[] list;
    }

    [MessagePackObject(true)]
    public class ExpireListResponse : ServerResponse
    {
        public CartProductInfo[] list;
        public int currency;
        public int isCoin;
        public int coin;
        public int integral;
    }

    [MessagePackObject(true)]
    public class ShippingPriceResponse : ServerResponse
    {
        public int price;
        public int reason;
        public int activity;
    }

    [MessagePackObject(true)]
    public class SendInfoResponse : ServerResponse
    {
        public SendInfo sendInfo;
    }

    [MessagePackObject(true)]
    public class CurrencyResponse : ServerResponse
    {
        public int coin;
        public int integral;
    }

    [MessagePackObject(true)]
    public class SwopListResponse : ServerResponse
    {
        public ExchangeProductInfo[] list;
    }

    [MessagePackObject(true)]
    public class OldSwopListResponse : ServerResponse
    {
        public SwopProductInfo[] list;
    }
    #endregion

    /// <summary>
    /// The expired prizes taken out of the bag and what they were exchanged for: the prizes, the
    /// amount and 1 when it is coins (Item3). The older caller reads it as its two-item form.
    /// </summary>
    public class ExpireList : Tuple<ShopProductInfo[], int>
    {
        /// <summary>
        /// The base tuple holds the list as ShopProductInfo[], which array covariance accepts.
        /// Item1 below casts it back, and the cast always holds because only this constructor fills
        /// the tuple.
        /// </summary>
        public ExpireList(CartProductInfo[] list, int currency, int isCoin) : base(list, currency)
        {
            Item3 = isCoin;
        }

        public new CartProductInfo[] Item1 { get { return (CartProductInfo[])base.Item1; } }
        public int Item3 { get; }
    }

    /// <summary>
    /// Writes the given amounts as they are rather than adding to them. It does not redraw the top
    /// bar, so callers that need that call TopBarManager.updateCurrency themselves.
    /// </summary>
    static void setCurrency(int coin, int integral)
    {
        DataStore.player.coin = coin;
        DataStore.player.integral = integral;
    }

    #region bag
    public static async Task<CartProductInfo[]> getShipperList(CancellationToken ct)
    {
        var response = decode<CartListResponse>(await provider.shippingListGet(ct));
        // On failure this returns null. On success the list is passed through as decoded, so it
        // may itself be null if the reply leaves it out.
        return response.res == Result.SUCCESS ? response.list : null;
    }

    /// <summary>
    /// Makes the same request without cancellation and returns the CartProductInfo[] typed as
    /// ShopProductInfo[] through array covariance.
    /// </summary>
    public static async Task<ShopProductInfo[]> getShipperList()
    {
        return await getShipperList(CancellationToken.None);
    }

    public static async Task<ExpireList> getExpireList()
    {
        var response = decode<ExpireListResponse>(await provider.expireCartListGet());
        if (response.res != Result.SUCCESS)
        {
            return null;
        }
        // The totals are stored and the top bar redrawn before the list is returned, so the bar
        // already shows the new amounts when the caller gets the expired prizes.
        setCurrency(response.coin, response.integral);
        TopBarManager.Instance.updateCurrency();
        return new ExpireList(response.list, response.currency, response.isCoin);
    }

    /// <summary>
    /// The shipping price of the chosen prizes: the price in coins, the reasons for more boxes
    /// (bits: too big, too heavy, different way) and 1 when shipping is free; price -1 on failure.
    /// </summary>
    public static async Task<Tuple<int, int, int>> getShippingPrice(string[] cartIds, int city)
    {
        var response = decode<ShippingPriceResponse>(await provider.requestShipping(cartIds, city));
        if (response.res != Result.SUCCESS)
        {
            return Tuple.Create(-1, 0, 0);
        }
        return Tuple.Create(response.price, response.reason, response.activity);
    }

    public static async Task<SendInfo> sendInfoGet(CancellationToken ct = default(CancellationToken))
    {
        var response = decode<SendInfoResponse>(await provider.sendInfoGet(ct));
        if (response.res != Result.SUCCESS)
        {
            return null;
        }
        // Keeps the address in DataStore.player for later reads. A failed call leaves the stored
        // value as it was.
        DataStore.player.sendInfo = response.sendInfo;
        return response.sendInfo;
    }

    public static async Task<Result> renewSend(SendInfo sendInfo)
    {
        var response = decode<ServerResponse>(await provider.renewSend(sendInfo));
        if (response.res == Result.SUCCESS)
        {
            // The stored address changes only after the server accepts it; on failure the previous
            // sendInfo stays.
            DataStore.player.sendInfo = sendInfo;
        }
        return response.res;
    }

    public static async Task<Result> renewSend(string name, string phone, string email, string address, int how, int city)
    {
        return await renewSend(new SendInfo { name = name, phone = phone, email = email, address = address, how = how, city = city });
    }

    public static async Task<Result> shipperSend(SendInfo sendInfo, string[] cartId, int freight, int activeReason)
    {
        // On success the coin and integral totals are replaced from the reply. The sendInfo passed
        // here is not stored, unlike in renewSend.
        var response = decode<CurrencyResponse>(await provider.shipperSend(sendInfo, cartId, freight, activeReason));
        if (response.res == Result.SUCCESS)
        {
            setCurrency(response.coin, response.integral);
        }
        return response.res;
    }

    public static async Task<Result> shipperSend(string name, string phone, string email, string address, int how, int city, string[] cartId, int freight, int activeReason)
    {
        var sendInfo = new SendInfo { name = name, phone = phone, email = email, address = address, how = how, city = city };
        return await shipperSend(sendInfo, cartId, freight, activeReason);
    }
    #endregion

    #region exchange
    /// <summary>
    /// The exchange offers and, beside them, each offer's conditions.
    /// </summary>
    public static async Task<Tuple<ExchangeProductInfo[], ExchangeConditionInfo[][]>> getSwopList(CancellationToken ct)
    {
        var response = decode<SwopListResponse>(await provider.swopInfoGet(ct));
        if (response.res != Result.SUCCESS)
        {
            return null;
        }
        // needs runs parallel to the offer list, so needs[i] belongs to list[i]. An offer without
        // conditions gets an empty array instead of null, so callers can loop over every entry
        // without checking for null.
        var needs = new ExchangeConditionInfo[response.list.Length][];
        for (int i = 0; i < needs.Length; i++)
        {
            needs[i] = response.list[i].need ?? new ExchangeConditionInfo[0];
        }
        return Tuple.Create(response.list, needs);
    }

    public static async Task<Tuple<SwopProductInfo[], List<SwopConditionInfo[]>>> getSwopList()
    {
        // Makes the same request but decodes it into the SwopProductInfo shape, and gathers the
        // conditions into a List in list order; missing conditions again become empty arrays.
        var response = decode<OldSwopListResponse>(await provider.swopInfoGet(CancellationToken.None));
        if (response.res != Result.SUCCESS)
        {
            return null;
        }
        var needs = new List<SwopConditionInfo[]>();
        foreach (var product in response.list)
        {
            needs.Add(product.need ?? new SwopConditionInfo[0]);
        }
        return Tuple.Create(response.list, needs);
    }

    /// <summary>
    /// Exchanges the offer for the chosen prizes of the bag; the reward goes to the bag or the
    /// player's currency.
    /// </summary>
    public static async Task<Result> swopSuccessGet(string changeId, string[] own)
    {
        var response = decode<CurrencyResponse>(await provider.swopSend(changeId, own));
        if (response.res == Result.SUCCESS)
        {
            // Totals are replaced and the top bar redrawn only on success; on failure the stored
            // amounts are left unchanged.
            setCurrency(response.coin, response.integral);
            TopBarManager.Instance.updateCurrency();
        }
        return response.res;
    }
    #endregion
}
