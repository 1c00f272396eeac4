using System.Linq;
using UnityEngine;
using Xunit;

public class NoticeTests
{
    static string account { get { return DataStore.player.accountId; } }

    /// <summary>
    /// Passing an existing App starts it again on the same saved files, as the same player's second
    /// entry on the same day.
    /// </summary>
    static App lobby(App app = null)
    {
        app = app ?? new App();
        app.start();
        app.guestLogin();
        return app;
    }

    // Closes the activity pop-ups until none is left.
    internal static void closeActivities(App app)
    {
        // Waits for either kind, since the level-up can be the first thing left once no activity
        // pop-up remains.
        app.until(() => Finger.find("pop_Activity(Clone)/buttonClose") != null || Finger.find("LevelUpHintUI(Clone)/buttonConfirm") != null, "an activity pop-up or the level-up");
        while (Finger.find("pop_Activity(Clone)/buttonClose") != null)
        {
            app.click("pop_Activity(Clone)/buttonClose");
            // Each close gets 1.5 s, so a following pop-up can appear before the loop checks
            // again.
            Player.run(1.5f);
        }
    }

    [Fact]
    public void TheFirstEntryOfTheDayRunsSignInActivityAndLevelUpInTurnAndASecondSkipsTheSignIn()
    {
        var app = lobby();
        app.until(() => app.shows("signinText \"1\"") && app.shows("\"X100\""), "the seven-day sign-in board");
        // Day 1 of the sign-in brings the guest to 110 coins. The level-up checked below brings it
        // to 130.
        Assert.Contains("sign account " + account + " day 1 -> coin 110 integral 0", GameServer.log);
        // The level-up is not shown while the sign-in board is still open.
        Assert.Null(Finger.find("LevelUpHintUI(Clone)"));

        app.click("pop_dailysignin(Clone)/closeButton");
        closeActivities(app);
        app.until(() => app.shows("textCurrentLevel \"2\""), "the level-up notice");
        Assert.Contains("checkLevel account " + account + " level 1 -> 2 coin 130", GameServer.log);

        app.click("LevelUpHintUI(Clone)/buttonConfirm");
        app.until(() => app.shows("活跃值足够领取新奖励球啦"), "the chest prompt after the level-up");
        Assert.Null(Finger.find("LevelUpHintUI(Clone)"));

        var id = account;
        lobby(app);
        app.until(() => GameServer.log.Contains("sign account " + id + " already today -> res 2"), "the second sign-in refused");
        closeActivities(app);
        Assert.Null(Finger.find("pop_dailysignin(Clone)"));
    }

    [Fact]
    public void AReadyChestOpensOnceFromTheMissionPage()
    {
        var app = lobby();
        app.click("pop_dailysignin(Clone)/closeButton");
        closeActivities(app);
        app.click("LevelUpHintUI(Clone)/buttonConfirm");
        app.until(() => app.shows("活跃值足够领取新奖励球啦"), "the chest prompt");
        app.click("okButton");
        app.until(() => app.shows("\"Sign in today\"") && app.shows("textMissionPoint \"20\""), "the mission page");

        app.click("chests0");
        // The chest adds 10 coins to the 130 held after the sign-in and level-up, giving 140.
        app.until(() => app.shows("x 10"), "the chest's coins");
        Assert.Contains("mission/getChest 0 account " + account + " -> coin 140", GameServer.log);
        Assert.Equal(140, DataStore.player.coin);
    }

    [Theory]
    [InlineData("off")]    // an empty list
    [InlineData("fail")]   // the list's call fails
    public void AnEmptyOrFailedMissionListMovesTheNoticesOn(string missions)
    {
        var app = lobby();
        // Sent while the sign-in board is still open, so the missions step sees the changed list.
        // The chest prompt is then skipped, and the gift offer follows the level-up.
        GameServer.command("missions " + missions);   // before the notices reach the missions
        try
        {
            app.click("pop_dailysignin(Clone)/closeButton");
            closeActivities(app);
            app.click("LevelUpHintUI(Clone)/buttonConfirm");
            app.until(() => Finger.find("LevelUpHintUI(Clone)") == null, "the level-up closed");
            app.until(() => app.shows("giftMessageDetail/moneyText \"¥1/购买\""), "the gift offer, the last notice");
            Assert.False(app.shows("活跃值足够领取新奖励球啦"));
            Assert.Equal(0, Preferences.missionChest);
        }
        finally
        {
            GameServer.command("missions on");
        }
    }

