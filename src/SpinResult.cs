/*
 * Shows a spin's reward as an image and a label, then closes itself on the confirm button or after
 * five seconds and tells GameClowLogic to continue.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SpinResult : MonoBehaviour {

	public Image resultImage;
	public Text resultText;
	public ButtonBase btnConfirm;

	void Awake()
	{
		btnConfirm.clickHandler = onConfirm;
		autoConfirmCountdown();
	}

	private void autoConfirmCountdown()
	{
		StartCoroutine(autoConfirm());
	}

	private IEnumerator autoConfirm()
	{
		float beginTime = Time.time;
		// Polls each frame until five seconds of scaled game time have passed since Awake.
		while( Time.time - beginTime < 5.0f )
			yield return null;

		onConfirm();
	}

	public void setResultImage(SPIN_ITEM_KIND kind,int amount,string rewardName)
	{
		switch (kind)
		{
			case SPIN_ITEM_KIND.COIN:
				resultImage.sprite = SpinGame.Instance.spriteCoin;
				resultText.text = GameString.COIN + " x " + amount;
				break;
			case SPIN_ITEM_KIND.TICKET:
				resultImage.sprite = SpinGame.Instance.spriteTicket;
				resultText.text = GameString.TICKET +" x "+ amount;
				break;
			case SPIN_ITEM_KIND.GIFT:
				resultImage.sprite = SpinGame.Instance.spriteGift;
				resultText.text = rewardName;
				break;
		}
	}

	private void onConfirm()
	{
		// Destroy takes effect at the end of the frame, so waitContinue still runs after it.
		Destroy(gameObject);
		GameClowLogic.Instance.waitContinue();
	}
}
