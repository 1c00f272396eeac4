/*
 * Builds a row of option buttons under a root transform from a key-to-label map and tracks which
 * one is selected. The first entry starts out highlighted and current. A click or setOption
 * changes the selection, raises a UI-change callback with the old and new option, and then raises
 * an event carrying the new key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Filter {
    public List<FilterOption> options = new List<FilterOption>();

    public Action<FilterOption, FilterOption> notifyOptionUIChanged;
    public event Action<int> notifyOptionChanged;


    private GameObject optionPrefab;
    private Transform root;
    private Dictionary<int, string> dataSet; 
    private FilterOption currentOption;
    public FilterBar filterBar;

    public Filter(GameObject optionPrefab) {
        this.optionPrefab = optionPrefab;
    }

    
    public void setup(Transform root, Dictionary<int, string> dataSet) {
        this.root = root;
        this.dataSet = dataSet;
        loadAndInstantiate();
    }

    public void setOption(int option) {
        foreach (FilterOption o in options) {
            if (option == o.option) {
                onOptionSelected(o);
                break;
            }
        }
    }

    private void loadAndInstantiate() {
        FilterOption first = null;
        foreach (var pair in dataSet) {
            // create option button
            var option = createOption(optionPrefab, pair.Key, pair.Value);
            // Every option starts in the unselected style: gray text at 0.8 scale with the dash
            // line hidden. The first pair enumerated is then restyled as selected.
            option.optionText.color = new Color(0.46f, 0.46f, 0.46f, 1f);
            option.optionText.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            option.optionDashLine.gameObject.SetActive(false);
            
            if (null == first) {
                first = option;
                option.optionText.color = new Color(1f, 1f, 1f, 1f);
                option.optionText.transform.localScale = new Vector3(1f, 1f, 1f);
                option.optionDashLine.gameObject.SetActive(true);
            }

            options.Add(option);
        }
        currentOption = first;
        // Forces a canvas rebuild so the layout of the new buttons is worked out now rather than
        // at the end of the frame.
        Canvas.ForceUpdateCanvases();
    }

    private FilterOption createOption(GameObject prefab, int option, string name) {
        // init
        var optionObj = UnityEngine.Object.Instantiate(prefab);
        var optionButton = optionObj.GetComponent<FilterOption>();
        optionButton.transform.SetParent(root, false);

        // set properties
        optionButton.option = option;
        optionButton.optionName = name;
        // The lambda captures this button, so each click reports its own option.
        optionButton.clickHandler = () => { onOptionSelected(optionButton); };

        return optionButton;
    }

    private void onOptionSelected(FilterOption optionButton) {
        // Selection is ignored while the bar is filtering or when the same key is chosen again, so
        // listeners hear only real changes. filterBar must be assigned before any selection.
        if (!filterBar.isFiltering && currentOption.option != optionButton.option) {
            if (null != notifyOptionUIChanged) {
                notifyOptionUIChanged(currentOption, optionButton);
            }
            currentOption = optionButton;
            if (null != notifyOptionChanged) {
                notifyOptionChanged(currentOption.option);
            }
        }
    }
}
