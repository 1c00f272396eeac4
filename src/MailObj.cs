/*
 * Binds one mail list entry to a row: read or unread icon, title, sender label and time left
 * before expiry, and points the row's button at readMail. Opening a mail marks it read locally and
 * lowers the owning MailUI's unread counter, then asks the server for details. It then fills the
 * general panel when the mail has no content items and the special reward panel otherwise. mailUI
 * must be set before a click.
 */
using UnityEngine.UI;
using UnityEngine;
using System;

public class MailObj : MonoBehaviour {
	
	public GameObject MailIcon;
	public GameObject MailReadIcon;
	public Text MailTitle;
	public Text MailRemainTime;
	public Text SenderName;
	public ButtonBase MailButton;
	public MailUI mailUI;


	/// <summary>
	/// Set only when the row is opened; setMailInfo reads info.isRead instead.
	/// </summary>
	public bool isRead;

	public MailListInfo mailInfo;

	public void setMailInfo (MailListInfo info) {
		this.mailInfo = info;

		// expireTime is milliseconds since the Unix epoch in UTC, converted to local time to
		// compare with DateTime.Now.
		DateTime dtStart = new DateTime(1970, 1, 1,0,0,0,DateTimeKind.Utc);
		DateTime expireTime = dtStart.AddMilliseconds(info.expireTime);
		expireTime = expireTime.ToLocalTime ();

		DateTime now = System.DateTime.Now;

		if (info.isRead) {
			this.MailReadIcon.SetActive (true);
			this.MailIcon.SetActive (false);
		} else {
			this.MailReadIcon.SetActive (false);
			this.MailIcon.SetActive (true);
		}

		this.MailTitle.text = info.title;
		this.SenderName.text = LanguageService.Instance.getFromFile("MAIL_BOX_SENDER","Error");
			
		// Shows only the largest nonzero unit, truncated: 1 day 23 hours shows 1 day, and 0 days 5
		// hours 20 minutes shows 5 hours. If no branch matches, as with an already expired mail
		// whose seconds part is negative, the label keeps its previous text.
		if ((expireTime-now).Days >= 1 ) {
			this.MailRemainTime.text = (expireTime - now).Days + " "+ LanguageService.Instance.getFromFile("SWOP_PRODUCT_DAY","天");
		} else if ((expireTime-now).Days <=0 && (expireTime-now).Hours >= 1 ) {
			this.MailRemainTime.text = (expireTime - now).Hours + " "+LanguageService.Instance.getFromFile("SWOP_PRODUCT_HOUR","小时");
		} else if ((expireTime-now).Hours <=0 && (expireTime-now).Minutes >= 1 ) {
			this.MailRemainTime.text = (expireTime-now).Minutes + " "+ LanguageService.Instance.getFromFile("SWOP_PRODUCT_MINUTE","分钟");
		} else if ((expireTime-now).Minutes <=0 && (expireTime-now).Seconds >= 0 ) {
			this.MailRemainTime.text = (expireTime-now).Seconds +" "+ LanguageService.Instance.getFromFile("SWOP_PRODUCT_SECOND","秒");
		}


		
		this.MailButton.clickHandler = readMail;
	}

