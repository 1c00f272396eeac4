/*
 * Drives one cell of a spin display that can show one of six child objects, and remembers the
 * shown one in currentActiveObject so the next setter can hide it first. The first stage shows the
 * reward kind's sprite, the second an amount or a gift grade, and the third a multiplier, a gift
 * name or a gift icon, with sprites taken from SpinGame.Instance. reset hides every child and
 * restores its scale. SpinItemData carries one cell's kind and values.
 */
using UnityEngine;
using UnityEngine.UI;

public enum SPIN_ITEM_KIND
{
	COIN,
	TICKET,
	GIFT
}

public class SpinItem : MonoBehaviour {

	public Image imageBg;
	
	public GameObject objKind;
	public GameObject objGrade;
	public GameObject objAmount;
	public GameObject objTimes;
	public GameObject objGiftIcon;
	public GameObject objTitle;

	private GameObject currentActiveObject;

	private void deactiveCurrentObj()
	{
		if( null != currentActiveObject )
		{
			currentActiveObject.SetActive(false);
		}
	}

	public void reset()
	{
		showGotEffect(false);

		objKind.transform.localScale = Vector3.one;
		objKind.SetActive(false);
		
		objGrade.transform.localScale = Vector3.one;
		objGrade.SetActive(false);
	
		objAmount.transform.localScale = Vector3.one;
		objAmount.SetActive(false);
	
		objTimes.transform.localScale = Vector3.one;
		objTimes.SetActive(false);
	
		objGiftIcon.transform.localScale = Vector3.one;
		objGiftIcon.SetActive(false);

		objTitle.transform.localScale = Vector3.one;
		objTitle.SetActive(false);

		// Cleared so the next setter has nothing to hide.
		currentActiveObject = null;
	}

	/// <summary>
	/// Any kind outside the three cases leaves the sprite unchanged.
	/// </summary>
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

	public void setAsFirstSpinKind( SPIN_ITEM_KIND kind )
	{
		deactiveCurrentObj();
		Image imgKind = objKind.transform.Find("image").GetComponent<Image>();
		setSpriteFromKind(ref imgKind,kind);
		objKind.SetActive(true);
		currentActiveObject = objKind;
	}

	public void setAsSecondSpinKind( SPIN_ITEM_KIND kind, int value)
	{
		deactiveCurrentObj();
		switch (kind)
		{
			case SPIN_ITEM_KIND.COIN:
			case SPIN_ITEM_KIND.TICKET:
				{
					currentActiveObject = objAmount;
					Image imgKind = objAmount.transform.Find("coin").GetComponent<Image>();
					setSpriteFromKind(ref imgKind, kind);
					Text txtAmount = objAmount.transform.Find("num").GetComponent<Text>();
	 				txtAmount.text = "X" + value.ToString();
				}
				break;
			case SPIN_ITEM_KIND.GIFT:
				{
					currentActiveObject = objGrade;
					Image imgKind = objGrade.transform.Find("image").GetComponent<Image>();
					// A value of 0 picks the good grade sprite; any other value, such as 1, picks
					// the great one.
					imgKind.sprite = value == 0 ?  SpinGame.Instance.spriteGiftGradeGood : SpinGame.Instance.spriteGiftGradeGreat;
				}
				break;
		}
		// For the three defined kinds the switch always sets currentActiveObject, so this shows
		// the new child.
		currentActiveObject.SetActive(true);
	}

	public void setAsThirdSpinKind( SPIN_ITEM_KIND kind,int value,string giftName)
	{
		deactiveCurrentObj();
		switch (kind)
		{
			case SPIN_ITEM_KIND.COIN:
			case SPIN_ITEM_KIND.TICKET:
				{
					currentActiveObject = objTimes;
					Text txtAmount = objTimes.transform.Find("num").GetComponent<Text>();
 					// Coin and ticket show the bare number at this stage, so 3 shows as 3, where
 					// the second stage shows X3.
 					txtAmount.text = value.ToString();
				}
				break;
			case SPIN_ITEM_KIND.GIFT:
				{
					currentActiveObject = objTitle;
					Text txtName = objTitle.transform.Find("num").GetComponent<Text>();
	 				txtName.text = giftName;
				}
				break;
		}
		currentActiveObject.SetActive(true);
	}

	public void setAsThridSpinIcon(Sprite sprite)
	{
		deactiveCurrentObj();
		currentActiveObject = objGiftIcon;
		Image imgGiftIcon = objGiftIcon.transform.Find("image").GetComponent<Image>();
		imgGiftIcon.sprite = sprite;
		currentActiveObject.SetActive(true);
	} 

	public void showGotEffect(bool show)
	{
		transform.Find("eff_got").gameObject.SetActive(show);
	}

	/// <summary>
	/// Toggles the Animator on the shown child, so a setter must run first; after reset
	/// currentActiveObject is null.
	/// </summary>
	public void showVanishEffect(bool show)
	{
		currentActiveObject.GetComponent<Animator>().enabled = show;
	}

	/// <summary>
	/// Shows the index in objTitle's text without hiding the child that was shown before.
	/// </summary>
	public void setSpinItemUIIdx(int idx)
	{
		currentActiveObject = objTitle;
		Text txtName = objTitle.transform.Find("num").GetComponent<Text>();
		txtName.text = idx.ToString();
		currentActiveObject.SetActive(true);
	}

}

public class SpinItemData
{
	public SPIN_ITEM_KIND kind;
	public int iValue; //First: undefined; Second: 0(good),1(great); Third: amount 
	public string strValue; 
	public string name;
}
