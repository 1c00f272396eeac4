/*
 * A MessagePack record of one swap requirement, keyed by member names. conditionChoose is excluded
 * from serialization and starts as an empty list.
 */
using System.Collections.Generic;
using MessagePack;

[MessagePackObject(true)]
public class SwopConditionInfo
{
	public string icon = string.Empty;
	public string name = string.Empty;
	public string product = string.Empty;
	public int price = 0;
	public int num = 0;
	public int type;
	[IgnoreMember]
	public List<ShopProduct> conditionChoose = new List<ShopProduct>();
	public int have = 0;
	public bool conditionIsFinished = false;
}
