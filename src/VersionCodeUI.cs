/*
 * Writes the application version, prefixed with v, into a Text, falling back to a Text on the same
 * object.
 */
using UnityEngine;
using UnityEngine.UI;

public class VersionCodeUI : MonoBehaviour
{
    public Text textVersion;

	void Awake ()
    {
        if (null == textVersion)
        {
            textVersion = GetComponent<Text>();
        }
        textVersion.text = "v" + Application.version;
    }
}
