/*
 * Binds a WeChat account to the current player. The callback parses the WeChat JSON, stores the
 * avatar URL on the player, and registers the unionid with the server using the saved token or the
 * device token. On OK it awaits a message box whose callback clears the account preferences,
 * restores the token, sets bindId and reloads the Login scene. On OK, doLogin updates the binding
 * button, the binding type label and both player-name labels.
 */
using System.Threading.Tasks;
using UnityEngine;

public class WeiXinLoginCallBack : MonoBehaviour
{
    public UserMenuUI userMenu;

    public async void WeiXinCallBack(string response)
    {
        Debug.Log("執行WeiXinCallBack");
        Debug.Log("resp: " + response);
        WeiXinInfo myInfo = JsonUtility.FromJson<WeiXinInfo>(response);
        Debug.Log("名稱: " + myInfo.nickname);
        Debug.Log("unionId: " + myInfo.unionid);
        Debug.LogWarning("headImg url: " + myInfo.headimgurl);
        DataStore.player.weiXinHeadUrl = myInfo.headimgurl;
        // A stored token that is null or empty falls back to the device token.
        string token = string.IsNullOrEmpty(Preferences.token) ? AppManager.deviceToken : Preferences.token;
        //設為綁定微信之解綁的切換token
        Result regResult = await ServerProxy.register(LoginType.WeiXin, token, myInfo.unionid);

   
        if (regResult == Result.OK)
        {


            //回到登入頁面
            await SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("USER_MENU_BIND_SUCCESS", "绑定成功") + " , " + LanguageService.Instance.getFromFile("SYSINFO_BACK_TO_LOGIN", "返回登入页"),
            -1, null, () => {

                //bypass遊客邏輯 不然切換場景會重設token
                var savedToken = Preferences.token;
                // Clearing runs before the two assignments so that the saved token and the new
                // bindId survive it. Swapping the order would wipe them.
                Preferences.clearAccountPref();
                Preferences.bindId = myInfo.unionid;
                Preferences.token = savedToken;
                AppManager.changeScene("Login").forget();

            });


        }

    }

    /// <summary>
    /// Logs in with the saved token. On failure it leaves the UI unchanged and shows a message box
    /// that is not awaited.
    /// </summary>
    async private Task doLogin(LoginType type, string bindid, string playerName)
    {

        Result result = await ServerProxy.login(type, Preferences.token, bindid, playerName);

        if (result == Result.OK)
        {
            userMenu.AccountBindingButton.gameObject.SetActive(false);
            userMenu.AccountBindingType.text = LanguageService.Instance.getFromFile("WEI_XIN", "微信");
            BarMessage.Instance.playerName.text = playerName;
            userMenu.playerNameText.text = playerName;
        }
        else
        {
            Debug.Log("login failed");
            SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("SYSINFO_LOGIN_FAILED", "登录失败")).forget();
        }
    }
}
