using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The mailbox: a new player has two reward mails (200 coins; 50 points and a Blue Bear), two general mails and a card mail.
public class MailTests
{
    /// <summary>
    /// Each call logs in a new guest, so the seeded mail is untouched. Welcome gift showing means
    /// the reward tab has loaded.
    /// </summary>
    static App mailbox()
    {
        var app = new App();
        app.start();
        app.guestLogin();
        BagTests.open(app, "buttonMail", "page_mail");
        app.until(() => app.shows("Welcome gift"), "the reward mails");
        return app;
    }

    [Fact]
    public void TheTabsListTheSeededMailAndCountTheNewOnes()
    {
        var app = mailbox();
        Assert.True(app.shows("Weekly reward"));
        Assert.False(app.shows("Maintenance notice"));
        // The new-mail count covers every tab: 2 reward + 2 general + 1 card = 5.
        Assert.Equal(5, Preferences.mailCount);

        app.click("filterOption(Clone)#1");   // general
        app.until(() => app.shows("Maintenance notice") && app.shows("New machines"), "the general mails");
        Assert.False(app.shows("Welcome gift"));
    }

    [Fact]
    public void TakingASpecialMailsRewardRaisesTheCoinsShown()
    {
        var app = mailbox();
        int coins = DataStore.player.coin;
        app.click("mailButton#0");
        // x200 is the reward mail's 200 coins, which are then added to the coins read before the
        // click.
        app.until(() => app.shows("rewardItemQuantity0 \"x200\""), "the reward mail");
        app.click("getMailButton");
        app.until(() => DataStore.player.coin == coins + 200, "the coins");
        app.until(() => app.shows("coin \"" + (coins + 200) + "\""), "the top bar's coins");
    }

    [Fact]
    public void DeletingReadMailRemovesItAndUnreadMailStays()
    {
        var app = mailbox();
        // Taking mail #0's reward marks it read, so delete-all removes it while the other reward
        // mail, still unread, stays.
        app.click("mailButton#0");
        app.click("getMailButton");
        app.until(() => GameServer.log.Any(l => l.StartsWith("mail take")), "the reward taken");
        app.click("closeUIButton");
        app.click("specialDeleteAllButton");
        app.until(() => !app.shows("Welcome gift"), "the read mail gone");
        Assert.True(app.shows("Weekly reward"));
    }

    [Fact]
    public void ACardMailShowsItsNumbersAndCopiesThemToTheClipboard()
    {
        var app = mailbox();
        app.click("filterOption(Clone)#2");   // cards
        app.until(() => app.shows("Phone card"), "the card mail");
        app.click("mailButton#0");
        app.until(() => app.shows("mailSerialNumberText \"SN20261218001\""), "the card's numbers");
        Assert.True(app.shows("mailPasswordText \"PW7315\""));
        app.click("copyPasswordButton");
        app.until(() => Phone.clipboard == "PW7315", "the clipboard");
    }
}
