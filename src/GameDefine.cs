/*
 * Holds compile-time scene names, login and stage hosts, streaming server addresses, a stream
 * count, camera dimensions and a scroll sensitivity in one class that is never instantiated.
 */
using UnityEngine;

public class GameDefine {
    public const string SCENE_PLATFORM_FLASH = "Platform"; 
    public const string SCENE_LOGIN = "Login";
    public const string SCENE_ROOM_CLOW = "Lobby";
    public const string SCENE_GAME_CLOW_WATCH_NH = "GameClowWatch_NH";
     
    public const int streamNum = 2;

    /// <summary>
    /// The local-network entries carry host:port, while the external and stage entries below are
    /// bare host names with no port.
    /// </summary>
    public const string LoginIP = "192.168.128.234:55557";
    public const string LoginIP_TW = "192.168.128.234:54557";
    public const string LoginIP_Out = "api.game.example"; 
    public const string LoginIP_Out_TW = "api.game.example"; 
    public const string LoginStage = "test.game.example";
    public const string LoginStage_TW = "test.tw-game.example";

    public const string CK_IP = "192.168.128.32:3000";
    public const string KZ_IP = "192.168.2.3:3000"; 
    public const string AR_IP = "192.168.56.1:3000";
    public const string HSU_IP = "192.168.128.42:3000";
    public const string SL_IP = "192.168.128.33:3000";
    public const string EDWIN_IP = "192.168.128.41:3000";
    public const string SRS_IP = "192.168.128.234:8080";
    public const string SRS_IP_OUT = "203.0.113.10:8080"; 

    /// <summary>
    /// These are static fields rather than const, so code can change them at runtime. The defaults
    /// describe a portrait frame, 360 wide by 640 high.
    /// </summary>
    public static int webCamWidth = 360;
    public static int webCamHeight = 640;

    public const float SCROLL_EVENT_SENSITIVITY = 40.0f;
}
