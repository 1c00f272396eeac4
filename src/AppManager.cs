/*
 * Bootstraps the app as a singleton component. Awake stores the instance and runs init, which sets
 * frame rate and screen sleep, derives a numeric version and a user agent, and gives ServerProxy
 * its provider. Start then opens the login scene. changeScene sets the static player location,
 * pauses the websocket manager and wraps each load in loading start and end calls.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;
using UniRx;

public class AppManager : MonoBehaviour {
	public GameObject roomButtonPrefab;
	public GameObject roomIconPrefab;
	public GameObject bagProductPrefab;
	public GameObject exchangeProductPrefab;
	public GameObject mailProductPrefab;
	public GameObject storeStuffPrefab;
	public GameObject exchangeBagProductPrefab;
	public GameObject expireProductPrefab;

    public static bool isSimplify { get; set; }

    public static bool enableGuest { get; set; }

    public static string releaseVersion { get; private set; }
    public static string userAgent { get; private set; }
    public static string appVersion { get; private set; }
    public static string deviceId { get { return SystemInfo.deviceUniqueIdentifier; } }

    public static string deviceToken { get { return hashAccountId(deviceId); } }


    public static PLAYER_LOCATION PL { get; set; }

    public static AppManager Instance {
        get { return instance; }
    }
    static AppManager instance = null;

    /// <summary>
    /// Hashes the UTF-8 bytes of id with SHA-1 and returns the 20-byte digest as Base64, so the
    /// same id always gives the same 28-character string; a null id throws in GetBytes.
    /// </summary>
    static public string hashAccountId(string id)
    {
        using (SHA1CryptoServiceProvider sha = new SHA1CryptoServiceProvider())
        {
            byte[] bufHash = sha.ComputeHash(Encoding.UTF8.GetBytes(id));
            string hashString = Convert.ToBase64String(bufHash);
            return hashString;
        }
    }

    public void doNothingForInit() {
    }


    /// <summary>
    /// Registers one pool per list prefab under a string key that later lookups must match exactly;
    /// room buttons start with 3 instances and the rest with 1. changeScene calls this on each
    /// entry to Lobby.
    /// </summary>
    public void initPool() {
		ResourceManager.Instance.InitPoolByPrefab("RoomButton", roomButtonPrefab, 3, PoolInflationType.INCREMENT);
		ResourceManager.Instance.InitPoolByPrefab("BagProduct", bagProductPrefab, 1, PoolInflationType.INCREMENT);
		ResourceManager.Instance.InitPoolByPrefab("ExchangeProduct", exchangeProductPrefab, 1, PoolInflationType.INCREMENT);
		ResourceManager.Instance.InitPoolByPrefab("MailObj", mailProductPrefab, 1, PoolInflationType.INCREMENT);
		ResourceManager.Instance.InitPoolByPrefab("storeStuffObj", storeStuffPrefab, 1, PoolInflationType.INCREMENT);
		ResourceManager.Instance.InitPoolByPrefab("ExchangeBagProduct", exchangeBagProductPrefab, 1, PoolInflationType.INCREMENT);
		ResourceManager.Instance.InitPoolByPrefab("ExpireBagProduct", expireProductPrefab, 1, PoolInflationType.INCREMENT);
    }

    void Awake()
    {
        Debug.Log("AppManager Awake");
        // Instance stays null until this Awake runs, so components that read AppManager.Instance
        // earlier get null.
        instance = this;
        init();
    }


    void Start() {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // Start runs after Awake, so init has already set up ServerProxy before the login scene
        // loads.
        changeScene(GameDefine.SCENE_LOGIN).forget();
    }

    public void init() {      
        Application.targetFrameRate = -1;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        userAgent = new StringBuilder().Append("WWG/").Append(releaseVersion).Append(" (").Append(SystemInfo.operatingSystem).Append(") ").ToString()
            .Replace("(", "&#40").Replace(")", "&#41");
        releaseVersion = Application.version;
        long appNumVersion = 0;
        // Keeps only the text before the first space, dash or underscore, then packs each dotted
        // number into three decimal digits and pads to four parts. For 1.2.3-beta this gives 1,
        // 1002, 1002003, then 1002003000. Parts that fail to parse are skipped but still count
        // toward the padding.
        var versions = releaseVersion.Split(new char[] { ' ', '-', '_' })[0].Split(new char[] { '.' });
        foreach (var v in versions)
        {
            int num;
            if (int.TryParse(v, out num))
            {
                appNumVersion = appNumVersion * 1000 + num;
            }
        }
        for (int i = versions.Length; i < 4; i++)
        {
            appNumVersion *= 1000;
        }
        appVersion = appNumVersion.ToString();

        string platform = "android";
        // userAgent ends up as the platform name and the agent id joined by a semicolon.
        userAgent = string.Format("{0};{1}", platform, AgentConfig.Instance.AgentId);

        string host = "api.gameserver.example";
        // ServerProxy reads this static provider, so its calls depend on init having run.
        ServerProxy.provider = new ServerProvider(host);

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    public static  async Task changeScene(string sceneName)
    {
        // Every target except Login puts the websocket manager on hang for the length of the load,
        // and the last line releases it for all scenes.
        if ("Login" != sceneName)
        {
            WebSocketManager.Instance.setHang(true);
        }
        
        if(sceneName == "Login")
        {
            ServerProxy.logout();

            PL = PLAYER_LOCATION.LOGIN;
        }
        else if (sceneName == "Lobby")
        {
            AppManager.Instance.initPool();

            PL = PLAYER_LOCATION.ROOM_CLOW;
        }
        else if (sceneName == "GameClowWatch_NH")
        {
            PL = PLAYER_LOCATION.GAME_CLOW;
        }


        await SysInfoManager.Instance.loadingStart();
        if ("GameClowWatch_NH" == sceneName)
        {
            await SceneManager.LoadSceneAsync(sceneName);
        }
        else
        {
            await SceneManager.LoadSceneAsync(sceneName);
        }

        await SysInfoManager.Instance.loadingEnd();
        WebSocketManager.Instance.setHang(false);
    }
    
    public void exit()
    {
    }
    
    void onFbInited() {      
    }
    
    void onFbHideUnity(bool isGameShown) {
        if (!isGameShown) {
            // Game time is frozen while the game is hidden and set back to normal speed when it is
            // shown.
            Time.timeScale = 0;
        } else {
            Time.timeScale = 1;
        }
    }

    public void showErrMsgThenBackToLobby(string message)
    {
        SysInfoManager.Instance.showMsgBox(message, -1f, null,
            ()=> {
                ServerProxy.leaveArcade(DataStore.player.currentArcadeId).forget();
                changeScene("Lobby").forget();
                return;
            }, null).forget();
    }
}
