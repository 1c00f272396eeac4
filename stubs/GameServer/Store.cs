// Stand-in for the game's store and payment servers: items, gifts, orders that stay unpaid, point cards, card coins.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Microsoft.AspNetCore.Builder;

// A store item, in StoreStuffInfo's field names; type 0 coins, 1 activity, 2 week card, 3 month card, 4 point card.
public class StoreItem
{
    public string id;
    public string name;
    public string icon = "";
    public int type;
    public double price;
    public int amount;
    public int bonusCoinAmount;
    public int bonusFirstAmount;
    public int dailyGet;
    public int continueTime;
    public int limit;
    public string msg = "";
    public string showImg = "";
    public double giftExpireTime;
}

// An order asked of the store: made unpaid; only the billing stand-in can say it was paid.
public class Order
{
    public string tId = Guid.NewGuid().ToString("N").Substring(0, 16);
    public Player player;
    public StoreItem item;
    public string payWay;
    public bool redeemed;
}

// The payment providers' stand-in: no payment is ever made here, so every order is unpaid. Only a
// provider of a test's own, at BILLING_SERVICE (asked GET /paid/{tId}, answering "paid"), can say otherwise.
public static class Billing
{
    static readonly string service = Environment.GetEnvironmentVariable("BILLING_SERVICE");
    static readonly HttpClient http = new HttpClient();

    public static bool isPaid(Order order)
    {
        if (string.IsNullOrEmpty(service)) return false;
        try { return http.GetStringAsync(service + "/paid/" + order.tId).Result.Trim() == "paid"; }
        catch { return false; }
    }
}

// A point card: a password that adds its coins once.
public class PointCard
{
    public string password;
    public int point;
    public int coin;
    public int bonusCoin;
    public bool used;
}

public partial class Player
{
    public long weekGetDay = -1, monthGetDay = -1;  // the days on which the week/month card coins were collected
}

public static class Store
{
    static readonly List<StoreItem> items = new List<StoreItem> {
        new StoreItem { id = "coin60", name = "60 coins", type = 0, price = 6, amount = 60, bonusFirstAmount = 60 },
        new StoreItem { id = "coin300", name = "300 coins", type = 0, price = 30, amount = 300, bonusCoinAmount = 30, bonusFirstAmount = 300 },
        new StoreItem { id = "coin980", name = "980 coins", type = 1, price = 98, amount = 980, bonusCoinAmount = 200, msg = "Winter event" },
        new StoreItem { id = "week", name = "Week card", type = 2, price = 30, amount = 300, dailyGet = 60, continueTime = 7 },
        new StoreItem { id = "month", name = "Month card", type = 3, price = 98, amount = 980, dailyGet = 100, continueTime = 30 },
        new StoreItem { id = "pointcard", name = "Point card", type = 4 },
    };

    static readonly List<StoreItem> gifts = new List<StoreItem> {
        new StoreItem { id = "gift1", name = "Starter gift", type = 0, price = 1, amount = 100, bonusCoinAmount = 50,
            giftExpireTime = Server.nowTick + 3 * 24 * 3600 * 1000L },
    };

    static readonly List<PointCard> cards = new List<PointCard> {
        new PointCard { password = "CARD-1000-0001", point = 10, coin = 100, bonusCoin = 10 },
        new PointCard { password = "CARD-1000-0002", point = 10, coin = 100, bonusCoin = 10 },
        new PointCard { password = "CARD-5000-0001", point = 50, coin = 500, bonusCoin = 80 },
    };

    static readonly Dictionary<string, Order> orders = new Dictionary<string, Order>();

    public static void map(WebApplication app)
    {
        app.api("/purchase/getList", c => list(items));
        app.api("/purchase/getGiftPurchase", c => list(gifts));
        app.api("/purchase/order/{payWay}", order);
        app.api("/purchase/redeem/{payWay}", redeem);
        // A payment provider's notice that an order was paid: if the billing stand-in confirms it, the
        // player's socket hears that the payment is done (and the client then redeems it).
        app.api("/purchase/notify/{tId}", c => {
            Order o;
            if (!orders.TryGetValue(c.route("tId"), out o) || !Billing.isPaid(o)) return Server.fail(Result.ERR_INVALID_RECEIPT);
            Notice.paymentDone(o.player, o.payWay, o.tId);
            return Server.ok();
        }, false);
        app.api("/card/", c => {
            var answer = Server.ok();
            answer["list"] = cards.GroupBy(k => k.point).Select(g => g.First())
                .Select(k => new Dictionary<string, object> { { "point", k.point }, { "coin", k.coin }, { "bonusCoin", k.bonusCoin } }).ToArray();
            return answer;
        });
        app.api("/card/getCardPoint", cardPoint);
        app.api("/player/getCardMoney", cardMoney);
        app.api("/player/refreshPurchase", c => cardState(c.player, Server.ok()));
        // The credit/ATM payment page that depositURL opens: it shows the order, which stays unpaid.
        app.MapGet("/purchase/page/{tId}", (string tId) => {
            Order o;
            string state = orders.TryGetValue(tId, out o) ? o.item.name + " " + o.item.price + ": unpaid" : "unknown order";
            return Microsoft.AspNetCore.Http.Results.Content("<html><body>Order " + tId + " " + state + "</body></html>", "text/html");
        });
    }

