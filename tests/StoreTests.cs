/*
 * These tests drive the running game by tapping named objects through App and Finger, waiting for
 * shown text or server log lines, and comparing the player's coins in DataStore before and after.
 * Unpaid orders, a refused bind and a reused point card must all leave the coins unchanged. The
 * last test runs its own HTTP payment provider and a second game server that asks it. A POST to
 * that server's notify address then makes the client redeem the order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// The store: items, orders that stay unpaid, point cards, and, with a payment provider of the test's own, a paid order.
public class StoreTests
{
    /// <summary>
    /// The call is started once, then Player.runUntil pumps the game with a limit of 20 until the
    /// task completes. The assert comes first, so Result is only read on a finished task and never
    /// blocks the loop.
    /// </summary>
    static T wait<T>(Func<Task<T>> call)
    {
        var task = call();
        Assert.True(Player.runUntil(() => task.IsCompleted, 20), "the call's answer");
        return task.Result;
    }

    [Fact]
    public void TheStoreListsItsItemsAndAWeChatOrderStaysUnpaid()
    {
        var app = BagTests.boundOn("buttonPayment", "page_payment");
        app.until(() => app.shows("Week card/7天") && app.shows("Month card/30天"), "the store's items");
        int coins = DataStore.player.coin;
        app.click("buyButton#1");   // 300 coins
        app.until(() => app.shows("bonusText \"300+300\""), "the payment choice");
        app.click("payOption(Clone)#0");   // WeChat
        app.until(() => Phone.calls.Any(c => c.Contains("payWX(wx")), "WeChat pay on the phone");
        // Order lines have the form "order <id> <channel> <item> (unpaid)". Matching only the
        // prefix and suffix lets the id vary.
        Assert.Contains(GameServer.log, l => l.StartsWith("order ") && l.EndsWith(" weixin coin300 (unpaid)"));
        // The game runs one more second before the coins are compared, so a late credit would have
        // time to show up and fail the test.
        Player.run(1f);
        Assert.Equal(coins, DataStore.player.coin);
    }

    [Fact]
    public void AnUnboundPlayerIsAskedToBindBeforeChoosingAPayment()
    {
        var app = new App();
        app.start();
        app.guestLogin();
        // GameServer.log is not cleared between tests, so orders are counted before the tap. The
        // equality at the end then proves the tap made no new order.
        int orders = GameServer.log.Count(l => l.StartsWith("order "));
        app.click("buttonPayment");
        app.until(() => app.shows("充值需要绑定帐号"), "the bind box");
        Assert.Null(Finger.find("page_payment(Clone)"));
        Assert.Equal(orders, GameServer.log.Count(l => l.StartsWith("order ")));
    }

    [Fact]
    public void APointCardAddsItsCoinsOnce()
    {
        var app = BagTests.boundOn("buttonPayment", "page_payment");
        app.until(() => app.shows("Week card/7天"), "the store's items");
        int coins = DataStore.player.coin;
        app.click("buyButton#5");   // point card
        app.until(() => app.shows("textCoin \"500\""), "the point card rows");
        Finger.type("inputPassword", "CARD-5000-0001");
        app.click("buttonConfirm");
        // The credited 580 is checked twice, on the reward box text and in DataStore.
        app.until(() => app.shows("抓抓币 x 580"), "the card's coins");
        Assert.Equal(coins + 580, DataStore.player.coin);

        app.click("GetItemUI(Clone)/buttonConfirm");
        var fly = UnityEngine.Object.FindObjectOfType<CoinFly>();   // a coin is counted once, as it lands, whatever their order
        // The wait ends once CoinFly is destroyed or its finishCount differs from the number of
        // inactive flyObj children. For example, if 3 coins have landed and finishCount is 3, it
        // keeps waiting. With finishCount 2 and 3 landed, it stops and the assert below fails.
        app.until(() => fly == null || fly.finishCount != fly.transform.Cast<Transform>().Count(c => c.name == "flyObj(Clone)" && !c.gameObject.activeSelf), "the coins flown");
        Assert.True(fly == null, "the coins counted as they land");
        app.until(() => Finger.find("GetItemUI(Clone)") == null, "the coins flown to the top bar");
        // The same code goes into the still-open card popup. The server logs res 3 for the used
        // card, and the coins must stay at coins + 580.
        Finger.type("inputPassword", "CARD-5000-0001");
        app.click("pop_Payment_card(Clone)/buttonConfirm");
        app.until(() => GameServer.log.Contains("card CARD-5000-0001 used -> res 3"), "the used card refused");
        Assert.Equal(coins + 580, DataStore.player.coin);
    }

    [Fact]
    public void TheGiftOfferComesLastInTheNoticesItsIconKeepsWhereItWasDraggedAndItsOrderStaysUnpaid()
    {
        var app = new App();
        app.weChatLogin();
        // The sign-in board, activities, level-up hint and chest prompt are closed in this order,
        // and only then does the gift offer appear.
        app.until(() => Finger.find("pop_dailysignin(Clone)/closeButton") != null, "the sign-in board");
        app.click("pop_dailysignin(Clone)/closeButton");
        NoticeTests.closeActivities(app);
        app.click("LevelUpHintUI(Clone)/buttonConfirm");
        app.until(() => app.shows("活跃值足够领取新奖励球啦"), "the chest prompt");
        app.click("cancelButton");
        app.until(() => app.shows("giftMessageDetail/moneyText \"¥1/购买\"") && app.shows("GiftRoot/giftCount \"1\""), "the gift offer");
        // The countdown must read as three pairs of digits, hh:mm:ss.
        app.until(() => System.Text.RegularExpressions.Regex.IsMatch(Finger.show(), "GiftRoot/giftRemainTimeText \"\\d\\d:\\d\\d:\\d\\d\""), "the countdown");

        Finger.drag("GiftRoot", 200, 200);   // let go nearer the right edge: it goes there
        // A drag of 200, 200 ends at 300, 580, both in the saved preference and on the icon's
        // RectTransform.
        Assert.Equal(new Vector2(300, 580), Preferences.getGiftPosition());
        Assert.Equal(new Vector2(300, 580), GiftRoot.instance.m_pRcTrans.anchoredPosition);

        int coins = DataStore.player.coin;
        app.click("giftMessageDetail/buyBt");
        app.until(() => Finger.find("payOption(Clone)") != null, "the payment choice");
        app.click("payOption(Clone)#0");   // WeChat
        app.until(() => GameServer.log.Any(l => l.StartsWith("order ") && l.EndsWith(" weixin gift1 (unpaid)")), "the gift's order");
        Assert.Equal(coins, DataStore.player.coin);
    }

    // A payment provider of this test's own: it says "paid" for the orders it was paid for.
    class PaidProvider : IDisposable
    {
        /// <summary>
        /// The test thread and the listener thread both use this set, so every access locks on it.
        /// </summary>
        public readonly HashSet<string> paid = new HashSet<string>();
        public readonly string address = "http://127.0.0.1:" + GameServer.freePort();
        readonly HttpListener listener = new HttpListener();

        public PaidProvider()
        {
            listener.Prefixes.Add(address + "/");
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext c;
                    // GetContext throws once Dispose closes the listener, and the catch then ends
                    // the thread.
                    try { c = listener.GetContext(); } catch { return; }
                    bool yes;
                    // The order id is the rest of the path after the length of "/paid/".
                    lock (paid) yes = paid.Contains(c.Request.Url.AbsolutePath.Substring("/paid/".Length));
                    var body = System.Text.Encoding.UTF8.GetBytes(yes ? "paid" : "unpaid");
                    c.Response.OutputStream.Write(body, 0, body.Length);
                    c.Response.Close();
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose() { listener.Close(); }
    }

    [Fact]
    public void AnOrderThePaymentProviderPaidIsRedeemedAndItsCardPaysItsDailyCoins()
    {
        using (var provider = new PaidProvider())
        {
            // The second server gets its own free port, its own lines list, and the provider's
            // address to ask.
            int port = GameServer.freePort();
            var lines = new List<string>();
            var server = GameServer.launch(port, lines, provider.address);   // a second server stand-in
            try
            {
                // Each query copies lines under a lock on it, so LINQ never walks the list while
                // the server adds to it.
                Func<string[]> log = () => { lock (lines) return lines.ToArray(); };

                var app = new App();
                app.weChatLogin("127.0.0.1:" + port);
                app.click("buttonPayment");
                app.until(() => app.shows("Week card/7天"), "the store's items");
                int coins = DataStore.player.coin;
                app.click("buyButton#1");
                app.click("payOption(Clone)#0");
                app.until(() => log().Any(l => l.EndsWith(" weixin coin300 (unpaid)")), "the order");
                // The id is the second space-separated token of the order line.
                var tId = log().First(l => l.EndsWith(" weixin coin300 (unpaid)")).Split(' ')[1];

                // the provider is paid and tells the game server, whose push makes the client redeem the order
                lock (provider.paid) provider.paid.Add(tId);
                // Any certificate is accepted process-wide, so the HTTPS POST to the local server
                // succeeds.
                ServicePointManager.ServerCertificateValidationCallback = (s, c, ch, e) => true;
                // The POST body is empty. The order id travels only in the path.
                using (var web = new WebClient()) web.UploadData("https://127.0.0.1:" + port + "/purchase/notify/" + tId, "POST", new byte[0]);
                app.until(() => log().Any(l => l.StartsWith("redeem " + tId + " -> coin ")), "the order redeemed");
                // The last token of the redeem line is the player's coin total after redeeming.
                int redeemed = int.Parse(log().First(l => l.StartsWith("redeem " + tId + " -> coin ")).Split(' ').Last());
                Assert.True(redeemed >= coins + 600, "300 coins and the first charge's 300");
                app.until(() => DataStore.player.coin == redeemed, "the coins shown");

                // a week card, paid the same way: at the next start, the lobby's notices offer its daily coins
                var week = wait(() => ServerProxy.weixinAskCharge("week"));
                lock (provider.paid) provider.paid.Add(week.Item2);
                // This charge is confirmed directly through ServerProxy, not through a notify
                // push.
                Assert.Equal(Result.SUCCESS, wait(() => ServerProxy.confirmCharge(week.Item2, "weixin")));
                app.start("127.0.0.1:" + port);   // signs in with WeChat again by itself
                NoticeTests.closeActivities(app);
                app.click("LevelUpHintUI(Clone)/buttonConfirm");   // the level reached at the first start
                app.until(() => app.shows("活跃值足够领取新奖励球啦"), "the chest prompt");
                app.click("cancelButton");
                // The feedback popup offers 60 coins, and receiving them must raise the coins by
                // exactly 60.
                app.until(() => app.shows("pop_feedback(Clone)/btText \"60\""), "the week card's coins");
                coins = DataStore.player.coin;
                app.click("receiveBt");
                app.until(() => Finger.find("pop_feedback(Clone)") == null, "the coins flown");
                Assert.Equal(coins + 60, DataStore.player.coin);
            }
            finally
            {
                // The server process is killed in finally, so it ends even when an assert fails.
                server.Kill();
            }
        }
    }
}
