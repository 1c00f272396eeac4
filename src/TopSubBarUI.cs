/*
 * The top bar for sub pages has buttons that open the menu, go back, go home, open payment or show
 * the share invite popup, and it shows the coin balance with a red dot and an invite dot. Awake
 * wires a button only when that button is assigned. Enabling the bar refreshes the coin text and
 * the invite dot. Outside simplified mode, Start subscribes the red dot to
 * DataStore.player.onRedPointChange.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;

public class TopSubBarUI : MonoBehaviour 
{
	public ButtonBase buttonMenu;
	public ButtonBase buttonPrevious;	
	public ButtonBase buttonHome;
	public ButtonBase buttonPayment;
	public ButtonBase buttonShare;
	
	public Image redPoint;			// 红点
	public Image invitePoint; // 邀请有钻石领取提示

	public Text coin;
	public Image currencyIcon;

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

	public void Awake()
	{
		if (null != buttonMenu) {
			buttonMenu.clickHandler = onButtonMenuClick;
		}
		if (null != buttonPrevious) {
			buttonPrevious.clickHandler = onButtonPreviousClick;
		}
		if (null != buttonHome) {
			buttonHome.clickHandler = onButtonHomeClick;
		}
		if (null != buttonPayment) {
			buttonPayment.clickHandler = onButtonPaymentClick;
		}
		if (null != buttonShare) {
			buttonShare.clickHandler = onButtonShareClick;
		}

		animator = GetComponent<Animator> ();
	}
	
	void OnEnable()
	{
		if(coin != null)
			coin.text = (DataStore.player.coin > 0) ? DataStore.player.coin.ToString("#,#", CultureInfo.InvariantCulture) : "0";
		updateInviteRedPoint ();
	}

	void Start()
	{
		if (AppManager.isSimplify) {
			if (null != buttonMenu)
				buttonMenu.gameObject.SetActive(false);
			if (null != redPoint)
				redPoint.gameObject.SetActive(false);
			if (null != buttonPayment)
				buttonPayment.gameObject.SetActive(false);
		} else if (null != redPoint) {
			// This assignment replaces any earlier handler, so only the bar that started last
			// receives red dot changes.
			DataStore.player.onRedPointChange = handleRedPointChange;
		}
	}

	public void updateInviteRedPoint()
	{
		if (null != invitePoint) {
			// The invite dot mirrors inviteCanGetCoin each time this runs.
			invitePoint.gameObject.SetActive (DataStore.player.inviteCanGetCoin);
		}
	}

	void handleRedPointChange(bool hasRedPoint)
	{
		redPoint.gameObject.SetActive (hasRedPoint);
	}
	
	void onButtonMenuClick()
	{
		PageManager.Instance.nextPage(PageName.menu).forget();
	}
	
	void onButtonPreviousClick()
	{
		PageManager.Instance.previousPage().forget();
	}
	
	void onButtonHomeClick()
	{
		PageManager.Instance.home().forget();
	}
	
	void onButtonPaymentClick()
	{
		// Does nothing when the payment page is already showing.
		if(!PageManager.Instance.isInPage(PageName.payment)) {
			SelectPaymentUI.CheckToOpen();
		}
	}

	void onButtonShareClick() 
	{
		InvitePopUI.Instance.showShareInvitePop ();
	}
}