    [Fact]
    public void AMarqueeMessageRunsAcrossTheLobby()
    {
        var app = lobby();
        app.until(() => GameServer.log.Contains("ws auth " + account), "the websocket auth");
        GameServer.command("marquee The claw of the week is here");
        Player.skipTime(11);
        app.until(() => app.shows("MarqueeRoot/marqueeMessage(Clone)/textContent \"The claw of the week is here\""), "the marquee line");
    }

    [Fact]
    public void PrizesExpiredSinceTheLastEntryAreListedWithTheCoinsTheyBroughtAtTheNext()
    {
        var app = lobby();
        var id = account;
        GameServer.command("expire " + id);
        app.until(() => GameServer.log.Contains("command expire " + id), "the prizes expired");
        lobby(app);
        closeActivities(app);
        app.until(() => app.shows("pop_expire(Clone)/scrollRect/content/NewUIPrefabs/Bag/bagProduct/productNameText \"Key Ring\""), "the expired prizes");
        Assert.Contains("pop_expire(Clone)/expireChangeNum \"115\"", Finger.show());
        app.click("pop_expire(Clone)/confirmExpireUI");
        app.until(() => Finger.find("LevelUpHintUI(Clone)") != null, "the next notice");
    }

    [Fact]
    public void AnotherPlayersCatchShowsItsBadge()
    {
        var app = lobby();
        app.until(() => GameServer.log.Contains("ws auth " + account), "the websocket auth");
        using (var other = new OtherPhone())
        {
            int machine = other.play("R05");   // Red Fox
            // The move counts come from the machine number. For machine 7 that is 2 + 7 % 3 = 3
            // RIGHT and 1 + 7 % 2 = 2 FORWARD, then CATCH.
            for (int i = 0; i < 2 + machine % 3; i++) other.send(1, 3);   // RIGHT
            for (int i = 0; i < 1 + machine % 2; i++) other.send(1, 0);   // FORWARD
            other.send(1, 5);   // CATCH
            // The badge names the other player as Guest followed by its account number.
            app.until(() => app.shows("catchShareBadge \"Guest" + other.account + " 夾中Red Fox\""), "the catch badge");
        }
    }

    [Fact]
    public void AMaintenancePushReturnsToLogin()
    {
        var app = lobby();
        app.until(() => GameServer.log.Contains("ws auth " + account), "the websocket auth");
        GameServer.command("maintenance Back at ten o'clock");
        app.until(() => app.shows("Back at ten o'clock"), "the maintenance box");
        app.click("okButton");
        app.until(() => app.scene == GameDefine.SCENE_LOGIN, "the Login scene");
    }

    [Fact]
    public void AnOutdatedVersionIsToldAndReturnsToLogin()
    {
        var app = lobby();
        app.until(() => GameServer.log.Contains("ws auth " + account), "the websocket auth");
        GameServer.command("version 99.0");
        try
        {
            app.until(() => Finger.find("msgBox/okButton") != null && app.shows("msgText"), "the invalid-version box");
            app.click("okButton");
            app.until(() => app.scene == GameDefine.SCENE_LOGIN, "the Login scene");
        }
        finally
        {
            // The bare version command is sent whether the test passes or fails, after the 99.0
            // change.
            GameServer.command("version");
        }
    }

    [Fact]
    public void TheLobbySocketReconnectsAfterTheServerDropsIt()
    {
        var app = lobby();
        var id = account;
        app.until(() => GameServer.log.Contains("ws auth " + id), "the websocket auth");
        GameServer.command("drop " + id);
        // After the drop, the same account must authenticate a second time, within up to 30
        // seconds.
        app.until(() => GameServer.log.Count(l => l == "ws auth " + id) == 2, "the socket open again", 30);
        GameServer.command("marquee Back online");   // the new socket hears the pushes
        Player.skipTime(11);
        app.until(() => app.shows("\"Back online\""), "a push on the new socket");
    }
}
