/*
 * Data types for an exchangeable product and the conditions needed to get it, serialized by
 * MessagePack with member names as keys. The product also carries a change event that holders can
 * raise after updating it.
 */
using System;
using System.Collections.Generic;
using MessagePack;

/// <summary>
/// The true flag makes field names the map keys, so renaming a public field changes what is read
/// and written.
/// </summary>
[MessagePackObject(true)]
public class ExchangeProductInfo
{
    public string id;
    public int priority;
    public string productId;
    public string name;
    public string icon;
    public bool tag;
    public int changeType;
    public int isBlack = 1;
    public double startTime;
    public double expireTime;
    public int quantity;
    public int over;
    public bool promotion;
    public string showImg;
    public bool visible;

    public ExchangeConditionInfo[] need;

    public string memo;

    public Dictionary<int, List<string>> exchangeConditionsChoose = new Dictionary<int, List<string>>();

    public event Action onChanged;

    public ExchangeProductInfo()
    {
    }

    /// <summary>
    /// The null check makes raising the event with no subscribers a no-op.
    /// </summary>
    public void notifyChanged()
    {
        if (onChanged != null)
        {
            onChanged();
        }
    }
}

[MessagePackObject(true)]
public class ExchangeConditionInfo
{
    public int price;
    public int num;
    public int type;

    public string icon = string.Empty;
    public string name = string.Empty;
    public string product = string.Empty;
    public string memo = string.Empty;

    public List<string> conditionChoose = new List<string>();

    public ExchangeConditionInfo()
    {
    }
}
