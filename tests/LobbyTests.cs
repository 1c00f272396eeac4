using System.Linq;
using UnityEngine;
using Xunit;

public class LobbyTests
{
    /// <summary>
    /// Each call makes a new App with an empty home folder, so a new guest is registered. Blue Bear
    /// showing means the first page of rooms has arrived.
    /// </summary>
    internal static App lobby()
    {
        var app = new App();
        app.start();
        app.guestLogin();
        app.until(() => app.shows("Blue Bear"), "the lobby's rooms");
        return app;
    }

    /// <summary>
    /// Read from the app's current DataStore, so it names the account of the app started last.
    /// </summary>
    static string account { get { return DataStore.player.accountId; } }

    [Fact]
    public void ATagShowsItsRoomsAndTheTailAsksForMore()
    {
        var app = lobby();
        Assert.True(app.shows("Plush") && app.shows("Figures"), "the tags fill the filter bar");

        app.click("filterOption(Clone)#2");   // Figures
        app.until(() => app.shows("Robot Figure") && !app.shows("Blue Bear"), "the figure rooms");

        app.click("filterOption(Clone)#1");   // Plush: twelve rooms, eight a page
        app.until(() => app.shows("Blue Bear"), "the plush rooms");
        // Setting the list's scroll position to 1 makes the tag ask for its next page. Plush has
        // twelve rooms at eight a page, so 8 come first and the next page adds 12 - 8 = 4, which
        // the log line below expects.
        RoomClowManager.Instance.scrollRect.verticalNormalizedPosition = 1;
        app.until(() => RoomClowManager.filteredRoom.Count == 12, "the next page of the tag");
        Assert.Contains("lobby more tag 1 after 8: 4 rooms", GameServer.log);
    }

    [Fact]
    public void AnEmptyTagShowsAnEmptyList()
    {
        var app = lobby();
        app.click("filterOption(Clone)#3");   // New: no room yet
        app.until(() => !app.shows("obj_roombutton"), "an empty list");
        Assert.Contains("lobby list tag 3: 0 rooms", GameServer.log);
    }

    [Fact]
    public void ARoomOpensItsMachineAndBackLeavesIt()
    {
        var app = lobby();
        app.click("obj_roombutton#0");
        app.until(() => app.shows("Blue Bear: catch it and it is yours"), "the room's page");
        Assert.Equal("Blue Bear", DataStore.currentRoomInfo.name);
        int machine = DataStore.player.currentArcadeId;
        Assert.Contains("enter arcade " + machine + " account " + account, GameServer.log);

        app.click("mainPageBar/buttonPrevious");
        // The lobby only counts as shown again after the server has logged the leave for this
        // machine.
        app.until(() => GameServer.log.Contains("leave arcade " + machine + " account " + account), "the leave");
        app.until(() => app.shows("Blue Bear") && !app.shows("catch it and it is yours"), "the lobby again");
    }

    [Fact]
    public void ARefusedRoomShowsItsMessage()
    {
        var app = lobby();
        app.click("filterOption(Clone)#2");
        app.until(() => app.shows("Old Machine"), "the figure rooms");
        app.click("obj_roombutton#2");   // Old Machine is out of service
        app.until(() => app.shows("选择机台类型失败"), "the refusal");
        // The refusal box must close by itself within 10 seconds, without a click.
        app.until(() => !app.shows("选择机台类型失败"), "the message to close", 10);
        Assert.Contains("select room R15 refused -> res 3", GameServer.log);
    }

    [Fact]
    public void ARoomBannerEntersItsRoom()
    {
        var app = lobby();
        var exceptions = new System.Collections.Generic.List<string>();
        // Debug.sink is swapped to collect exceptions during the drag. The finally puts it back,
        // so later tests keep the old sink even if the drag throws.
        var log = Debug.sink;
        Debug.sink = (type, message) => { if (type == LogType.Exception) exceptions.Add(message); log(type, message); };
        try
        {
            Finger.drag("page_lobby(Clone)", -100, 0);   // before the banners have come: nothing to move
            Player.run(0.5f);
        }
        finally
        {
            Debug.sink = log;
        }
        Assert.DoesNotContain(exceptions, e => e.Contains("RoomActivityBanner"));

        RoomActivityBanner.Instance.requestActivityInfo().forget();   // as the lobby's notice queue asks
        // Finger names count from #0, so #5 is the sixth banner. The cache still holds seven
        // activity entries.
        app.until(() => Finger.find("activity(Clone)#5") != null, "six banners");
        Assert.Equal(7, DataStore.cache.activityInfoList.Count);

        app.click("openGoToButton#1");   // the second banner leads to room R01
        app.until(() => app.shows("Blue Bear: catch it and it is yours"), "the banner's room");
        Assert.Contains(GameServer.log, l => l.StartsWith("select room R01 account " + account));
    }
}
