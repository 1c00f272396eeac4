// Stand-in for the game's cart (bag), shipping and exchange servers: the prizes a player holds, the address, shipments, exchange offers.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;

// A prize in a player's cart, in CartProductInfo's field names. productId's first 7 characters name
// the kind of prize; type 1 is a gift that ships only with other prizes; expireTime is in ms.
public class CartItem
{
    public string cart_id = Guid.NewGuid().ToString("N").Substring(0, 12);
    public string productId;
    public string name;
    public string icon = "";
    public int price;       // its value in coins when it expires
    public string address = "Shanghai";  // where it ships from
    public int type;
    public int integral;    // its value in points
    public int coinCost;    // its value in coins
    public double expireTime = Server.nowTick + 15 * 24 * 3600 * 1000L;
}

// An exchange offer, in ExchangeProductInfo's field names (need: ExchangeConditionInfo's). changeType
// 1 a prize for the bag, 2/3 a card sent to the mailbox, 4 currency (productId "0" coins, "1"
// points); quantity is how many/much it gives, over how many are left (-1 unlimited); startTime
// (ms) when it opens.
public class Offer
{
    public string id;
    public int priority;
    public string productId;
    public string name;
    public string icon = "";
    public bool tag;
    public int changeType;
    public int isBlack = 1;
    public double startTime = Server.nowTick;
    public double expireTime;
    public int quantity = 1;
    public int over = -1;
    public string showImg = "";
    public string memo = "";
    public Need[] need;
}

// One condition: product "0" num coins, "1" num points, a prize kind num of those prizes,
// null num prizes chosen by the player each worth at least price coins.
public class Need
{
    public int price;
    public int num;
    public int type;
    public string icon = "";
    public string name = "";
    public string product;
    public string memo = "";
}

public class SendInfoData
{
    public string _id = "";
    public string name = "";
    public string phone = "";
    public string email = "";
    public int how;
    public int city;
    public string cityName_0 = "";
    public string cityName_1 = "";
    public string cityName_2 = "";
    public string cityName_3 = "";
    public string address = "";
    public string accountId = "";
}

public partial class Player
{
    public List<CartItem> cart = Cart.seed();
    public SendInfoData sendInfo = new SendInfoData();
}

public static class Cart
{
    // The prizes the stand-in knows: kind -> name, coin value, point value.
    static readonly Dictionary<string, Tuple<string, int, int>> prizes = new Dictionary<string, Tuple<string, int, int>> {
        { "P000001", Tuple.Create("Pink Rabbit", 120, 60) },
        { "P000002", Tuple.Create("Yellow Duck", 80, 40) },
        { "P000003", Tuple.Create("Blue Bear", 200, 100) },
        { "P000004", Tuple.Create("Key Ring", 30, 15) },
    };

    static readonly List<Offer> offers = new List<Offer> {
        new Offer { id = "X1", productId = "P000003", name = "Blue Bear", changeType = 1, tag = true, priority = 1,
            need = three(new Need { product = "0", num = 100, name = "coin" }, new Need { product = "P000002", num = 1, name = "Yellow Duck" }) },
        new Offer { id = "X2", productId = "0", name = "500 coins", changeType = 4, quantity = 500, tag = true,
            need = three(new Need { product = null, num = 2, price = 50, name = "prizes worth 50" }) },
        new Offer { id = "X3", productId = "1", name = "300 points", changeType = 4, quantity = 300, tag = true,
            need = three(new Need { product = "0", num = 150, name = "coin" }) },
        new Offer { id = "X4", productId = "C000001", name = "Phone card 10", changeType = 2, over = 20,
            need = three(new Need { product = "1", num = 100, name = "point" }) },
        new Offer { id = "X5", productId = "C000002", name = "Gift card 50", changeType = 3, startTime = Server.nowTick + 24 * 3600 * 1000L,
            need = three(new Need { product = "1", num = 100, name = "point" }) },
    };

    // An offer shows three condition slots; the unused ones need nothing (num 0).
    static Need[] three(params Need[] needs)
    {
        var all = new List<Need>(needs);
        while (all.Count < 3) all.Add(new Need { product = "" });
        return all.ToArray();
    }

    // A new player's cart: a few prizes, one of them a gift; the second and the gift ship from another place.
    public static List<CartItem> seed()
    {
        var gift = make("P000004", null, null);
        var duck = make("P000002", null, null);
        gift.type = 1;
        gift.address = duck.address = "Guangzhou";
        return new List<CartItem> { make("P000001", null, null), duck, gift };
    }

