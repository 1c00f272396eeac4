/*
 * A shop product record serialized by MessagePack, keyed by member names. Listeners subscribe to
 * onChanged and are notified through notifyChanged.
 */
using System;
using MessagePack;

[MessagePackObject(true)]
public class ShopProductInfo
{
	public string cart_id;
	public string productId;
	public double expireTime;
	public string name;
	public string icon;
	public int price;
	public string address;
	public int type;
	public event Action onChanged;
	public bool isSelect;
	/// <summary>
	/// -1 is the default for selectBy before anything sets it.
	/// </summary>
	public int selectBy = -1;
	
	public void notifyChanged()
	{
		if (null != onChanged)
		{
			onChanged();
		}
	}
}
