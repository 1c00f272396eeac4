/*
 * Shows the player's saved delivery details and lets them be edited. Awake fills the texts if
 * details exist and wires the edit button. Editing opens EditSendInfoUI with the current details
 * and has it call setSendInfo when finished.
 */
using UnityEngine;
using UnityEngine.UI;

public class SimpleSendInfoUI : MonoBehaviour
{
	[Header("Texts")]
	public Text textShipWay;
	public Text textReceiver;
	public Text textRecipientAddr;
	[Header("Buttons")]
	public ButtonBase buttonEditSendInfo;
	[Header("UI")]
	public BagSendUI bagSend;
	//---------------------------------------------------
	private void Awake()
	{
		if (DataStore.player.sendInfo != null)
		{
			setSendInfo(DataStore.player.sendInfo);
		}
		buttonEditSendInfo.clickHandler = onEditSendInfoClick;
	}
	//--------------------------------------------------	
	private void setSendInfo(SendInfo sendInfo)
	{
		// The ship-way text is optional and always gets the same fixed label.
		if(null != textShipWay)
		{
			textShipWay.text = "宅配";
		}
		textReceiver.text = sendInfo.name;
		textRecipientAddr.text = sendInfo.getFillAddress();

		// After the texts refresh, a linked bag panel is told to run requestShip.
		if (bagSend != null)
		{
			bagSend.requestShip();
		}
	}
	//---------------------------------------------------
	private void onEditSendInfoClick()
	{
		EditSendInfoUI.Instance.showUI(DataStore.player.sendInfo);
		EditSendInfoUI.Instance.onFinishClickCallback = setSendInfo;
	}
	//---------------------------------------------------
}
