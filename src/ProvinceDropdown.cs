/*
 * Chains dropdowns into a region picker. Each one takes the next sibling ProvinceDropdown as its
 * child. Choosing an entry fills the child with that region's sub-regions from ProvinceManager and
 * forces the child's first entry, which cascades down the chain. map ties each option index to its
 * Province.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ProvinceDropdown : Dropdown
{
    public ProvinceDropdown childDropdown;
    private Dictionary<int, Province> map = new Dictionary<int, Province>();

    protected override void OnEnable()
    {
        base.OnEnable();
        // The child is only ever the next sibling; GetComponent gives null when that sibling is
        // not a ProvinceDropdown, which ends the chain.
        int siblingIndex = transform.GetSiblingIndex() + 1;
        if (siblingIndex < transform.parent.childCount)
        {
            Transform childTransform = transform.parent.GetChild(siblingIndex);
            if (null != childTransform)
            {
                childDropdown = childTransform.gameObject.GetComponent<ProvinceDropdown>();
            }
        }

        onValueChanged.RemoveListener(onValueChange);   // enabled again after clear() hid it
        onValueChanged.AddListener(onValueChange);
    }

    private void onValueChange(int value)
    {
        // Indices with no Province in map are ignored.
        Province parent = getProvinceData(value);
        if (null == parent)
        {
            return;
        }
        List<Province> options = ProvinceManager.getAllSubProvince(parent.id);
        if (null != childDropdown)
        {
            // The child is emptied before the sub-region list is checked, so with no sub-regions
            // it stays empty.
            childDropdown.clear();
            if (options.Count > 0)
            {
                if (!childDropdown.gameObject.activeSelf)
                {
                    childDropdown.gameObject.SetActive(true);
                }
                childDropdown.addProvinceOptions(options);
                childDropdown.setForceChange();
            }
        }
    }

    public void clear()
    {
        ClearOptions();
        map.Clear();
        // Only the last dropdown in the chain hides itself when cleared.
        if(null == childDropdown)
        {
            gameObject.SetActive(false);
        }
    }

    public void setForceChange(int idx = 0)
    {
        // Setting -1 first means idx counts as a change even when it is already selected, so
        // onValueChanged runs and the next level gets filled.
        value = -1;
        value = idx;
    }

    public void addProvinceOptions(List<Province> optionList)
    {
        List<string> options = new List<string>();
        for(int i=0; i<optionList.Count; ++i)
        {
            Province p = optionList[i];
            options.Add(p.name);
            // Keys restart at 0, so this must follow clear() or map.Add throws on the duplicate
            // index.
            map.Add(i, p);
        }
        AddOptions(options);
    }

    public Province getProvinceData(int idx)
    {
        Province data = null;
        if (map.TryGetValue(idx, out data))
        {
            return data;
        }

        return null;
    }

    public bool setOptionByTextValue(string textValue)
    {
        if(string.IsNullOrEmpty(textValue))
        {
            return false;
        }

        for (int i=0; i<options.Count; ++i)
        {
            if(textValue.Equals(options[i].text))
            {
                value = i;
                return true;
            }
        }

        return false;
    }
}
