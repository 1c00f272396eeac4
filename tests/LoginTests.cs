using System.Linq;
using UnityEngine;
using Xunit;

public class LoginTests
{
    [Fact]
    public void GuestLoginReachesTheLobbyWithAnAuthenticatedSocket()
    {
        var app = new App();
        app.start();
        app.guestLogin();

        Assert.False(string.IsNullOrEmpty(DataStore.player.accountId));
        Assert.False(string.IsNullOrEmpty(Preferences.token));
        var id = DataStore.player.accountId;
        app.until(() => GameServer.log.Contains("ws auth " + id), "the websocket auth");
    }

    [Fact]
    public void ASecondStartLogsInWithTheSavedTokenWithoutRegistering()
    {
        var app = new App();
        app.start();
        app.guestLogin();
        var id = DataStore.player.accountId;
        // Registers are counted before the second start. The same App keeps its home folder, so
        // its saved token should log in with no new register.
        int registers = GameServer.log.Count(l => l.StartsWith("register"));

        app.start();
        app.guestLogin();

        Assert.Equal(id, DataStore.player.accountId);
        Assert.Equal(registers, GameServer.log.Count(l => l.StartsWith("register")));
    }

    [Fact]
    public void ClearAccountConfirmedForgetsTheToken()
    {
        var app = new App();
        app.start();
        app.guestLogin();
        // Starting again waits for the Login screen, where the clear-account button is.
        app.start();

        app.click("ClearAccount");
        app.until(() => Finger.find("okButton") != null, "the confirm box");
        app.click("okButton");
        app.until(() => Preferences.token == string.Empty, "the token cleared");
    }

    [Fact]
    public void AVersionFromThreeOnIsSentAsItsWholeNumber()
    {
        // Application.version stays set for every later start in this process, so the finally puts
        // 1.0.0 back.
        Application.version = "3.1.0";
        try
        {
            new App().start();
            Assert.Equal("3001000000", AppManager.appVersion);   // the AppVersion of each call
        }
        finally
        {
            Application.version = "1.0.0";
        }
    }

    [Fact]
    public void LoginFailsWithAMessageWhenNoServerAnswers()
    {
        var app = new App();
        app.start();
        app.guestLogin();

        // freePort stops its listener before it returns, so nothing answers on this port.
        app.start("127.0.0.1:" + GameServer.freePort());
        app.click("FastLogin");
        app.until(() => app.shows("猫儿登录出错啦"), "the login-failed message");
        Assert.Equal(GameDefine.SCENE_LOGIN, app.scene);
        Assert.Null(Finger.find("Login/resourcesLoadingBox"));   // the loading box over the buttons
    }

    [Fact]
    public void AWeChatSignInWithAnExpiredSavedTokenFailsOnceThenAsksWeChatAgain()
    {
        var app = new App();
        app.weChatLogin();
        Preferences.weixinLogin = Preferences.weixinRefresh = "expired";

        app.start();   // the saved token signs in by itself
        app.until(() => app.shows("猫儿登录出错啦"), "the login-failed message");
        app.click("otherLogin");
        app.until(() => app.scene == GameDefine.SCENE_ROOM_CLOW, "the Lobby scene");
    }
}
