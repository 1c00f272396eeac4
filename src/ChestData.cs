/*
 * Plain chest record for MessagePack serialization.
 */
using UnityEngine;
using MessagePack;

/// <summary>
/// True keys each field by its name, so renaming a field changes its serialized key.
/// </summary>
[MessagePackObject (true)]
public class ChestData 
{
	public string name;
	public int quantity;
	public string icon;
	public string product;
}
