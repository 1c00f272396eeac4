/*
 * Connects a Unity game to a native WeChat controller on Android and to the WeChat OAuth web API,
 * for login, sharing and payment. Native calls go out through an AndroidJavaObject. Replies come
 * back as strings to public methods on a component that the Instance getter creates. Login either
 * starts the native flow or reuses a stored access token. A stored token is checked, refreshed if
 * needed and used to fetch user info, and the player is then registered or bound through the
 * server. Callbacks given to login and share are kept in fields until the matching reply arrives,
 * so a later call replaces a pending one.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UniRx;
using System.Threading.Tasks;

using UnityEngine.Networking;

/// <summary>
/// 微信登录,判断和调用Native接口
/// </summary>
public class WeiXinSDK : MonoBehaviour
{
	public const string AppId = "YOUR_WEIXIN_APP_ID";
	public const string MchId = "YOUR_WEIXIN_MCH_ID";
	//////////////////////////////////////////////////////////

	private AndroidJavaObject weixin=new AndroidJavaObject("com.finger.wwg.wxapi.WeiXinController");

	/// <summary>
	/// Invoked with the nickname, profile list and unionid when a login path succeeds, or with
	/// LoginType.Fast and nulls when the token flow throws.
	/// </summary>
	private Action<LoginType,string,List<string>,string> bindSuccessCallBack;
	private Action shareSuccessCallBack;

	private static WeiXinSDK instance = null;

	public static WeiXinSDK Instance {
		get {
			// On first access this creates a GameObject and attaches the component, and attaching
			// it runs Awake.
			if(instance == null) {
				GameObject gameObject = new GameObject("PluginReceiveManager");
				instance = gameObject.AddComponent<WeiXinSDK>();
				Debug.Log("createSDK");
			}
			return instance;
		}
	}

	/// <summary>
	/// 是否安装微信
	/// </summary>
	public bool isInstalled {
		get {
			return weixin.CallStatic<bool>("isWXInstalled");
		}
	}

	private void Awake()
	{
		// Runs when Instance attaches the component, so the native API exists before any other
		// call on weixin.
		weixin.CallStatic("createApi");
	}

	/// <summary>
	/// 微信登录
	/// </summary>
	public void login(Action<LoginType,string,List<string>,string> onBindSuccess)
	{
		bindSuccessCallBack = onBindSuccess;

		// When a token is stored, login passes that token in as the code, so the code exchange in
		// weixinLoginTokenCallback is skipped and the flow goes straight to the expiry check.
		if(Preferences.weixinLogin != string.Empty) {
			weixinLoginTokenCallback(Preferences.weixinLogin);
		} else {
			weixin.Call ("loginWX");
		}
	}

	public void logout()
	{
		weixin.Call ("logOutWX");
	}

	/// <summary>
	/// 分享
	/// 1:好友
	/// 2：朋友圈
	/// 3：收藏
	/// </summary>
	public void share(int type,string imagePath,Action callback)
	{
		shareSuccessCallBack = callback;
		// The native side gets one string: type 1 and path a.png become "1,,a.png", with an empty
		// middle field.
		weixin.Call ("WXShare", type + ",," + imagePath);
	}

	/// <summary>
	/// 微信支付
	/// </summary>
	/// <param name="prepayId">Prepay identifier.</param>
	/// <param name="nonceStr">Nonce string.</param>
	/// <param name="time">Time.</param>
	/// <param name="sign">Sign.</param>
	public void wxPay(string prepayId, string nonceStr, string time, string sign)
	{
		weixin.Call ("payWX", prepayId, nonceStr, time, sign);
	}

	public void WeiXinCallBack(string response)
	{
		Debug.Log("執行WeiXinCallBack");
		// This parses the same user info shape that getUserInfo returns, and it feeds the same
		// registration path.
		var userInfo = JsonUtility.FromJson<WeiXinUserInfoResponse>(response);
		
		Debug.Log("名稱: " + userInfo.nickname);
		Debug.Log("unionId: " + userInfo.unionid);
		Debug.LogWarning("headImg url: " + userInfo.headimgurl);

		loginWithWeiXinUser(userInfo);
	}

	private async void loginWithWeiXinUser(WeiXinUserInfoResponse userInfo)
	{
		DataStore.player.weiXinHeadUrl = userInfo.headimgurl;

		List<string> userInfoList = new List<string>();

		// The list order is sex, city, country, province, head image URL.
		userInfoList.Add(userInfo.sex.ToString());
		userInfoList.Add(userInfo.city);
		userInfoList.Add(userInfo.country);
		userInfoList.Add(userInfo.province);
		userInfoList.Add(userInfo.headimgurl);

		// With no stored server token the player is registered with the unionid. The callback
		// fires only on Result.OK, and any other result reports nothing.
		if(Preferences.token == string.Empty) {
			var result = await ServerProxy.register(LoginType.WeiXin, AppManager.deviceToken, userInfo.unionid);
			if(result == Result.OK) {
				if(bindSuccessCallBack != null) {
					bindSuccessCallBack(LoginType.WeiXin,userInfo.nickname,userInfoList,userInfo.unionid);
				}
			}
		} else {
			// With a token and an account id, the unionid is bound to that account, and the
			// callback runs from the success message box's action. With a token but no account id,
			// the callback runs at once.
			if(!string.IsNullOrEmpty(DataStore.player.accountId)) {
				var result = await ServerProxy.bind(LoginType.WeiXin,Preferences.token,userInfo.unionid,userInfo.nickname, Util.toArray<string>(userInfoList));

				if(result == Result.OK) {
					SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("USER_MENU_BIND_SUCCESS","绑定成功"),-1,null,() => {
							
							if(bindSuccessCallBack != null) {
								bindSuccessCallBack(LoginType.WeiXin,userInfo.nickname,userInfoList,userInfo.unionid);
							}
					}).forget();
				} else {
					string showContent = LanguageService.Instance.getFromFile("USER_MENU_BIND_FAIL","绑定失败");
					SysInfoManager.Instance.showMsgBox(showContent,-1).forget();
				}
			} else {
				if(bindSuccessCallBack != null) {
					bindSuccessCallBack(LoginType.WeiXin,userInfo.nickname,userInfoList,userInfo.unionid);
				}
			}

		}
	}

	public async void weixinLoginTokenCallback(string code)
	{
		if(string.IsNullOrEmpty(code)) {
			return;
		}
		try {
			if(Preferences.weixinLogin == string.Empty) {
				var tokenResponse = await getAccessToken(code);
				Preferences.weixinOpenId = tokenResponse.openid;
				Preferences.weixinLogin = tokenResponse.access_token;
				Preferences.weixinRefresh = tokenResponse.refresh_token;
			}

			// The validity check reports any error code as expired, so a bad token leads to a
			// refresh.
			if(await isExpireAccessToken(Preferences.weixinLogin, Preferences.weixinOpenId)) {
				var tokenResponse = await refreshAccessToken(Preferences.weixinRefresh);
				Preferences.weixinOpenId = tokenResponse.openid;
				Preferences.weixinLogin = tokenResponse.access_token;
				Preferences.weixinRefresh = tokenResponse.refresh_token;
			}

			var userInfoResponse = await getUserInfo(Preferences.weixinLogin, Preferences.weixinOpenId);

			// This call is not awaited, and because loginWithWeiXinUser is async void, exceptions
			// thrown inside it do not reach the catch below.
			loginWithWeiXinUser(userInfoResponse);

		} catch(Exception e) {
			Debug.LogException(e);
			// Clearing the stored token makes the next login start the native flow again.
			Preferences.weixinLogin = string.Empty;
			if(bindSuccessCallBack != null) {
				bindSuccessCallBack(LoginType.Fast,null,null,null);
			}
		}
	}


	/// <summary>
	/// Sends a GET and returns the body text. HTTP or network errors become exceptions, which
	/// propagate up to weixinLoginTokenCallback's catch.
	/// </summary>
	private static async Task<string> requestWeixinApi(string url)
	{
		var request = UnityWebRequest.Get(url);

		await request.Send();

		if (request.isHttpError || request.isNetworkError) {
			throw new Exception(request.error);
		}
		else {
			return request.downloadHandler.text;
		}
	}

	

	private static async Task<GetAccessTokenResponse> getAccessToken(string code)
	{
		string url = "https://api.weixin.qq.com/sns/oauth2/access_token?appid=YOUR_WEIXIN_APP_ID&secret=YOUR_WEIXIN_APP_SECRET&code=" + code + "&grant_type=authorization_code";
		var json = await requestWeixinApi(url);

		var response = JsonUtility.FromJson<GetAccessTokenResponse>(json);
		// WeChat reports errors in the JSON errcode field. A nonzero value throws with the raw
		// body, which sends the login flow into its reset path.
		if(response.errcode != 0) {
			throw new Exception(json);
		}

		return response;
	}

	// retrun true if expired
	private static async Task<bool> isExpireAccessToken(string accessToken, string openId)
	{
		string url = "https://api.weixin.qq.com/sns/auth?access_token=" + accessToken + "&openid=" + openId;
		var json = await requestWeixinApi(url);
		var response = JsonUtility.FromJson<WeiXinApiResponse>(json);

		switch(response.errcode) {
		case 0:
			return false;
		case 42001: // access_token已超时
			return true;
		// Other codes are logged and treated as expired, so a refresh is still attempted.
		default:
			UnityEngine.Debug.LogError("check access token expire failed: " + json);
			return true;
		}
	}

	private static async Task<GetAccessTokenResponse> refreshAccessToken(string refreshToken)
	{
		// The refresh request sends only the app id and the refresh token. The response replaces
		// all three stored values.
		string url = "https://api.weixin.qq.com/sns/oauth2/refresh_token?appid=YOUR_WEIXIN_APP_ID&grant_type=refresh_token&refresh_token=" + refreshToken;
		var json = await requestWeixinApi(url);
		
		var response = JsonUtility.FromJson<GetAccessTokenResponse>(json);
		if(response.errcode != 0) {
			throw new Exception(json);
		}
		
		return response;
	}

	private static async Task<WeiXinUserInfoResponse> getUserInfo(string accessToken, string openId)
	{
		string url = "https://api.weixin.qq.com/sns/userinfo?access_token=" + accessToken + "&openid=" + openId;
		var json = await requestWeixinApi(url);
		
		var response = JsonUtility.FromJson<WeiXinUserInfoResponse>(json);
		// A nonzero errcode throws here as well, so a failed profile fetch also clears the stored
		// token.
		if(response.errcode != 0) {
			throw new Exception(json);
		}
		
		return response;
	}

	/// <summary>
	/// 微信分享回调函数
	/// </summary>
	/// <param name="response">Response.</param>
	public void WeiXinShareCallBack(string response)
	{
		// Only the exact string OK runs the callback. The field is not cleared, so a repeated OK
		// runs it again.
		if(response == "OK" && shareSuccessCallBack != null) {
			shareSuccessCallBack();
		}
	}
		
	/// <summary>
	/// 销毁游戏组建
	/// </summary>
	public void destroyComponent()
	{
		Destroy(instance);
	}
}
