/*
 * Holds the two Text labels for a sent product's code and name and contains no logic.
 */
using UnityEngine;
using UnityEngine.UI;

public class SendPrefab : MonoBehaviour
{
    [Header("UIText")]
    public Text sendProductCodeText;
    public Text sendProductNameText;
    
}
