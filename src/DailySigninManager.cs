/*
 * Fills a seven-day sign-in panel: it shows the total sign-in count, sets each day's icon and
 * quantity text from the item kind, and animates the days reached so far in the current week.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailySigninManager : MonoBehaviour {

	public Text signinText;
	public Animator[] daysAnimator;
	public Text[] daysText;
	public Image[] daysImage;
	public UrlImage[] productImage;
	public Sprite[] sprites;
	public void SetData(int signinDay,DailySpinItemData[] dailySigninItems){

		signinText.text = signinDay.ToString();
		// Maps the count to a zero-based slot in the week: day 7 gives 6, day 10 gives 2.
		int currentDay =  signinDay % 7;
		if (currentDay == 0)
			currentDay = 6;
		else
			currentDay--;

		// Assumes seven items and at least seven entries in each UI array indexed here.
		for (int i = 0; i < 7; ++i) {
			
			switch(dailySigninItems [i].kind) {
			case DAILY_SPIN_ITEM_KIND.FREE_COIN:{
				daysImage[i].sprite = sprites [0];
				daysText [i].text = "X" + dailySigninItems[i].quantity;
				break;
			}
			case DAILY_SPIN_ITEM_KIND.PRODUCT:
			case DAILY_SPIN_ITEM_KIND.PRODUCT_NO_PIC:
				{
				productImage[i].setUrl(dailySigninItems [i].icon).forget();
				daysText [i].text = "X" + dailySigninItems[i].quantity;
				break;}
			case DAILY_SPIN_ITEM_KIND.FREE_INTEGRAL:
				{
				daysImage[i].sprite = sprites [1];
				daysText [i].text = "X" + dailySigninItems[i].quantity;
				break;}
			case DAILY_SPIN_ITEM_KIND.ROULETTE:
				{
				daysText [i].text = LanguageService.Instance.getFromFile("DAILY_ROULATTE","輪盤")+ "X1";
				break;}
			}

			// Slots up to today get their animator enabled; today's slot also plays the change
			// state.
			if (currentDay >= i) {
				daysAnimator [i].enabled = true;
			}

			if (currentDay == i) {
				daysAnimator [i].Play ("obj_prize_change");
			}

		}

	}
}
