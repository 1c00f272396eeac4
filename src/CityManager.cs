/*
 * Tracks the chosen option for each registered City group, with every new group starting at 0.
 * When any group's option changes, it raises notifyFilterChanged with the whole map from group to
 * option. A group kind that is already registered is logged and ignored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CityManager {
	private Dictionary<byte, byte> groupValue = new Dictionary<byte, byte> ();

	public event Action<Dictionary<byte, byte> > notifyFilterChanged;

	public void addGroup(byte groupKind, City city)
	{
		if (groupValue.ContainsKey(groupKind))
		{
			Debug.LogError("CityManager addGroup failed");
			return;
		}
		
		groupValue.Add(groupKind, 0);

		city.notifyOptionChanged += (byte option) =>
		{
			groupValue[groupKind] = option;
			if (null != notifyFilterChanged)
			{
				notifyFilterChanged(groupValue);
			}
		};
	}
}
