/*
 * Filter button holding an integer key and a label; setting optionName also writes the label text,
 * so optionText must be assigned first.
 */
using UnityEngine;
using UnityEngine.UI;

public class FilterOption : ButtonBase {
    public Text optionText;
    public Image optionDashLine;
    public GameObject point;

    public int option;
    private string _optionName;

    public string optionName {
        set {
            _optionName = value;
            optionText.text = _optionName;
        }
        get {
            return _optionName;
        }
    }
}