    // A prize of the given kind, valued as the known prizes are.
    static CartItem make(string productId, string name, string icon)
    {
        Tuple<string, int, int> prize;
        prizes.TryGetValue(productId.Length >= 7 ? productId.Substring(0, 7) : productId, out prize);
        var item = new CartItem {
            productId = productId.Length >= 7 ? productId : productId.PadRight(7, '0'),
            name = name ?? (prize != null ? prize.Item1 : productId),
            icon = icon ?? "",
            coinCost = prize != null ? prize.Item2 : 50,
            integral = prize != null ? prize.Item3 : 25,
        };
        item.price = item.coinCost / 2;
        return item;
    }

    // Puts a prize of the given kind into the player's cart; mail rewards and exchanges come this way.
    public static CartItem give(Player p, string productId, string name = null, string icon = null)
    {
        var item = make(productId, name, icon);
        p.cart.Add(item);
        return item;
    }

    // The operator's "expire ACCOUNT": that player's prizes reach their end now.
    public static void expire(string accountId)
    {
        Player p;
        if (Accounts.players.TryGetValue(accountId, out p)) foreach (var i in p.cart) i.expireTime = Server.nowTick;
    }

    public static Dictionary<string, object> currency(Player p)
    {
        var answer = Server.ok();
        answer["coin"] = p.coin;
        answer["integral"] = p.integral;
        return answer;
    }

    public static void map(WebApplication app)
    {
        app.api("/cart/find", c => list(c.player.cart.Where(i => i.expireTime > Server.nowTick)));
        app.api("/cart/findExpired", findExpired);
        app.api("/cart/count", count);
        app.api("/cart/saleProduct", sale);
        app.api("/send", c => { var a = Server.ok(); c.player.sendInfo.accountId = c.player.accountId; a["sendInfo"] = c.player.sendInfo; return a; });
        app.api("/send/renew", renew);
        app.api("/ship", ship);
        app.api("/change", c => {
            var a = Server.ok();
            a["list"] = offers.Where(o => o.expireTime == 0 || o.expireTime > Server.nowTick).ToArray();
            return a;
        });
        app.api("/change/setnew", exchange);
    }

    static Dictionary<string, object> list(IEnumerable<CartItem> items)
    {
        var answer = Server.ok();
        answer["list"] = items.ToArray();
        return answer;
    }

    // The expired prizes leave the cart and are paid out in coins (their price).
    static Dictionary<string, object> findExpired(Call c)
    {
        var p = c.player;
        var expired = p.cart.Where(i => i.expireTime <= Server.nowTick).ToList();
        p.cart.RemoveAll(expired.Contains);
        int sum = expired.Sum(i => i.price);
        p.coin += sum;
        var answer = currency(p);
        answer["list"] = expired.ToArray();
        answer["currency"] = sum;
        answer["isCoin"] = 1;
        return answer;
    }

    // The chosen prizes still in the cart, or null when one is missing or expired.
    static List<CartItem> chosen(Player p, string[] ids)
    {
        var items = ids.Distinct().Select(id => p.cart.FirstOrDefault(i => i.cart_id == id)).ToList();
        return items.Count == 0 || items.Any(i => i == null || i.expireTime <= Server.nowTick) ? null : items;
    }

    // Shipping: 60 coins a box plus 20 a prize; a box holds 4 prizes (more: reason bit 0), prizes
    // from different places need another way (bit 2); 8 prizes or more ship free.
    static int[] price(List<CartItem> items)
    {
        int boxes = (items.Count + 3) / 4;
        int reason = (boxes > 1 ? 1 : 0) | (items.Select(i => i.address).Distinct().Count() > 1 ? 4 : 0);
        bool free = items.Count >= 8;
        return new[] { free ? 0 : 60 * boxes + 20 * items.Count, reason, free ? 1 : 0 };
    }

    static Dictionary<string, object> count(Call c)
    {
        var items = chosen(c.player, c.strs("cart"));
        if (items == null) return Server.fail(Result.ERR_INVALID_REQUEST);
        var pr = price(items);
        var answer = Server.ok();
        answer["price"] = pr[0];
        answer["reason"] = pr[1];
        answer["activity"] = pr[2];
        return answer;
    }

    static Dictionary<string, object> sale(Call c)
    {
        var p = c.player;
        var items = chosen(p, c.strs("cartId"));
        if (items == null) return Server.fail(Result.ERR_INVALID_REQUEST);
        bool isCoin = c.flag("isCoin");
        foreach (var i in items)
        {
            if (isCoin) p.coin += i.coinCost; else p.integral += i.integral;
            p.cart.Remove(i);
        }
        return currency(p);
    }

