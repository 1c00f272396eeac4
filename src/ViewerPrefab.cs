/*
 * Fills one spectator entry: keeps the name, shows it when a label is assigned, and loads the
 * avatar from the address or the default picture.
 */
using UnityEngine;
using UnityEngine.UI;

public class ViewerPrefab : MonoBehaviour
{
    public Text playerName;
    public UrlImage playerImage;

    /// <summary>
    /// Set even when no label is assigned.
    /// </summary>
    public string strName = string.Empty;

    public void SetData(string name, string headUrl)
    {
        strName = name;
        if (playerName != null)
        {
            playerName.text = name;
        }
        if (!string.IsNullOrEmpty(headUrl))
        {
            playerImage.setUrl(headUrl, false).forget();
        }
        else
        {
            playerImage.setDefault();
        }
    }
}
