/*
 * Wires three buttons on a user settings page. One opens the web page with the session id and a
 * home redirect. One asks for confirmation and then quits the application. One asks for
 * confirmation and then logs out. Each confirmation uses a message box that is not awaited, and
 * its cancel callback does nothing.
 */
using System;
using UnityEngine;

public class PageUserSetting : MonoBehaviour
{
	public ButtonBase buttonOther;
	public ButtonBase buttonQuit;
	public ButtonBase buttonLogout;
	
	void Awake() {
		buttonOther.clickHandler = onOtherClick;
		buttonQuit.clickHandler = showExitScreen;
		buttonLogout.clickHandler = showLogoutScreen;
		
	}
	void onOtherClick() {
		// The session id is appended to the query string as is.
		depositURL.Instance.OpenURL (DataStore.webPage + "/?session=" + DataStore.session.sid + "&redirect=home");
	}

	
	void showExitScreen() {
		TaskExtensions.forget(SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("USER_MENU_EXIT_INFO", "确定退出游戏?"),
		                                   -1, null,
		                                   () => {
		                                   	Application.Quit();
		                                   },
		                                   () => {
		                                   }));
	}

	void showLogoutScreen() {
		TaskExtensions.forget(SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("USER_MENU_LOGOUT_INFO", "确定登出帐号?"),
		                                   -1, null,
		                                   () => {
		                                   	 // Logging out clears the stored token and the saved
		                                   	 // login fields first, then requests the login scene,
		                                   	 // and only after that closes the socket.
		                                   	 Preferences.token = string.Empty;
		                                     Preferences.weixinLogin = String.Empty;
		                                     Preferences.weixinRefresh = String.Empty;
		                                     Preferences.weixinOpenId = String.Empty;
		                                     Preferences.twBindId = String.Empty;
		                                     UnityEngine.SceneManagement.SceneManager.LoadScene(GameDefine.SCENE_LOGIN);
		                                     WebSocketManager.Instance.closeSocket();
		                                   },
		                                   () => {
		                                   	}));
	}
}
