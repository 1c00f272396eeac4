/*
 * Keeps one persistent receiver object that builds an Android Java controller when it awakes and
 * passes payment parameters to that controller's payWX method.
 */
using UnityEngine;

public class AndroidPluginReceiver : MonoBehaviour {

	//for AndroidPluginPaymentChanel
	[HideInInspector]
	public string tId = string.Empty;
	
	public static AndroidPluginReceiver Instance
	{
		get
		{
			return instance;
		}
	}
	
	static AndroidPluginReceiver instance = null;
	
	private AndroidJavaObject weixin;
	
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		// Instance returns whichever receiver awoke last and stays null until an Awake runs.
		instance = this;
		weixin = new AndroidJavaObject("com.finger.wwg.wxapi.WeiXinController");
		
	}
	
	public void wxPay(string prepayId, string nonceStr,string time,string sign)
	{
		weixin.Call("payWX",prepayId,nonceStr,time,sign);
	}
	
	public void WXPayCallback(string rtnCode)
	{
	}
}
