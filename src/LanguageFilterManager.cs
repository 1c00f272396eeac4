/*
 * Keeps a map from group kind to the option reported by each LanguageFilter, with every new group
 * starting at 0. Each change raises notifyLanguageChanged with the whole map. Registering a group
 * kind twice logs an error and does nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LanguageFilterManager {
	private Dictionary<byte, byte> groupValue = new Dictionary<byte, byte> ();

	public event Action<Dictionary<byte, byte> > notifyLanguageChanged;

	public void addGroup(byte groupKind, LanguageFilter language)
	{
		if (groupValue.ContainsKey(groupKind))
		{
			Debug.LogError("FilterManager addGroup failed");
			return;
		}
		
		groupValue.Add(groupKind, 0);

		language.notifyOptionChanged += (byte option) =>
		{
			groupValue[groupKind] = option;
			if (null != notifyLanguageChanged)
			{
				notifyLanguageChanged(groupValue);
			}
		};
	}
}