    static Dictionary<string, object> list(List<StoreItem> from)
    {
        var answer = Server.ok();
        answer["list"] = from.ToArray();
        return answer;
    }

    static Dictionary<string, object> order(Call c)
    {
        var item = items.Concat(gifts).FirstOrDefault(i => i.id == c.str("itemId"));
        string payWay = c.route("payWay");
        if (item == null || item.type == 4) return Server.fail(Result.ERR_INVALID_REQUEST);
        var o = new Order { player = c.player, item = item, payWay = payWay };
        orders[o.tId] = o;
        c.note = "order " + o.tId + " " + payWay + " " + item.id + " (unpaid)";
        var answer = Server.ok();
        answer["tId"] = o.tId;
        if (payWay == "weixin")
        {
            answer["payId"] = "wx" + o.tId;
            answer["nonceStr"] = Guid.NewGuid().ToString("N").Substring(0, 16);
            answer["time"] = (Server.nowTick / 1000).ToString();
            answer["sign"] = o.tId.GetHashCode().ToString("X8");
        }
        else if (payWay == "alipay")
        {
            answer["order"] = "out_trade_no=" + o.tId + "&total_amount=" + item.price + "&subject=" + item.name;
        }
        else
        {
            answer["url"] = "https://" + c.host + "/purchase/page/" + o.tId;
        }
        return answer;
    }

    // Redeems an order once, if the billing stand-in says it was paid: coins, cards, first charge.
    static Dictionary<string, object> redeem(Call c)
    {
        Order o;
        if (!orders.TryGetValue(c.str("tId") ?? "", out o) || o.player != c.player || o.redeemed) return Server.fail(Result.ERR_INVALID_REQUEST);
        if (!Billing.isPaid(o))
        {
            c.note = "redeem " + o.tId + " unpaid";
            return Server.fail(Result.ERR_INVALID_RECEIPT);
        }
        var p = c.player;
        var item = o.item;
        p.coin += item.amount + item.bonusCoinAmount + (p.firstRecharge ? 0 : item.bonusFirstAmount);
        p.firstRecharge = true;
        double day = 24 * 3600 * 1000.0;
        if (item.type == 2) p.weekCardExpire = Math.Max(p.weekCardExpire, Server.nowTick) + item.continueTime * day;
        if (item.type == 3) p.monthCardExpire = Math.Max(p.monthCardExpire, Server.nowTick) + item.continueTime * day;
        p.TotalCharge += (int)item.price;
        o.redeemed = true;
        c.note = "redeem " + o.tId + " -> coin " + p.coin;
        return cardState(p, Cart.currency(p));
    }

    static Dictionary<string, object> cardState(Player p, Dictionary<string, object> answer)
    {
        refreshCardDay(p);
        answer["firstRecharge"] = p.firstRecharge;
        answer["weekCardExpire"] = p.weekCardExpire;
        answer["monthCardExpire"] = p.monthCardExpire;
        answer["weekGet"] = p.weekGet;
        answer["monthGet"] = p.monthGet;
        return answer;
    }

    static long today { get { return Server.nowTick / (24 * 3600 * 1000L); } }

    // weekGet/monthGet: 1 when today's coins were collected.
    public static void refreshCardDay(Player p)
    {
        p.weekGet = p.weekGetDay == today ? 1 : 0;
        p.monthGet = p.monthGetDay == today ? 1 : 0;
    }

    static Dictionary<string, object> cardPoint(Call c)
    {
        var p = c.player;
        var card = cards.FirstOrDefault(k => k.password == c.str("password"));
        if (card == null || card.used)
        {
            c.note = "card " + c.str("password") + (card == null ? " wrong" : " used");
            return Server.fail(Result.ERR_INVALID_REQUEST);
        }
        card.used = true;
        int add = card.coin + card.bonusCoin;
        p.coin += add;
        c.note = "card " + card.password + " +" + add + " -> coin " + p.coin;
        var answer = Cart.currency(p);
        answer["addCoin"] = add;
        return answer;
    }

    // Today's coins of a week (2) or month (3) card: once a day while the card lasts.
    static Dictionary<string, object> cardMoney(Call c)
    {
        var p = c.player;
        int type = c.num("type");
        var item = items.FirstOrDefault(i => i.type == type && (type == 2 || type == 3));
        double expire = type == 2 ? p.weekCardExpire : p.monthCardExpire;
        long got = type == 2 ? p.weekGetDay : p.monthGetDay;
        if (item == null || expire <= Server.nowTick) return Server.fail(Result.ERR_INVALID_REQUEST);
        if (got == today) return Server.fail(Result.ERR_HANDLED);
        if (type == 2) p.weekGetDay = today; else p.monthGetDay = today;
        p.coin += item.dailyGet;
        c.note = "card money " + type + " +" + item.dailyGet + " -> coin " + p.coin;
        return cardState(p, Cart.currency(p));
    }
}
