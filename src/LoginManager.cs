/*
 * Runs the login screen. On Awake it registers itself as the shared instance, starts the lobby
 * music, creates two Android Java helpers, and wires the buttons to a fast login, a WeChat login
 * and an account-reset prompt. Every successful path goes through doLogin. doLogin shows the
 * loading box, calls ServerProxy.loginNew, may upload a key from one Java helper, binds a
 * third-party account when needed, and then opens the web socket and loads the Lobby scene.
 * closeAllButtons hides the buttons while a request runs. onLoginFailed shows a message and
 * restores the buttons through updateFastLogin and updateOtherLogin, whose layout depends on
 * AppManager.isSimplify.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;



public class LoginManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and reset to null in OnDestroy, so Instance is null before Awake and after the
    /// object is destroyed.
    /// </summary>
    private static LoginManager instance = null;

    public GameObject enableGuestGroup;
    public GameObject resourcesLoadingBox;
    public Image imgLoadingProgress;
    public Text textLoadingMsg;
    public Text textLoadingPrecent;
    public ButtonBase FastLogin;
    public ButtonBase ClearAccount;
    public ButtonBase otherLogin;
    public Text otherLoginWayText;
    public Image otherLoginWayImg;
    public Sprite[] otherLoginWaySprite;
    public ButtonBase buttonClearPreferences;
    public Text textDevelopeHint;

    private AndroidJavaObject aliCloud;
    private AndroidJavaObject aliYun;

    public static LoginManager Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// In simplified mode the guest group is always shown, whatever enableGuest says. The
    /// clear-account button is hidden, and the fast-login button is moved onto the spot of the
    /// other-login button, which updateOtherLogin hides.
    /// </summary>
    public void updateFastLogin()
    {
        Debug.Log("updateFastLogin: " + AppManager.enableGuest);
        if (AppManager.isSimplify)
        {
            enableGuestGroup.SetActive(true);
            ClearAccount.gameObject.SetActive(false);
            FastLogin.gameObject.SetActive(true);
            FastLogin.transform.position = otherLogin.transform.position;
        }
        else
        {
            enableGuestGroup.SetActive(AppManager.enableGuest);
        }
    }

    public void updateOtherLogin()
    {
        Debug.Log("Login Manager start, isSimplify: " + AppManager.isSimplify);
        otherLogin.gameObject.SetActive(!AppManager.isSimplify);
    }

    /// <summary>
    /// Hides every login entry point while a request is in progress. Only updateFastLogin and
    /// updateOtherLogin show them again.
    /// </summary>
    public void closeAllButtons()
    {
        enableGuestGroup.SetActive(false);
        otherLogin.gameObject.SetActive(false);
    }

    private void Awake()
    {
        // Keeps the screen from dimming or locking while the screen is open.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // Assigned before init runs, so code reached from init can already use Instance.
        instance = this;
        init();
        // Only hides the box if it is currently active; showResourcesLoadingBox does nothing when
        // the state already matches.
        showResourcesLoadingBox(false);

        AndroidStatusBar.dimmed = false;
        AndroidStatusBar.statusBarState = AndroidStatusBar.States.Visible;
    }

    private void OnDestroy()
    {
        instance = null;
    }

    public void init()
    {
        AudioManager.Instance.playBGM(AudioManager.Instance.BGM_Lobby);

        //處理三星Note或S的Activity LifeCycle問題所加
        AndroidJNI.AttachCurrentThread();

        // The Java classes are created by fully qualified name. aliCloud is used only for the call
        // just below, and aliYun later supplies the key in doLogin.
        aliCloud = new AndroidJavaObject("com.finger.wwg.Aliyun.aliyunNotifySetting");
        aliYun = new AndroidJavaObject("com.finger.wwg.Aliyun.AVMPActivity");
        if (aliCloud != null)
        {
            aliCloud.Call("setBasicCusNotify");
        }




        // FastLogin takes an awaitable handler. ClearAccount and otherLogin are subscribed with
        // +=, so each extra call to this public init adds another subscription and one click then
        // runs the handler more than once.
        FastLogin.blockingHandler = LoginServer;
        ClearAccount.clickHandler += askInitAccount;
        ClearAccount.isCancel = true;
        UpdateLogin();
    }


    // Use this for initialization
    void Start()
    {
        updateFastLogin();
        updateOtherLogin();
    }

    private void UpdateLogin()
    {
        // Any WeChat session is logged out first. A new WeChat login starts at once only when
        // Preferences.weixinLogin holds a value and the app is not in simplified mode.
        logoutWX();



        otherLogin.clickHandler += loginWX;
        otherLoginWayText.text = LanguageService.Instance.getFromFile("LOGIN_WEI_XIN", "微信登录");
        // Index 1 requires otherLoginWaySprite to hold at least two sprites.
        otherLoginWayImg.sprite = otherLoginWaySprite[1];
        if (!AppManager.isSimplify)
        {
            if (!string.IsNullOrEmpty(Preferences.weixinLogin))
            {
                loginWX();
            }
        }
    }

    /// <summary>
    /// With a stored token, the login happens directly. Without one, the device first registers,
    /// and a failed registration brings the buttons back.
    /// </summary>
    protected async Task LoginServer()
    {
        closeAllButtons();
        // Only an empty string counts as missing here. string.Empty.Equals(null) is false, so a
        // null token also goes straight to doLogin.
        if (!string.Empty.Equals(Preferences.token))
        {
            await doLogin(type: LoginType.Fast);
        }
        else
        {
            Result result = await ServerProxy.register(type: LoginType.Fast, deviceToken: AppManager.deviceToken);
            if (result == Result.SUCCESS)
            {
                await doLogin(type: LoginType.Fast);
            }
            else
            {
                updateFastLogin();
                updateOtherLogin();
            }
        }
    }

    /// <summary>
    /// If WeChat is missing, only a message is shown and the buttons stay as they are. Otherwise
    /// the buttons are hidden and the SDK reports back through bindSuccessResponse.
    /// </summary>
    protected void loginWX()
    {
        if (!WeiXinSDK.Instance.isInstalled)
        {
            string notInstalledString = LanguageService.Instance.getFromFile("WX_IS_NOT_INSTALLED", "亲，您还没有安装微信");
            SysInfoManager.Instance.showMsgBox(notInstalledString).forget();
            return;
        }
        closeAllButtons();
        WeiXinSDK.Instance.login(bindSuccessResponse);
    }

    private void logoutWX()
    {
        WeiXinSDK.Instance.logout();
    }

    /// <summary>
    /// An empty or null unionId is treated as a failed login. userInfo must not be null, because it
    /// is turned into an array.
    /// </summary>
    public async void bindSuccessResponse(LoginType type, string name, List<string> userInfo, string unionId)
    {

        if (string.IsNullOrEmpty(unionId))
        {
            onLoginFailed();
            return;
        }

        await doLogin(type: type, name: name, playerInfo: userInfo.ToArray(), unionId: unionId);
    }
    /// <summary>
    /// Does the same as bindSuccessResponse, but the login type is always Facebook.
    /// </summary>
    public async void fbBindSuccessResponse(string name, List<string> userInfo, string unionId)
    {
        if (string.IsNullOrEmpty(unionId))
        {
            onLoginFailed();
            return;
        }

        await doLogin(type: LoginType.Facebook, name: name, playerInfo: userInfo.ToArray(), unionId: unionId);
    }


    /// <summary>
    /// Wipes the stored account preferences and shows both login buttons again. The clear button is
    /// hidden, since there is no account left to clear.
    /// </summary>
    protected void InitAccount()
    {
        Preferences.clearAccountPref();
        FastLogin.gameObject.SetActive(true);
        otherLogin.gameObject.SetActive(true);

        ClearAccount.gameObject.SetActive(false);
    }

    protected void askInitAccount()
    {
        // One callback resets the account and the other does nothing, so closing the box either
        // way leaves no pending state.
        SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("USER_MENU_LOGOUT_INFO", "若您的帐号未绑定\n登出会遗失目前的帐号资料\n确定要登出帐号?"), -1, null, () =>
        {
            InitAccount();
        }, () => { }).forget();
    }

    private void onLoginFailed()
    {
        SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("SYSINFO_LOGIN_FAILED", "猫儿登录出错啦\n请再试一次吧"), 10f).forget();
        showResourcesLoadingBox(false);
        updateFastLogin();
        updateOtherLogin();
    }

    /// <summary>
    /// loginResult.Item1 is the outcome. When Item2 is true, a new key is created on the device and
    /// sent to the server before any scene change.
    /// </summary>
    private async Task doLogin(LoginType type, string name = null, string[] playerInfo = null, string unionId = null)
    {
        showResourcesLoadingBox(true);
        var loginResult = await ServerProxy.loginNew(type: type, token: Preferences.token, name: name, playerInfo: playerInfo, unionId: unionId);
        if (loginResult.Item1 == Result.SUCCESS)
        {
            SysInfoManager.Instance.showConnectingBox(false);
            if (loginResult.Item2)
            {
                Debug.Log("create new key for server");
                if (aliYun != null)
                {
                    // GetKey must return at least two strings: the raw data first and the
                    // signature second.
                    string[] result = aliYun.Call<string[]>("GetKey");
                    await ServerProxy.aliyunJaq(rawdata: result[0], sign: result[1]);
                }
            }


            // A non-null unionId marks a third-party login. An account that is not yet bound must
            // be bound before the lobby opens, and a failed bind is reported like a failed login.
            if (unionId != null)
            {
                // hasRegister
                if (DataStore.player.binded)
                {
                    WebSocketManager.Instance.openSocket(ServerProxy.provider.IP,false);
                    await AppManager.changeScene("Lobby");
                }
                else
                {
                    Result bindRet = await ServerProxy.bind(type: type, token: Preferences.token, unionId: unionId, name: name, playerInfo: playerInfo);
                    if (bindRet == Result.SUCCESS)
                    {
                        WebSocketManager.Instance.openSocket(ServerProxy.provider.IP,false);
                        await AppManager.changeScene("Lobby");
                    }
                    else
                    {
                        Debug.Log("bind failed");
                        onLoginFailed();
                    }
                }
            }
            else
            {
                WebSocketManager.Instance.openSocket(ServerProxy.provider.IP, false);
                await AppManager.changeScene("Lobby");
            }
        }
        else if (loginResult.Item1 != Result.ERR_HANDLED)
        {
            Debug.Log("login failed: " + loginResult.Item1);
            onLoginFailed();
        }
        // Runs on every path that completes without an exception, including after the scene
        // change.
        SysInfoManager.Instance.showConnectingBox(false);
    }

    /// <summary>
    /// Acts only when the visibility actually changes. Each time the box becomes visible, progress
    /// is reset to 0 with an empty hint.
    /// </summary>
    public void showResourcesLoadingBox(bool show)
    {
        if (show != resourcesLoadingBox.activeInHierarchy)
        {
            resourcesLoadingBox.SetActive(show);
            if (show)
            {
                setResourcesLoadingProgress(0, string.Empty);
            }
        }
    }

    public void setResourcesLoadingProgress(int percent, string hint = "")
    {
        // For example, 50 gives fillAmount 0.5 and the text "50%".
        imgLoadingProgress.fillAmount = (float)percent / 100;
        textLoadingPrecent.text = String.Format("{0}%", percent);
        // The hint is appended directly after the localized text, with no separator.
        textLoadingMsg.text = LanguageService.Instance.getFromFile("RESOURCES_DOWNLOADING", "猫儿加载资源中...") + hint;
    }

    private void onClickClearPreference()
    {
        Preferences.clearAll();
    }
}
