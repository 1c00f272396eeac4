/*
 * Shows a spin's reward panel in three stages, and keeps the shown child in currentActiveObject so
 * each setter hides it before showing its own. The first stage shows the kind's sprite, the second
 * an amount with a kind icon or a gift grade, and the third a multiplier or a gift name, with
 * sprites from SpinGame.Instance. setAsRolling loops the four side lights and turns on the main
 * light. setAsReward switches the side lights to another animation but leaves the main light as it
 * is. Reset turns off the light and hides all five children.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpinReward : MonoBehaviour {

	public GameObject effectLight;
	public Animator subLightA;
	public Animator subLightB;
	public Animator subLightC;
	public Animator subLightD;
	
	public GameObject objItemKind;
	public GameObject objItemRank;
	public GameObject objItemAmount;
	public GameObject objMultiple;
	public GameObject objItemName;

	private GameObject currentActiveObject;
	
	private void deactiveCurrentObj()
	{
		if( null != currentActiveObject )
		{
			currentActiveObject.SetActive(false);
		}
	}

	private void setSpriteFromKind(ref Image image,SPIN_ITEM_KIND kind)
	{
		switch (kind)
		{
			case SPIN_ITEM_KIND.COIN:
				image.sprite = SpinGame.Instance.spriteCoin;
				break;
			case SPIN_ITEM_KIND.TICKET:
				image.sprite = SpinGame.Instance.spriteTicket;
				break;
			case SPIN_ITEM_KIND.GIFT:
				image.sprite = SpinGame.Instance.spriteGift;
				break;
		}
	}

	/// <summary>
	/// Unity also calls a method named Reset in the editor when the component is added or reset, so
	/// this runs there too; unlike SpinItem.reset, it leaves child scales unchanged.
	/// </summary>
	public void Reset()
	{
		showEffectLight(false);
		
		objItemKind.SetActive(false);
		objItemRank.SetActive(false);
		objItemAmount.SetActive(false);
		objMultiple.SetActive(false);
		objItemName.SetActive(false);

		currentActiveObject = null;
	}

	public void setAsRolling()
	{
		// Play restarts each Animator at the named state, so that state must exist in all four
		// controllers.
		subLightA.Play("frameeff_loop");
		subLightB.Play("frameeff_loop");
		subLightC.Play("frameeff_loop");
		subLightD.Play("frameeff_loop");
		showEffectLight(true);
	}

	public void setAsReward()
	{
		subLightA.Play("eff_ledbox");
		subLightB.Play("eff_ledbox");
		subLightC.Play("eff_ledbox");
		subLightD.Play("eff_ledbox");

	}

	public void setAsFirstReward( SPIN_ITEM_KIND kind )
	{
		deactiveCurrentObj();
		Image imgKind = objItemKind.transform.Find("image").GetComponent<Image>();
		setSpriteFromKind(ref imgKind,kind);
		objItemKind.SetActive(true);
		currentActiveObject = objItemKind;
	}

	public void setAsSecondReward( SPIN_ITEM_KIND kind, int value)
	{
		deactiveCurrentObj();
		switch (kind)
		{
			case SPIN_ITEM_KIND.COIN:
			case SPIN_ITEM_KIND.TICKET:
				{
					currentActiveObject = objItemAmount;
					Image imgKind = objItemAmount.transform.Find("coin").GetComponent<Image>();
					setSpriteFromKind(ref imgKind, kind);
					Text txtAmount = objItemAmount.transform.Find("num").GetComponent<Text>();
	 				txtAmount.text = "X" + value.ToString();
				}
				break;
			case SPIN_ITEM_KIND.GIFT:
				{
					currentActiveObject = objItemRank;
					Image imgKind = objItemRank.transform.Find("image").GetComponent<Image>();
					// A value of 0 picks the good grade sprite, and any other value picks the
					// great one.
					imgKind.sprite = value == 0 ?  SpinGame.Instance.spriteGiftGradeGood : SpinGame.Instance.spriteGiftGradeGreat;
				}
				break;
		}
		currentActiveObject.SetActive(true);
	}

	public void setAsThirdReward( SPIN_ITEM_KIND kind,int value,string giftName)
	{
		deactiveCurrentObj();
		switch (kind)
		{
			case SPIN_ITEM_KIND.COIN:
			case SPIN_ITEM_KIND.TICKET:
				{
					currentActiveObject = objMultiple;
					Text txtAmount = objMultiple.transform.Find("num").GetComponent<Text>();
 					// There is no X prefix at this stage, so a value of 2 shows as 2.
 					txtAmount.text = value.ToString();
				}
				break;
			case SPIN_ITEM_KIND.GIFT:
				{
					currentActiveObject = objItemName;
					Text txtName = objItemName.transform.Find("num").GetComponent<Text>();
	 				txtName.text = giftName;
				}
				break;
		}
		currentActiveObject.SetActive(true);
	}

	public void showEffectLight(bool show)
	{
		effectLight.SetActive(show);
	}
}
