using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests
{
    static string account { get { return DataStore.player.accountId; } }

    static App lobby()
    {
        var app = new App();
        app.start();
        app.guestLogin();
        return app;
    }

    /// <summary>
    /// Settings are reached through my page, and ChangeNameButton marks the settings page as
    /// loaded.
    /// </summary>
    static void openSettings(App app)
    {
        app.click("buttonMenu");
        app.until(() => Finger.find("page_usermenu(Clone)/buttonSetting") != null, "my page");
        Player.run(0.5f);   // the page has slid in
        app.click("page_usermenu(Clone)/buttonSetting");
        app.until(() => Finger.find("ChangeNameButton") != null, "the settings page");
    }

    /// <summary>
    /// Types the name and confirms. Callers wait for the outcome themselves, since both acceptance
    /// and refusal are tested.
    /// </summary>
    static void rename(App app, string name)
    {
        app.click("ChangeNameButton");
        Finger.type("InputPlayerNameField", name);
        app.click("ChangeNameConfirmButton");
    }

    [Fact]
    public void MyPageShowsThePlayerAndRenamingShowsTheNewName()
    {
        var app = lobby();
        app.click("buttonMenu");
        // A new guest starts with 0 of 100 experience.
        app.until(() => app.shows("playerIdText \"ID." + account + "\"") && app.shows("textPlayerExperienceValue \"0/100\""), "my page");

        Player.run(0.5f);
        app.click("page_usermenu(Clone)/buttonSetting");
        app.until(() => Finger.find("ChangeNameButton") != null, "the settings page");
        rename(app, "Neko");
        app.until(() => app.shows("UserMenu/playerNameText \"Neko\""), "the new name");
        Assert.Equal("Neko", DataStore.player.name);
        // The log line holds the old default name, Guest plus the account number, and then the new
        // one.
        Assert.Contains("rename account " + account + " Guest" + account + " -> Neko", GameServer.log);
    }

    [Fact]
    public void ANameTooLongIsRefusedBeforeAsking()
    {
        var app = lobby();
        openSettings(app);
        // Eight characters is one over the 1~7 range in the expected message, so the app refuses
        // it and no rename line reaches the log.
        rename(app, "abcdefgh");
        app.until(() => app.shows("名称长度需介于1~7个字元"), "the length message");
        Assert.DoesNotContain(GameServer.log, l => l.StartsWith("rename account " + account));
    }

    static void sendInvite(App app, string code)
    {
        app.click("buttonMenu");
        app.until(() => Finger.find("page_usermenu(Clone)/buttonInvitation") != null, "my page");
        Player.run(0.5f);
        app.click("page_usermenu(Clone)/buttonInvitation");
        app.until(() => Finger.find("inputInviteCodeField") != null, "the invitation page");
        Finger.type("inputInviteCodeField", code);
        app.click("sendInviteCodeButton");
    }

    [Fact]
    public void AnInviteCodeFromASecondAccountIsAcceptedOnce()
    {
        // The first lobby() creates one account, and its invite code is read before the next start
        // resets the static DataStore.
        lobby();
        var code = DataStore.player.invite;

        // A second App is a new guest, so the code comes from another account.
        var app = lobby();
        sendInvite(app, code);
        app.until(() => app.shows("输入成功"), "the accepted code");
        Assert.Contains("invite account " + account + " code " + code + " accepted", GameServer.log);
        Assert.True(DataStore.player.hasInvite);
        Assert.Null(Finger.find("sendInviteCodeButton"));   // one code per player
    }

    [Fact]
    public void OnesOwnCodeAndAnUnknownCodeAreRefused()
    {
        var app = lobby();
        sendInvite(app, DataStore.player.invite);
        app.until(() => app.shows("输入的邀请码为自身邀请码"), "the own-code message");
        app.click("okButton");
        Player.run(3.5f);

        // The invitation page stays open after the refusal, so the second code is typed without
        // reopening it.
        Finger.type("inputInviteCodeField", "NOSUCH");
        app.click("sendInviteCodeButton");
        app.until(() => app.shows("查无此邀请码"), "the unknown-code message");
        Assert.False(DataStore.player.hasInvite);
    }

    [Fact]
    public void TheRankTabsListPlayersFromTheServer()
    {
        var app = lobby();
        app.until(() => app.shows("RankPlayerNameText \"Lucky Cat\""), "the day's list");
        app.click("WeekRankButton");
        app.until(() => app.shows("RankPlayerNameText \"Claw Queen\""), "the week's list");
        app.click("TotalRankButton");
        app.until(() => app.shows("RankPlayerNameText \"Panda Pro\""), "the all-time list");
    }

    [Fact]
    public void WeChatLoginReachesTheLobbyAsABoundPlayerAndLogoutClearsTheAccount()
    {
        var app = new App();
        app.weChatLogin();
        Assert.StartsWith("uWX", DataStore.player.bindId);
        Assert.Contains(GameServer.log, l => l.StartsWith("register WeiXin bindId=" + DataStore.player.bindId));

        app.click("buttonMenu");
        app.until(() => Finger.find("page_usermenu(Clone)/buttonSetting") != null, "my page");
        Player.run(0.5f);
        app.click("page_usermenu(Clone)/buttonSetting");
        app.until(() => Finger.find("buttonLogout") != null, "the settings page");
        app.click("buttonLogout");
        app.until(() => Finger.find("okButton") != null, "the logout box");
        app.click("okButton");
        app.until(() => app.scene == GameDefine.SCENE_LOGIN, "the Login scene");
        Assert.Equal(string.Empty, Preferences.token);
        Assert.Equal(string.Empty, Preferences.weixinLogin);
    }

    static string downloadHost { get { return GameServer.log.First(l => l.StartsWith("download host ")).Substring("download host ".Length).Replace("/apk/wwg.apk", ""); } }

    [Theory]
    [InlineData("/apk/wwg.apk")]
    [InlineData("/apk/wwg.apk?chunked")]   // no length given
    public void TheUpdateDownloadsTheServedFileAndHandsItToTheInstaller(string path)
    {
        // The chunked case gives no length, so the download has to finish without knowing the
        // size.
        var app = lobby();
        int installs = Phone.calls.Count(c => c.StartsWith("com.finger.wwg.AndroidApi.InstallApp("));
        ApkUpdateUI.setUiInfo("A new version", downloadHost + path, false);
        ApkUpdateUI.createUI();
        app.click("m_pBtnUpdate");
        app.until(() => Phone.calls.Count(c => c.StartsWith("com.finger.wwg.AndroidApi.InstallApp(")) > installs, "the install");
        // The saved file must be larger than 64 KiB (65536 bytes).
        Assert.True(new System.IO.FileInfo(Application.temporaryCachePath + "/wwg.apk").Length > 65536);
    }

    [Fact]
    public void AFailedDownloadSaysSo()
    {
        var app = lobby();
        int installs = Phone.calls.Count(c => c.StartsWith("com.finger.wwg.AndroidApi.InstallApp("));
        ApkUpdateUI.setUiInfo("A new version", downloadHost + "/apk/missing.apk", false);
        ApkUpdateUI.createUI();
        app.click("m_pBtnUpdate");
        app.until(() => app.shows("下载更新文件失败"), "the failed-download box");
        // A failed download must not reach the installer, so the install count stays as it was.
        Assert.Equal(installs, Phone.calls.Count(c => c.StartsWith("com.finger.wwg.AndroidApi.InstallApp(")));
    }

    [Fact]
    public void TheLobbySchedulesTheReminder()
    {
        // Counted before the app starts, so a reminder added during this start and login is the
        // one that raises the count.
        int reminders = Phone.calls.Count(c => c.StartsWith("com.finger.wwg.LocalNotification.Add("));
        var app = lobby();
        app.until(() => Phone.calls.Count(c => c.StartsWith("com.finger.wwg.LocalNotification.Add(")) > reminders, "the reminder");
    }
}