    static void copySendInfo(Call c, SendInfoData s)
    {
        s.name = c.str("name") ?? ""; s.phone = c.str("phone") ?? ""; s.email = c.str("email") ?? "";
        s.address = c.str("address") ?? ""; s.how = c.num("how"); s.city = c.num("city");
        s.cityName_0 = c.str("cityName_0") ?? ""; s.cityName_1 = c.str("cityName_1") ?? "";
        s.cityName_2 = c.str("cityName_2") ?? ""; s.cityName_3 = c.str("cityName_3") ?? "";
    }

    static Dictionary<string, object> renew(Call c)
    {
        copySendInfo(c, c.player.sendInfo);
        c.note = "send/renew " + c.player.sendInfo.name + " " + c.player.sendInfo.phone + " city " + c.player.sendInfo.city;
        return Server.ok();
    }

    // Ships the chosen prizes: they must be in the cart and unexpired (else ERR_INVALID_REQUEST), the
    // player bound (else ERR_INVALID_REQUEST) and with the coins the price costs (else ERR_UNKNOWN).
    static Dictionary<string, object> ship(Call c)
    {
        var p = c.player;
        var items = chosen(p, c.strs("cartId"));
        if (items == null || string.IsNullOrEmpty(p.bindId) || items.All(i => i.type == 1)) return Server.fail(Result.ERR_INVALID_REQUEST);
        int cost = price(items)[0];
        if (p.coin < cost) return Server.fail(Result.ERR_UNKNOWN);
        p.coin -= cost;
        p.cart.RemoveAll(items.Contains);
        var to = new SendInfoData();
        copySendInfo(c, to);
        c.note = "ship " + string.Join(",", items.Select(i => i.cart_id)) + " to " + to.name + " " + to.cityName_0 + to.cityName_1 + to.cityName_2 + to.address + " cost " + cost + " -> coin " + p.coin;
        return currency(p);
    }

    // Exchanges an offer: checks every condition, takes what they name and gives the reward. A chosen
    // prize that is missing or expired answers ERR_INVALID_REQUEST; an unmet condition ERR_HANDLED.
    static Dictionary<string, object> exchange(Call c)
    {
        var p = c.player;
        var offer = offers.FirstOrDefault(o => o.id == c.str("changeID"));
        if (offer == null || offer.over == 0 || (offer.expireTime != 0 && offer.expireTime <= Server.nowTick)) return Server.fail(Result.ERR_INVALID_REQUEST);
        var own = c.strs("own");
        var picked = own.Length == 0 ? new List<CartItem>() : chosen(p, own);
        if (picked == null) return Server.fail(Result.ERR_INVALID_REQUEST);
        int coins = 0, points = 0;
        var take = new List<CartItem>(picked);
        foreach (var n in offer.need.Where(x => x.num > 0))
        {
            if (n.product == "0") coins += n.num;
            else if (n.product == "1") points += n.num;
            else if (n.product == null)
            {
                if (picked.Count(i => i.coinCost >= n.price) < n.num) return Server.fail(Result.ERR_HANDLED);
            }
            else
            {
                var kind = p.cart.Where(i => i.expireTime > Server.nowTick && !take.Contains(i) && i.productId.StartsWith(n.product)).Take(n.num).ToList();
                if (kind.Count < n.num) return Server.fail(Result.ERR_HANDLED);
                take.AddRange(kind);
            }
        }
        if (p.coin < coins || p.integral < points) return Server.fail(Result.ERR_HANDLED);
        p.coin -= coins;
        p.integral -= points;
        p.cart.RemoveAll(take.Contains);
        if (offer.over > 0) offer.over--;
        if (offer.changeType == 1) give(p, offer.productId, offer.name, offer.icon);
        else if (offer.changeType == 4 && offer.productId == "0") p.coin += offer.quantity;
        else if (offer.changeType == 4) p.integral += offer.quantity;
        else Mail.send(p, new MailItem { type = 2, title = offer.name, content = "Your exchange: " + offer.name,
            serialNumber = "SN" + Guid.NewGuid().ToString("N").Substring(0, 10).ToUpper(), password = Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper() });
        c.note = "exchange " + offer.id + " took " + take.Count + " prizes, " + coins + " coins, " + points + " points -> coin " + p.coin + " integral " + p.integral;
        return currency(p);
    }
}
