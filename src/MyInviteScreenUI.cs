/*
 * Fills in the player's invite code and invite count on Start, and opens the shared invite popup
 * when its button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyInviteScreenUI : MonoBehaviour
{
    [Header("Text")]
    public Text invitePlayerNum;
    public Text[] textMyInviteCode;

    [Header("ButtonBase")]
    public ButtonBase shareInviteCodeButton;

    [Header("ShareTypeUI")]
    public RectTransform shareScreen;

    private void Start ()
    {
        shareInviteCodeButton.clickHandler = shareInviteCodeClick;

        for (int i = 0; i < textMyInviteCode.Length; i++)
        {
            // Element i of the invite code goes to text i, so invite needs at least as many
            // elements as textMyInviteCode.
            textMyInviteCode[i].text = DataStore.player.invite[i].ToString();
        }
        // Shows the label, a space, then count/limit, for example 3/10.
        invitePlayerNum.text = LanguageService.Instance.getFromFile("USER_MENU_INVITE_NUM", "已邀请人数") + " " + DataStore.player.inviteNum + "/" + DataStore.player.inviteLimit;
    }
	
	private void shareInviteCodeClick()
    {
        InvitePopUI.Instance.showShareInvitePop();
    }
}
