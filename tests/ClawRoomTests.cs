/*
 * Plays claw-machine rounds in the lobby's rooms through the UI, checking each result against
 * GameServer.log, DataStore.player and client singletons such as GameClowLogic, TCPSocketManager
 * and StreamTextureManager. room enters a room from LobbyTests.lobby. play books the machine and
 * waits until commands are enabled. catchThePrize then steers the claw to the prize's position.
 * account and machine read the current player's state on each use, so expected log lines are built
 * for that test's account and assigned machine. Server state that a test changes with
 * GameServer.command is restored in a finally block.
 */
using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class ClawRoomTests
{
    // Enters the lobby's room at that place of the list (0 Blue Bear, bonus wheel; 1 Pink Rabbit, 8 coins; 2 Lazy Cat, 20 coins).
    static App room(int index)
    {
        var app = LobbyTests.lobby();
        app.click("obj_roombutton#" + index);
        app.until(() => app.shows("catch it and it is yours"), "the room's page");
        return app;
    }

    /// <summary>
    /// Both read DataStore.player on every access, so machine gives the arcade id assigned when the
    /// room was entered.
    /// </summary>
    static string account { get { return DataStore.player.accountId; } }
    static int machine { get { return DataStore.player.currentArcadeId; } }

    // Books the machine and waits until the round runs: the call, the TCP link, the first frame, the paid continue.
    static void play(App app)
    {
        app.click("gameStateButton");
        // enableCommand turning true marks the round as running and the claw buttons as accepted.
        app.until(() => GameClowLogic.Instance.enableCommand, "the round to start");
    }

    // The server's rule: the prize lies at (2 + id % 3, 1 + id % 2); the claw starts at (0, 0).
    static void catchThePrize(App app)
    {
        // Worked example for machine 7: 7 % 3 = 1 gives three presses right, 7 % 2 = 1 gives two
        // presses up, reaching (3,2).
        for (int i = 0; i < 2 + machine % 3; i++) app.click("buttonDirRight");
        for (int i = 0; i < 1 + machine % 2; i++) app.click("buttonDirUp");
        app.click("buttonCatch");
    }

    [Fact]
    public void AWonRoundCostsTheRoomsCoinsAndPutsThePrizeInTheBag()
    {
        var app = room(1);
        Assert.True(app.shows("Guest"), "the viewers");
        play(app);
        // The expected line uses the balance after paying, since DataStore.player.coin already
        // reflects the 8 coins taken.
        Assert.Contains("arcade " + machine + " round: account " + account + " paid 8 -> coin " + DataStore.player.coin + "; claw (0,0), prize at (" + (2 + machine % 3) + "," + (1 + machine % 2) + ")", GameServer.log);

        catchThePrize(app);
        app.until(() => GameServer.log.Any(l => l.StartsWith("arcade " + machine + " catch at") && l.EndsWith("won Pink Rabbit")), "the catch");
        app.until(() => app.shows("cachaEffect/productName"), "the share box");

        // Asks the server for the bag directly. The task is awaited through app.until on
        // IsCompleted rather than blocking, then Result is read.
        var bag = ServerProxy.getShipperList(CancellationToken.None);
        app.until(() => bag.IsCompleted, "the bag");
        Assert.Contains(bag.Result, p => p.name == "Pink Rabbit");
    }

    [Fact]
    public void ACatchInABonusRoomSpinsTheWheel()
    {
        var app = room(0);
        play(app);
        catchThePrize(app);
        app.until(() => GameServer.log.Any(l => l.StartsWith("bonus account " + account + " slot")), "the wheel's slot");
        app.until(() => app.shows("bonusGameUI/spinButton"), "the wheel");
    }

    [Fact]
    public void AMissWaitsToContinueAndTheTimeoutEndsTheTurn()
    {
        var app = room(2);
        play(app);
        // Read after the round's 20 coins are paid, so the final check shows that the miss and
        // timeout charge nothing more.
        int coin = DataStore.player.coin;
        Assert.Contains(GameServer.log, l => l.StartsWith("arcade " + machine + " round: account " + account + " paid 20 -> coin " + coin + ";"));
        app.click("buttonCatch");   // the claw still in its corner
        app.until(() => GameServer.log.Contains("arcade " + machine + " catch at (0,0): missed"), "the miss");
        app.until(() => app.shows("continueTimeCount"), "the continue count");

        // Skips 11 seconds without pressing continue, letting the continue count run out.
        Player.skipTime(11);
        app.until(() => GameServer.log.Contains("arcade " + machine + ": account " + account + " timed out"), "the timeout");
        app.until(() => !TCPSocketManager.Instance.isConnected, "the machine's link closed");
        Assert.Equal(coin, DataStore.player.coin);
    }

    [Fact]
    public void TooFewCoinsOpenTheNoMoneyPopupWhoseCloseSendsTheLog()
    {
        var app = room(2);
        DataStore.player.coin = 5;   // as after spending: less than the room's 20
        app.click("gameStateButton");
        app.until(() => Finger.find("pop_nomoney(Clone)") != null, "the no-money popup");
        app.click("closeBtn");
        app.until(() => GameServer.log.Any(l => l.StartsWith("nomoneylog account " + account)), "the no-money log");
        // No preorder line means the booking was never sent to the server.
        Assert.DoesNotContain(GameServer.log, l => l.StartsWith("preorder arcade " + machine + " account " + account));
    }

    [Fact]
    public void ARoomAboveThePlayersLevelRefusesTheBooking()
    {
        var app = LobbyTests.lobby();
        app.click("filterOption(Clone)#2");
        app.until(() => app.shows("Robot Figure"), "the figure rooms");
        app.click("obj_roombutton#0");   // Robot Figure: level 3
        app.until(() => app.shows("catch it and it is yours"), "the room's page");
        app.click("gameStateButton");
        app.until(() => app.shows("等级未达"), "the level message");
        Assert.DoesNotContain(GameServer.log, l => l.StartsWith("preorder arcade " + machine + " account " + account));
    }

    [Fact]
    public void AChatLineComesBackAsDanmakuWithItsBannedWordsMasked()
    {
        var app = room(1);
        Finger.type("inputFieldPlayerChatMsg", "hello 傻逼");
        // The two-character banned word comes back as two asterisks, after the player's name and "
        // : ".
        app.until(() => app.shows("danmakuMessage(Clone)/textContent \"" + DataStore.player.name + " : hello **\""), "the danmaku");
        Assert.Contains("chat arcade " + machine + " " + DataStore.player.name + ": hello **", GameServer.log);
    }

    [Fact]
    public void ABookedBusyMachineCanBeCancelledAndCallsThePlayerWhenItComesFree()
    {
        // Two extra players occupy both machines. The using blocks dispose them when the test
        // ends.
        using (var first = new OtherPhone())
        using (var second = new OtherPhone())
        {
            // play returns the machine that the first phone took, which the room must land on for
            // the booking below.
            int taken = first.play("R04");
            second.play("R04");   // both machines of Sea Otter played
            var app = room(3);
            Assert.Equal(taken, machine);
            app.until(() => app.shows("currentPlayerName \"Guest" + first.account + "\""), "the machine's player");
            // place 0: first in the machine's queue.
            string booked = "preorder arcade " + machine + " account " + account + " place 0";
            app.click("gameStateButton");
            app.until(() => GameServer.log.Contains(booked), "the booking");
            // Clicking again while booked asks to cancel instead of booking twice.
            app.click("gameStateButton");
            app.until(() => app.shows("确定取消预约"), "the cancel question");
            app.click("okButton");
            app.until(() => GameServer.log.Contains("cancel preorder account " + account + " machine " + machine), "the cancel");

            app.click("gameStateButton");
            // The first booking line stays in the log, so rebooking is detected by a second
            // identical line.
            app.until(() => GameServer.log.Count(l => l == booked) == 2, "the second booking");
            first.send(1, 5);   // CATCH
            first.send(2, 1);   // no continue: the machine comes free
            app.until(() => GameClowLogic.Instance.enableCommand, "the round of the called player");
        }
    }

    [Fact]
    public void AMachineOutOfServiceAtContinueSendsThePlayerBackToTheLobby()
    {
        var app = room(2);
        play(app);
        app.click("buttonCatch");
        app.until(() => app.shows("continueTimeCount"), "the continue count");
        // The finally block turns the machine back on, even when a wait fails, so later tests find
        // it in service.
        GameServer.command("service R03 off");
        try
        {
            app.click("buttonContinue");
            app.until(() => GameServer.log.Contains("arcade " + machine + ": account " + account + " machine not available"), "the refusal");
            app.until(() => app.shows("机台维护中"), "the message");
            app.click("okButton");
            // Back in the lobby: the room page is gone and the room buttons show again.
            app.until(() => Finger.find("page_main(Clone)") == null && app.shows("obj_roombutton"), "the lobby");
        }
        finally
        {
            GameServer.command("service R03 on");
        }
    }

    [Fact]
    public void TheCameraButtonSwapsTheTwoViews()
    {
        var app = room(1);
        play(app);
        var views = StreamTextureManager.Instance;
        Assert.Equal(0, views.currentStreamId % 2);   // the front camera
        app.click("buttonChangeCamera");
        // One click brings the side view to y 0 and moves the front view to 6000. The 0 argument
        // compares after rounding to whole units.
        Assert.Equal(0f, views.socketStreamTexture_side.localPosition.y);
        Assert.Equal(6000f, views.socketStreamTexture_front.transform.localPosition.y, 0);
        app.click("buttonChangeCamera");
        Assert.Equal(6000f, views.socketStreamTexture_side.localPosition.y);
    }

    [Fact]
    public void ABoundPlayerSharesACatchAndTheFirstShareOfTheDayIsRewarded()
    {
        var app = new App();
        app.weChatLogin();   // a bound player
        // Waits for the lobby's room buttons directly, since this player signs in with WeChat
        // instead of entering through LobbyTests.lobby.
        app.until(() => Finger.find("obj_roombutton") != null, "the lobby's rooms");
        app.click("obj_roombutton#1");
        app.until(() => app.shows("catch it and it is yours"), "the room's page");
        play(app);
        catchThePrize(app);
        app.until(() => app.shows("firstShareText \"20\""), "the share box with the day's reward");
        app.click("shareCatchButton");
        app.until(() => Finger.find("shareToFriendButton") != null, "the share screen");
        app.click("shareToFriendButton");
        // The day's first-share reward of 20 is delivered by mail, as the server's log line shows.
        app.until(() => GameServer.log.Contains("shareget account " + account + " mailed 20"), "the reward");
        app.until(() => app.shows("分享成功"), "the message");
    }
}