	private async void readMail() {

		mailUI.nowMail = this;

		// Read state and the unread counter change before the server call, so they stay changed
		// even if the fetch returns null.
		if (!this.mailInfo.isRead) {
			mailUI.mailNotReadCount--;
			// N0 formatting adds group separators, so 1234 shows as 1,234.
			mailUI.mailNotReadText.text = string.Format("{0:N0}",mailUI.mailNotReadCount);
			this.mailInfo.isRead = true;
			this.isRead = true;
			this.MailReadIcon.SetActive (true);
			this.MailIcon.SetActive (false);
		}

		MailInfo info = await ServerProxy.getMailInfo (this.mailInfo.mailId);
		
		// A null reply leaves both panels untouched.
		if (info != null) {

			DateTime dtStart = new DateTime(1970, 1, 1,0,0,0,DateTimeKind.Utc);
			DateTime sendTime = dtStart.AddMilliseconds(info.sendTime);
			sendTime = sendTime.ToLocalTime ();

			if (info.mailContentInfo.Count == 0) {
				mailUI.openGeneralMail ();
				mailUI.mailGeneralTitle.text = this.mailInfo.title;
				mailUI.mailGeneralContent.text = info.mailContent;
				mailUI.mailGeneralSenderAndTime.text = sendTime.ToString ("yyyy-MM-dd HH:mm:ss")+"\n"+ LanguageService.Instance.getFromFile("MAIL_BOX_SENDER","寄件人: 抓乐达人团队");
			} else if (info.mailContentInfo.Count != 0) {
				mailUI.openSpecialMail();
				mailUI.mailSpecialTitle.text = this.mailInfo.title;
				mailUI.mailSpecialContent.text = info.mailContent;
				mailUI.mailSpecialSenderAndTime.text = sendTime.ToString ("yyyy-MM-dd HH:mm:ss")+"\n"+ LanguageService.Instance.getFromFile("MAIL_BOX_SENDER","寄件人: 抓乐达人团队");
				// itemGet means the rewards were already claimed: the buttons become close and
				// delete instead of take-and-delete and take.
				if(info.itemGet){//yes
					mailUI.mailSpecialTakeAndDeleteButtonText.text = LanguageService.Instance.getFromFile("CLOSE","关闭");
					mailUI.takeAndDeleteSpecialMailButton.clickHandler = mailUI.onCloseSpecialMailButton;
					mailUI.mailSpecialTakeButtonText.text = LanguageService.Instance.getFromFile("MAIL_BOX_GENERAL_DELETE_BUTTON","删除");
					mailUI.takeSpecialMailButton.clickHandler = mailUI.deleteGeneralMail;
				}else{// no
					mailUI.mailSpecialTakeAndDeleteButtonText.text = LanguageService.Instance.getFromFile("MAIL_BOX_SPECIAL_GET_AND_DELETE_BUTTON","领取并删除");
					mailUI.takeAndDeleteSpecialMailButton.clickHandler = mailUI.takeAndDeleteMail;
					mailUI.mailSpecialTakeButtonText.text = LanguageService.Instance.getFromFile("MAIL_BOX_SPECIAL_GET_BUTTON","领取");
					mailUI.takeSpecialMailButton.clickHandler = mailUI.takeReward;
				}
				// Resets every slot first, hiding each reward slot and setting its claimed marker,
				// so that slots left over from a mail with more items stay hidden. rewardItem and
				// itemGet must be at least as long as Item.
				for (int j = 0; j < mailUI.Item.Length; j++) {
					mailUI.rewardItem [j].SetActive (false);
					if (info.itemGet) {
						mailUI.itemGet[j].SetActive (true);
					} else {
						mailUI.itemGet[j].SetActive (false);
					}
				}
				// Shows one slot per content item, so the mail's item count must not exceed the
				// slot arrays. Product ids "0" and "1" use built-in sprites ItemSprite[0] and
				// ItemSprite[1], and any other id loads its icon from a URL through UrlImage.
				for (int i = 0; i < info.mailContentInfo.Count; i++) {
					mailUI.rewardItem [i].SetActive (true);
					if (info.mailContentInfo [i].productId == "0") {
						mailUI.Item[i].gameObject.SetActive(true);
						mailUI.itemWithUrl[i].SetActive(false);
						mailUI.Item [i].sprite =mailUI.ItemSprite [0];
					} else if (info.mailContentInfo[i].productId == "1") {
						mailUI.Item[i].gameObject.SetActive(true);
						mailUI.itemWithUrl[i].SetActive(false);
						mailUI.Item [i].sprite = mailUI.ItemSprite [1];
					} else {
						mailUI.itemWithUrl [i].SetActive (true);
						mailUI.Item[i].gameObject.SetActive(false);
						mailUI.itemWithUrl [i].GetComponent<UrlImage> ().setUrl (info.mailContentInfo [i].icon, true);
					}
					// Quantity is shown with an x prefix, for example x3.
					mailUI.itemQuantity [i].text = "x"+info.mailContentInfo [i].quantity;
				}
			}
		}

	}
}
