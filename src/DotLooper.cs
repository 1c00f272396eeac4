/*
 * Animates trailing dots on a Text. Each frame it strips dots from both ends of the text and
 * appends one to three dots, with the count stepping once per second.
 */
using UnityEngine;
using UnityEngine.UI;

public class DotLooper : MonoBehaviour {

    Text textLoopTarget;

    void Awake() {
        textLoopTarget = GetComponent<Text>();
        if (null == textLoopTarget) {
            Debug.LogError("DotLooper without Text component");
        }
    }

    void Update() {
        textLoopTarget.text = addDotByTime(customTrim(textLoopTarget.text));
    }

    string customTrim(string input) {
        return input.Trim('.');
    }

    string addDotByTime(string input) {
        var minDotCount = 1;
        var maxDotCount = 3;
        var diff = maxDotCount - minDotCount + 1;
        // Example: Time.time 4.7 gives 4 % 3 = 1, so two dots.
        var dotCount = ((int)Time.time % diff) + minDotCount;

        for (var i = 0; i < dotCount; ++i) {
            input += ".";
        }

        return input;
    }
}
