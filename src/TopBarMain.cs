/*
 * The top bar for the main page shows the current arcade id and the coin balance when enabled. Its
 * buttons go back, open payment, switch arcade or open a support page. While a reservation is held
 * (preorderArcadeId above zero), back, payment and switch first show a confirmation box, and on
 * confirm they request cancelling the reservation before acting. performIn and performOut play its
 * slide animations only when an Animator is attached.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;

public class TopBarMain : MonoBehaviour 
{
	[Header("ButtonBase")]
	public ButtonBase buttonPrevious;
	public ButtonBase buttonChangeArcade;
	public ButtonBase buttonPayment;
	public ButtonBase buttonReport;

	[Header("Text")]
	public Text textArcade;
	public Text textUserCoin;

	Animator animator;

	void animatorPlay(string sequenceName)
	{
		if (null != animator) {
			animator.Play (sequenceName);
		}
	}

	public void performIn()
	{
		animatorPlay ("topmenu_in");
	}

	public void performOut()
	{
		animatorPlay ("topmenu_out");
	}

	void Awake()
	{
		buttonPrevious.clickHandler = onButtonPreviousClick;
		buttonChangeArcade.clickHandler = onButtonChangeArcade;
		buttonPayment.clickHandler = onButtonPaymentClick;
		buttonReport.clickHandler = onButtonReportClick;
		animator = GetComponent<Animator> ();
	}

	void Start()
	{
		// In simplified mode the payment and support buttons stay hidden for the bar's whole life.
		if (AppManager.isSimplify) {
			buttonPayment.gameObject.SetActive(false);
			buttonReport.gameObject.SetActive(false);
		}
	}

	void OnEnable()
	{
		textArcade.text = DataStore.player.currentArcadeId.ToString();
		// The "#,#" invariant format gives 12,345 for 12345 but an empty string for 0, hence the
		// explicit "0" branch; negative balances also show "0".
		textUserCoin.text = (DataStore.player.coin > 0) ? DataStore.player.coin.ToString("#,#", CultureInfo.InvariantCulture) : "0";
	}

	/// <summary>
	/// Clears the local reservation state and destroys the arcade switch panel before returning to
	/// the previous page.
	/// </summary>
	void onLeaveRoom()
	{
		DataStore.player.preorderArcadeId = -1;
		DataStore.preorderedRoomInfo = null;
		GameObject.Destroy(ChangeArcadeUI.GetInstance());
		PageManager.Instance.previousPage().forget();
	}

	void onButtonPreviousClick()
	{
		if(0 < DataStore.player.preorderArcadeId) {
			string text = LanguageService.Instance.getFromFile("GAME_CLOW_WARNING_CANCEL_PREORDER", "亲, 离开后您的预约将被取消\n是否确定离开 ? ");
			text = Util.toNewLine(text);
			SysInfoManager.Instance.showMsgBox(text, -1f, null,
			                                   () => {
				// The reservation is checked again on confirm because it may end while the box is
				// open; the cancel request is not awaited, so leaving does not wait for the
				// server.
				if(0 < DataStore.player.preorderArcadeId) {
					GameClowLogic.Instance.reqCancelPreorder().forget();
					onLeaveRoom();	
				}
			}, () => {
			}).forget();
		}
		else {
			onLeaveRoom();			
		}
	}

	void onButtonPaymentClick()
	{
		if(0 < DataStore.player.preorderArcadeId) {
			string text = LanguageService.Instance.getFromFile("GAME_CLOW_WARNING_CANCEL_PREORDER", "亲, 离开后您的预约将被取消\n是否确定离开 ? ");
			text = Util.toNewLine(text);
			SysInfoManager.Instance.showMsgBox(text, -1f, null,
			                                   () => {
				if(0 < DataStore.player.preorderArcadeId) {
					GameClowLogic.Instance.reqCancelPreorder().forget();
					SelectPaymentUI.CheckToOpen();				
				}
			}, () => {
			}).forget();
		}
		else {
			SelectPaymentUI.CheckToOpen();
		}
	}

	void onButtonChangeArcade()
	{
		if(0 < DataStore.player.preorderArcadeId) {
			string text = LanguageService.Instance.getFromFile("GAME_CLOW_WARNING_CANCEL_PREORDER", "亲, 离开后您的预约将被取消\n是否确定离开 ? ");
			text = Util.toNewLine(text);
			SysInfoManager.Instance.showMsgBox(text, -1f, null,
			                                   () => {
				if(0 < DataStore.player.preorderArcadeId) {
					GameClowLogic.Instance.reqCancelPreorder().forget();
					ChangeArcadeUI.GetInstance().show();	
				}
			}, () => {
			}).forget();
		}
		else {
			ChangeArcadeUI.GetInstance().show();	
		}
	}

	void onButtonReportClick()
	{
		depositURL.Instance.OpenURL("https://pages.arcade.example/lineservice");
	}
}
