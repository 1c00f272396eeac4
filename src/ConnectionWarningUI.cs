/*
 * Shows a connection warning message and blinks its group by flipping its active state every 0.8
 * seconds, in a loop started in Awake that never ends on its own.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;


public class ConnectionWarningUI : MonoBehaviour {

    public Text warningText;
    public GameObject group;
    // Use this for initialization
    void Awake () {
        Debug.LogWarning("ConnectionWarningUI Awake");
        StartCoroutine(shine());
	}

    public void setWarningMsg(string msg)
    {
        warningText.text = msg;
    }

    IEnumerator shine()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.8f);
            group.SetActive(!group.activeSelf);
            
        }


    }
}
