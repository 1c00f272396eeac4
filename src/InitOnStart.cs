/*
 * Asks for confirmation in a message box, and only on a yes loads the Login scene.
 */
using UnityEngine;
using System;

public class InitOnStart : MonoBehaviour {
	private async void onBackToLoginClick() {
		
		if (await SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("SYSINFO_BACK_TO_LOGIN", "返回登入页"))) {
			
			backToLogin();
		}
	}	
	private void backToLogin() {
		// The returned task is discarded with forget, so the scene change is not awaited.
		AppManager.changeScene("Login").forget ();
	}
}
