// What the Unity scenes and Resources prefabs would hold: each scene's root scripts, each prefab's scripts,
// and the linked children they keep inactive at first. No scene or prefab files exist; this table stands for them.
using UnityEngine;

static class Scenes
{
    static ObjectSpec spec(string name, string[] inactive, params System.Type[] scripts)
    {
        return new ObjectSpec(name, scripts) { inactive = inactive };
    }

    public static void describe()
    {
        var none = new string[0];
        Player.scenes[GameDefine.SCENE_PLATFORM_FLASH] = new[] { spec("PlatformFlash", none, typeof(PlatformFlashManager)) };
        Player.scenes["AppStarter"] = new[]
        {
            spec("AppManager", none, typeof(AppManager)),
            spec("AudioManager", none, typeof(AudioManager)),
            spec("SysInfoManager", new[] { "msgBox", "connectingBox", "loadingBox", "resourcesLoadingBox", "connectionWarning" }, typeof(SysInfoManager)),
        };
        Player.scenes[GameDefine.SCENE_LOGIN] = new[] { spec("Login", new[] { "resourcesLoadingBox" }, typeof(LoginManager)) };
        Player.scenes[GameDefine.SCENE_ROOM_CLOW] = new[]
        {
            spec("PageManager", none, typeof(PageManager)),
            spec("TopBarManager", none, typeof(TopBarManager)),
        };
    }
}
