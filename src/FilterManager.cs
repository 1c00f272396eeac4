/*
 * Combines several filters into one map from group kind to selected option key, starting each
 * group at 0. The whole map is sent to listeners whenever any filter changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FilterManager {
    public event Action<Dictionary<int, int>> notifyFilterChanged;
    private Dictionary<int, int> groupValue = new Dictionary<int, int>();

    public void addGroup(int groupKind, Filter filter) {
        // A repeated group kind is logged and ignored, and only the first filter stays wired to
        // it.
        if (groupValue.ContainsKey(groupKind)) {
            Debug.LogError("FilterManager addGroup failed");
            return;
        }

        groupValue.Add(groupKind, 0);

        filter.notifyOptionChanged += (option) => {
            groupValue[groupKind] = option;
            if (null != notifyFilterChanged) {
                notifyFilterChanged(groupValue);
            }
        };
    }
}
