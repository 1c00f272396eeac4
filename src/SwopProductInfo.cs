/*
 * A MessagePack record of a swap offer, keyed by member names. It holds the offer's timing,
 * quantities, cart lists, requirements in need, and send ids. Its list fields start empty rather
 * than null, while need has no default. Listeners subscribe to onChanged and are notified through
 * notifyChanged.
 */
using System;
using System.Collections.Generic;
using MessagePack;

[MessagePackObject(true)]
public class SwopProductInfo
{
	public string id;
	public string productId;
	public int priority = 0;
	public string name;
	public string icon;
	public int changeType = 0;
	public double startTime = 0.0;
	public double expireTime = 0.0;
	public int quantity = 0;
	public int over = 0;
	public bool promotion = false;
	public bool visible = false;
	public List<ShopProductInfo> cartList = new List<ShopProductInfo>();
	public List<ShopProductInfo> cartFilterList = new List<ShopProductInfo>();
	public SwopConditionInfo[] need;
	public List<string> sendId = new List<string>();

	public event Action onChanged;

	public void notifyChanged()
	{
		if (null != onChanged)
		{
			onChanged();
		}
	}
}
