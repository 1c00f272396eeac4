/*
 * Handles the rename button. A first click opens the rename screen and focuses the input field. A
 * second click, or the confirm button, validates the typed name, sends it with
 * ServerProxy.ChangeName, and refreshes the name shown in BarMessage and the user menu. onclick
 * tracks which of these two steps the next click performs. In Start, bindId,
 * Preferences.changeName and Util.equalDate decide whether the button stays visible.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using System.Text.RegularExpressions;

public class ChangeNameButton : MonoBehaviour, IPointerClickHandler {

    public GameObject PlayerChangeNameScreen;
    public GameObject playerCantChangeName;
    public Text InputPlayerName;
    public InputField InputPlayerNameField;
    bool onclick = false;
    public System.Action clickHandler;
	public ButtonBase ChangeNameConfirmButton;
	public ButtonBase CloseChangeNameScreenButton;
	public ButtonBase CloseChangeName;
    public UserMenuUI userMenu;

	// Use this for initialization
	void Start () {
        // A non-empty bindId hides the button outright. Otherwise, when changeName is false, the
        // button hides if Util.equalDate accepts the current tick. If the check fails, changeName
        // is set true, so later Starts skip the date test.
        if (Preferences.bindId != string.Empty) {
            this.gameObject.SetActive(false);
        } else {
            long time = DataStore.nowTick;
			

			if (Preferences.changeName == false) {
				if (Util.equalDate(time)) {
					this.gameObject.SetActive(false);
					} else {
					Preferences.changeName = true;
				}
				
          	}
		}
		ChangeNameConfirmButton.clickHandler = () => { Done(); };
		CloseChangeNameScreenButton.clickHandler = () => { CloseChangeNameScreen(); };
		CloseChangeNameScreenButton.isCancel = true;
		CloseChangeName.isCancel = true;
		CloseChangeName.clickHandler = () => { CloseChangeNameScreen();};
	}

	public void OnPointerClick(PointerEventData data)
	{
		// clickHandler runs first, and then onclick decides between opening the screen and
		// submitting.
		if (clickHandler != null)
			clickHandler();
        if (onclick == false)
        {
            ChangeName();
        }

        else if (onclick == true)
        {
            Done();
        }
    }

    void ChangeName() {
        StatusBar.statusBarState = StatusBar.States.Hidden;
        StatusBar.navigationBarState = StatusBar.States.Visible;
        PlayerChangeNameScreen.SetActive(true);
        InputPlayerNameField.Select();
        onclick = true;
    }

    void CloseChangeNameScreen() {
        StatusBar.statusBarState = StatusBar.States.VisibleOverContent;
        StatusBar.navigationBarState = StatusBar.States.Hidden;
        onclick = false;
        PlayerChangeNameScreen.GetComponent<PopUpEffect>().closeUI();
    }
    async void Done() {
        // A valid name has 1 to 7 characters, contains no non-word character or underscore, and
        // contains neither of two fixed phrases. .NET's \W is Unicode-aware, so CJK letters and
        // digits pass.
        if (InputPlayerName.text.Length > 0 && InputPlayerName.text.Length < 8 && !Regex.IsMatch(InputPlayerName.text, @"[\W_]+") && !Regex.IsMatch(InputPlayerName.text, @"抓樂") && !Regex.IsMatch(InputPlayerName.text, @"抓乐")) {

            await ServerProxy.ChangeName(InputPlayerName.text);
            PlayerChangeNameScreen.GetComponent<PopUpEffect>().closeUI();
            if(BarMessage.Instance != null) {
                BarMessage.Instance.infoChange();
            }
            // Clearing changeName sends the next Start back to the date check.
            Preferences.changeName = false;
            this.gameObject.SetActive(false);
            // Reads DataStore.player.name after the server call, so it shows whatever that field
            // holds at that point.
            userMenu.playerNameText.text = DataStore.player.name;
            onclick = false;
            StatusBar.statusBarState = StatusBar.States.VisibleOverContent;
            StatusBar.navigationBarState = StatusBar.States.Hidden;
        } else {
            // The first failing rule, checked in the same order as the condition above, picks the
            // message.
            if (InputPlayerName.text == string.Empty || InputPlayerName.text.Length >= 8) {
                SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("USER_MENU_CHANGE_NAME_WRONG_COUNT", "\n名称长度需介于1~7个字元！"), 3f, null, null).forget();
            } else if (Regex.IsMatch(InputPlayerName.text, @"[\W_]+")) {
                SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("USER_MENU_CHANGE_NAME_WRONG_TYPE", "\n名称含有特殊字元！"), 3f, null, null).forget();
            } else if (Regex.IsMatch(InputPlayerName.text, @"抓樂") || Regex.IsMatch(InputPlayerName.text, @"抓乐")) {
                SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("USER_MENU_CHANGE_NAME_INVALID", "\n该名称不被允许"), 3f, null, null).forget();
            }
        }
    }
}
