/*
 * Handles the WeChat sign-in callback. The JSON response is parsed into WeiXinInfo and the avatar
 * URL is saved. The unionid is then registered with the server under the stored token, or under
 * the device token when the stored token is empty. Only when registration returns OK is the
 * unionid saved as bindId and doLogin called, which logs in, opens the web socket and changes
 * scene.
 */
using System;
using UnityEngine;
using System.Threading.Tasks;

[Serializable]
public class WeiXinInfo
{
    public string openid;
    public string nickname;
    public string headimgurl;
    public string unionid;
}

public class WeiXinLogin : MonoBehaviour
{

    //處理WeiXin 回call來時處理微信的登入以及通知伺服器
    public async void WeiXinCallBack(string response)
    {

        Debug.Log("執行WeiXinCallBack");
        WeiXinInfo myInfo = JsonUtility.FromJson<WeiXinInfo>(response);
        Debug.Log("名稱: " + myInfo.nickname);
        Debug.Log("unionId: " + myInfo.unionid);
        Debug.LogWarning("headImg url: " + myInfo.headimgurl);
        Preferences.headUrl = myInfo.headimgurl;

        // Both branches register the same unionid and differ only in the token sent. A null token
        // is not equal to string.Empty, so it takes the first branch.
        if (Preferences.token != string.Empty)
        {
            Result regResult = await ServerProxy.register(LoginType.WeiXin, Preferences.token, myInfo.unionid);

            if (regResult == Result.OK)
            {
                Preferences.bindId = myInfo.unionid;

                await doLogin(LoginType.WeiXin, myInfo.unionid, myInfo.nickname);
            }
        }
        else
        {
            Result regResult = await ServerProxy.register(LoginType.WeiXin, AppManager.deviceToken, myInfo.unionid);

            if (regResult == Result.OK)
            {
                Preferences.bindId = myInfo.unionid;

                await doLogin(LoginType.WeiXin, myInfo.unionid, myInfo.nickname);
            }
        }
    }

    /// <summary>
    /// Always logs in with Preferences.token, even when registration used the device token. On OK
    /// the socket opens before the scene change. On failure the message box is not awaited.
    /// </summary>
    async private Task doLogin(LoginType type, string bindid, string playerName)
    {

        Result result = await ServerProxy.login(type, Preferences.token, bindid, playerName);

        if (result == Result.OK)
        {
            WebSocketManager.Instance.openSocket(ServerProxy.provider.IP, false);

            await AppManager.changeScene("RoomClow");
        }
        else
        {
            Debug.Log("login failed");
            SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("SYSINFO_LOGIN_FAILED", "登录失败")).forget();
        }
    }
}
