using System;
using System.Threading.Tasks;
using MessagePack;

/// <summary>
/// The store: its items and gifts, orders for each way to pay, confirming a paid order, point cards
/// and the week and month cards' daily coins.
/// </summary>
public static partial class ServerProxy
{
    #region store responses
    [MessagePackObject(true)]
    public class StoreListResponse : ServerResponse
    {
        public StoreStuffInfo[] list;
    }

    [MessagePackObject(true)]
    public class OrderResponse : ServerResponse
    {
        public string tId;
        public string payId;
        public string nonceStr;
        public string time;
        public string sign;
        public string order;
        public string url;
    }

    [MessagePackObject(true)]
    public class RedeemResponse : CurrencyResponse
    {
        public bool firstRecharge;
        public double weekCardExpire;
        public double monthCardExpire;
    }

    [MessagePackObject(true)]
    public class CardPointListResponse : ServerResponse
    {
        public CardChargeHintData[] list;
    }

    [MessagePackObject(true)]
    public class CardChargeResponse : CurrencyResponse
    {
        public int addCoin;
    }

    [MessagePackObject(true)]
    public class CardMoneyResponse : CurrencyResponse
    {
        public int weekGet;
        public int monthGet;
    }
    #endregion

    #region store
    public static async Task<StoreStuffInfo[]> getStoreInfoList()
    {
        var response = decode<StoreListResponse>(await provider.storeInfoGet());
        return response.res == Result.SUCCESS ? response.list : null;
    }

    public static async Task<StoreStuffInfo[]> getGiftPurchase()
    {
        var response = decode<StoreListResponse>(await provider.getGiftPurchase());
        return response.res == Result.SUCCESS ? response.list : null;
    }

    static async Task<OrderResponse> askCharge(string itemId, string payWay)
    {
        return decode<OrderResponse>(await provider.askCharge(itemId, payWay));
    }

    /// <summary>
    /// A WeChat order: the prepay id, the order id, the nonce, the time and the sign, as WeiXinSDK.wxPay
    /// takes them; empty strings when the order is refused.
    /// </summary>
    public static async Task<Tuple<string, string, string, string, string>> weixinAskCharge(string itemId)
    {
        var response = await askCharge(itemId, "weixin");
        if (response.res != Result.SUCCESS)
        {
            return Tuple.Create(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        }
        return Tuple.Create(response.payId, response.tId, response.nonceStr, response.time, response.sign);
    }

    /// <summary>
    /// An Alipay order: the order string that the Alipay plug-in takes.
    /// </summary>
    public static async Task<string> alipayAskCharge(string itemId)
    {
        var response = await askCharge(itemId, "alipay");
        return response.res == Result.SUCCESS ? response.order : string.Empty;
    }

    /// <summary>
    /// A credit-card order: the payment page's address.
    /// </summary>
    public static async Task<string> creditAskCharge(string itemId)
    {
        var response = await askCharge(itemId, "credit");
        return response.res == Result.SUCCESS ? response.url : string.Empty;
    }

    /// <summary>
    /// An ATM order: the payment page's address.
    /// </summary>
    public static async Task<string> atmAskCharge(string itemId)
    {
        var response = await askCharge(itemId, "atm");
        return response.res == Result.SUCCESS ? response.url : string.Empty;
    }

    /// <summary>
    /// Redeems an order that the payment-done push reported paid: the player's coins and cards as
    /// the server now has them.
    /// </summary>
    public static async Task<Result> confirmCharge(string tId, string payWay)
    {
        var response = decode<RedeemResponse>(await provider.confirmCharge(tId, payWay));
        if (response.res == Result.SUCCESS)
        {
            setCurrency(response.coin, response.integral);
            DataStore.player.firstRecharge = response.firstRecharge;
            DataStore.player.weekCardExpire = response.weekCardExpire;
            DataStore.player.monthCardExpire = response.monthCardExpire;
            TopBarManager.Instance.updateCurrency();
        }
        return response.res;
    }

    public static async Task<CardChargeHintData[]> getCardPointList()
    {
        var response = decode<CardPointListResponse>(await provider.getCardPointList());
        return response.res == Result.SUCCESS ? response.list : null;
    }

    /// <summary>
    /// Charges a point card by its password: the coins it added, 0 when the password is wrong or used.
    /// </summary>
    public static async Task<int> cardCharge(string password)
    {
        var response = decode<CardChargeResponse>(await provider.cardCharge(password));
        if (response.res != Result.SUCCESS)
        {
            return 0;
        }
        setCurrency(response.coin, response.integral);
        return response.addCoin;
    }

    /// <summary>
    /// Collects today's coins of a week (2) or month (3) card.
    /// </summary>
    public static async Task<Result> getCardMoney(int type)
    {
        var response = decode<CardMoneyResponse>(await provider.getCardMoney(type));
        if (response.res == Result.SUCCESS)
        {
            setCurrency(response.coin, response.integral);
            DataStore.player.weekGet = response.weekGet;
            DataStore.player.monthGet = response.monthGet;
        }
        return response.res;
    }
    #endregion
}
