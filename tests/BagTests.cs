/*
 * Plays a new player's bag, shipping and exchange screens through the UI, checking results on
 * screen, in DataStore.player's coins and in GameServer.log. Each test builds a fresh App and
 * signs in with WeChat, then reaches a page from the user menu through open. It then clicks named
 * objects and waits with app.until for screen text or server log lines. Coins are read just before
 * an action, so the later assertion measures only that action's cost. Log lines are counted or
 * matched so that each wait only passes on the entry the action itself produced.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The bag, shipping, the address and the exchange: a new player's cart holds Pink Rabbit (from Shanghai), Yellow Duck and the gift Key Ring (from Guangzhou).
public class BagTests
{
    /// <summary>A player signed in with WeChat (bound, as shipping needs), on the page that my page's button opens.</summary>
    internal static App boundOn(string button, string page)
    {
        var app = new App();
        app.weChatLogin();
        open(app, button, page);
        return app;
    }

    /// <summary>
    /// Opens the user menu, waits until the wanted button exists, clicks it, then waits for the
    /// page's instance. Unity names instantiated objects with "(Clone)", so both lookups use that
    /// suffix. Player.run(0.5f) runs half a second after each wait before the next step.
    /// </summary>
    internal static void open(App app, string button, string page)
    {
        app.click("buttonMenu");
        app.until(() => Finger.find("page_usermenu(Clone)/" + button) != null, "my page");
        Player.run(0.5f);
        app.click("page_usermenu(Clone)/" + button);
        app.until(() => Finger.find(page + "(Clone)") != null, page);
        Player.run(0.5f);
    }

    /// <summary>Takes the reward of the i-th reward mail (0: 200 coins; 1: 50 points and a Blue Bear).</summary>
    static void takeMail(App app, int i)
    {
        open(app, "buttonMail", "page_mail");
        app.until(() => app.shows("Welcome gift"), "the reward mails");
        // Counts the earlier "mail take " entries first, so the wait below only passes on a new
        // one and not on a take logged before.
        int taken = GameServer.log.Count(l => l.StartsWith("mail take "));
        app.click("mailButton#" + i);
        app.click("getMailButton");
        app.until(() => GameServer.log.Count(l => l.StartsWith("mail take ")) > taken, "the reward taken");
        app.click("closeUIButton");
    }

    /// <summary>
    /// Fills every field of the address editor and presses Finish. Only the phone varies, so a
    /// caller can pass an 11-digit number or a malformed one. The three dropdowns take province,
    /// city and district in that order.
    /// </summary>
    static void editAddress(App app, string phone)
    {
        app.click("buttonEditSendInfo");
        app.until(() => Finger.find("pop_EditSendInfo(Clone)") != null, "the address editor");
        Finger.type("inputName", "李雷");
        Finger.type("inputPhone", phone);
        Finger.type("inputMail", "li@example.cn");
        Finger.type("inputAddress", "科技园1号");
        Finger.type("dropDownCity0", "广东省");
        Finger.type("dropDownCity1", "深圳市");
        Finger.type("dropDownCity2", "南山区");
        app.click("buttonFinish");
    }

    [Fact]
    public void TheBagListsTheCartAndSortsByValue()
    {
        var app = boundOn("buttonBag", "page_bag");
        // Three prizes in the cart, shown against 400.
        app.until(() => app.shows("totalProductText \"3/400\""), "the count");
        app.until(() => app.shows("Pink Rabbit") && app.shows("Yellow Duck") && app.shows("Key Ring"), "the prizes' cells");

        app.click("filterOption(Clone)#2");   // value, low to high
        // Finger.find returns the first name cell, so after sorting by value the first cell must
        // be the gift Key Ring.
        app.until(() => Finger.find("productNameText").GetComponent<UnityEngine.UI.Text>().text == "Key Ring", "the cheapest first");
    }

    [Fact]
    public void SortingBySamePlaceGroupsThePrizesByWhereTheyShipFrom()
    {
        var app = new App();
        app.weChatLogin();
        takeMail(app, 1);   // a Blue Bear from Shanghai after Key Ring, both after Yellow Duck from Guangzhou
        open(app, "buttonBag", "page_bag");
        app.until(() => app.shows("totalProductText \"4/400\""), "the count");

        app.click("filterOption(Clone)#1");   // same place
        // Collects every productNameText value in screen order from Finger.show() and joins them
        // with commas, so the whole order is checked at once, not just the first cell.
        app.until(() => string.Join(",", Regex.Matches(Finger.show(), "productNameText \"([^\"]+)\"").Cast<Match>().Select(m => m.Groups[1].Value))
            == "Key Ring,Yellow Duck,Blue Bear,Pink Rabbit", "Guangzhou's prizes, then Shanghai's");
    }

    [Fact]
    public void ShippingAPrizeTakesItOutOfTheBagForItsPriceToTheEditedAddressAndTheNextChoiceShipsUnderItsOwnName()
    {
        var app = new App();
        app.weChatLogin();
        takeMail(app, 0);   // coins for a second shipment
        open(app, "buttonBag", "page_bag");
        app.until(() => app.shows("Pink Rabbit"), "the bag");
        app.click("selectButton#0");
        app.until(() => app.shows("shipPriceText \"80\""), "the shipping price");
        // Read after the price shows and before sending, so the later check counts only this
        // shipment's 80.
        int coins = DataStore.player.coin;
        app.click("page_bag(Clone)/sendButton");
        app.until(() => Finger.find("pop_deliver(Clone)") != null, "the shipping box");

        editAddress(app, "13812345678");
        // The shown address joins province, city, district and street with no separators: 广东省 +
        // 深圳市 + 南山区 + 科技园1号.
        app.until(() => app.shows("textRecipientAddr \"广东省深圳市南山区科技园1号\""), "the new address");
        app.click("pop_deliver(Clone)/sendButton");
        // 3/400 becomes 2/400 once the shipped Pink Rabbit leaves the bag and the list reloads.
        app.until(() => app.shows("totalProductText \"2/400\""), "the bag reloaded");
        Assert.Equal(coins - 80, DataStore.player.coin);
        Assert.Contains(GameServer.log, l => l.StartsWith("ship ") && l.Contains("李雷 广东省深圳市南山区科技园1号 cost 80"));

        app.click("selectButton#0");   // now Yellow Duck
        app.until(() => app.shows("shipPriceText \"80\""), "the next shipping price");
        app.click("page_bag(Clone)/sendButton");
        app.until(() => Finger.find("pop_deliver(Clone)") != null, "the shipping box");
        // The box must name only the new choice, so the shipped Pink Rabbit's selection does not
        // carry over.
        Assert.True(app.shows("sendProductNameText \"Yellow Duck\""));
        Assert.False(app.shows("Pink Rabbit"));
    }

    [Fact]
    public void AWrongPhoneNumberIsNotSaved()
    {
        var app = boundOn("buttonBag", "page_bag");
        app.until(() => app.shows("Pink Rabbit"), "the bag");
        app.click("selectButton#0");
        app.until(() => app.shows("shipPriceText \"80\""), "the shipping price");
        app.click("page_bag(Clone)/sendButton");
        app.until(() => Finger.find("pop_deliver(Clone)") != null, "the shipping box");

        // Five digits fail the phone check, so the editor stays open and no send/renew line with
        // this phone reaches the server.
        editAddress(app, "12345");
        app.until(() => app.shows("手机号格式错误"), "the phone message");
        Assert.NotNull(Finger.find("pop_EditSendInfo(Clone)"));
        Assert.DoesNotContain(GameServer.log, l => l.StartsWith("send/renew 李雷 12345 "));
    }

    [Fact]
    public void TooFewCoinsToShipOffersTheStore()
    {
        var app = boundOn("buttonBag", "page_bag");
        app.until(() => app.shows("Key Ring"), "the bag");
        // Selects all three prizes. One prize ships for 80 in the other tests, but three together
        // cost 120.
        app.click("selectButton#0");
        app.click("selectButton#1");
        app.click("selectButton#2");
        app.until(() => app.shows("shipPriceText \"120\""), "the shipping price");
        // Precondition: a newly bound player, given no mail coins here, holds fewer than 120
        // coins.
        Assert.True(DataStore.player.coin < 120);
        app.click("page_bag(Clone)/sendButton");
        app.until(() => app.shows("抓抓币不足"), "the coins message");
        app.click("okButton");
        app.until(() => Finger.find("page_payment(Clone)") != null, "the store");
    }

    [Fact]
    public void AnExchangeTakesItsConditionsAndPutsTheRewardInTheBag()
    {
        var app = boundOn("buttonExchange", "page_exchange");
        app.until(() => app.shows("Blue Bear") && app.shows("抓抓币x500"), "the offers");
        // The dolls filter drops the 500-coin offer, which the wait below confirms before the
        // exchange.
        app.click("filterOption(Clone)#1");   // dolls
        app.until(() => !app.shows("抓抓币x500"), "the dolls alone");
        int coins = DataStore.player.coin;
        app.click("exchangeRewardInfoButton#0");   // Blue Bear: 100 coins and a Yellow Duck
        // (1/1) means the one Yellow Duck the offer needs is held.
        app.until(() => app.shows("Yellow Duck(1/1)"), "the conditions met");
        app.click("exchangeButton");
        app.until(() => app.shows("奖品已寄送至购物车"), "the reward message");
        Assert.Equal(coins - 100, DataStore.player.coin);
        Assert.Contains(GameServer.log, l => l.StartsWith("exchange X1 took 1 prizes, 100 coins"));

        app.click("msgBox/cancelButton");   // stays on the exchange, which loads its list again
        // Once reloaded, the spent duck reads (0/1), and the dolls filter still hides the coin
        // offer.
        app.until(() => app.shows("Yellow Duck(0/1)"), "the list loaded again");
        Assert.False(app.shows("抓抓币x500"));
    }

    [Fact]
    public void AnOfferNotOpenYetShowsItsStartAndCannotBeExchanged()
    {
        var app = boundOn("buttonExchange", "page_exchange");
        app.until(() => app.shows("Gift card 50"), "the offers");
        app.click("exchangeRewardInfoButton#4");
        app.until(() => app.shows("即将开始"), "the start to come");
        Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d开始$", Finger.find("exchangeTimeText").GetComponent<UnityEngine.UI.Text>().text);
        // The button's blocking image is present. The expiry test treats its absence as the
        // exchange being allowed.
        Assert.NotNull(Finger.find("exchangeButtonImg"));
    }

    [Fact]
    public void AnExchangeWithAPrizeThatExpiredMeanwhileIsRefused()
    {
        var app = boundOn("buttonExchange", "page_exchange");
        app.until(() => app.shows("抓抓币x500"), "the offers");
        app.click("exchangeRewardInfoButton#1");   // 500 coins for two prizes worth 50 or more
        app.click("chooseProductButton");
        // (0/2): none of the two prizes the offer asks for is picked yet.
        app.until(() => app.shows("conditionNowChooseCountText \"(0/2)\""), "the bag's prizes to pick");
        app.click("selectButton#0");
        app.click("selectButton#1");
        app.click("confirmChooseButton");
        app.until(() => Finger.find("exchangeButtonImg") == null, "the exchange allowed");

        GameServer.command("expire " + DataStore.player.accountId);
        // Waits for the server to log the command, so the prizes are expired before the click.
        app.until(() => GameServer.log.Contains("command expire " + DataStore.player.accountId), "the prizes expired");
        int coins = DataStore.player.coin;
        app.click("exchangeButton");
        app.until(() => app.shows("您选择的物品中有过期商品"), "the expired message");
        // A refused exchange leaves the coins unchanged.
        Assert.Equal(coins, DataStore.player.coin);
    }
}
