/*
 * Lets the player enter another player's invite code once and send it to the server. The input
 * field's end-of-edit event copies its text into a private field, and the send button reads only
 * that field, so text still being edited is not sent. The button states and the field's
 * interactivity follow DataStore.player.hasInvite, applied in Awake and again after a successful
 * send. On any server error, both the field and the stored code are cleared before a localized
 * message is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputInviteUI : MonoBehaviour
{
    [Header("ButtonBase")]
    public ButtonBase sendInviteCodeButton;
    public ButtonBase sendInviteDisabledButton;

    [Header("UIInputField")]
    public InputField inputInviteCodeField;

    [Header("Info")]
    private string inputInviteCode;

	private void Awake ()
    {
        sendInviteCodeButton.clickHandler = sendInviteCode;
        // Runs in Awake, so a player who already used a code never sees the active send button.
        updateInvitedButtons();
    }
	private void Start ()
    {
        setUIInfo();
    }
    private void setUIInfo()
    {
        // The lambda ignores its argument and reads the field text, so the stored code changes
        // only when editing ends.
        inputInviteCodeField.onEndEdit.AddListener((string input) => {inputValueChange(ref inputInviteCode, inputInviteCodeField.text);});
    }
	
    private async void sendInviteCode()
    {
        if(!string.IsNullOrEmpty(inputInviteCode))
        {
            Result result = await ServerProxy.sendInvite(inputInviteCode);
            if(result == Result.OK)
            {
                // Set locally so the buttons switch to the disabled state without waiting for
                // fresh player data.
                DataStore.player.hasInvite = true;
                updateInvitedButtons();
                await SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("USER_MENU_INVITE_SUCCESS", "输入成功\n奖励已寄送至 收件箱->特殊奖励"), -1f, null, () => { }, () => { });
            }
            else
            {
                if (result == Result.ERR_INVALID_REQUEST)
                {
                    // Each failure branch clears the field and the stored code together, so
                    // tapping send again cannot resend the rejected code.
                    inputInviteCodeField.text = string.Empty;
                    inputInviteCode = string.Empty;
                    await SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("SYSINFO_INVITE_OVER", "此邀请码已达邀请上限\n请换一个"), 3f);
                }
                else if (result == Result.ERR_INVALID_RECEIPT)
                {
                    inputInviteCodeField.text = string.Empty;
                    inputInviteCode = string.Empty;
                    await SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("SYSINFO_INVITE_WRONG", "输入的邀请码为自身邀请码\n请换一个"), 3f);
                }
                else
                {
                    inputInviteCodeField.text = string.Empty;
                    inputInviteCode = string.Empty;
                    await SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("SYSINFO_NO_INVITECODE", "查无此邀请码\n请重新检查"), 3f);
                }
            }
        }
        else
        {
            await SysInfoManager.Instance.showMsgBox(LanguageService.Instance.getFromFile("SYSINFO_INPUT_EMPTY", "输入栏位不可为空"), 3f);
        }
    }

    private void inputValueChange(ref string sendString, string txt)
    {
        sendString = txt;
    }
    private void updateInvitedButtons()
    {
        bool hasInvite = DataStore.player.hasInvite;
        sendInviteCodeButton.gameObject.SetActive(!hasInvite);
        sendInviteDisabledButton.gameObject.SetActive(hasInvite);
        inputInviteCodeField.interactable = !hasInvite;
    }
}
