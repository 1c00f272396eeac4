/*
 * Loads a flat JSON object from a text asset under a Resources Config folder into a string
 * dictionary, then serves typed lookups that fall back to a caller-supplied default. load calls
 * readVariable only after a successful read, so subclasses override it to copy values into their
 * own fields.
 */
using UnityEngine;
using System.Collections.Generic;

public class AssetConfig
{
    #region Properties
    private string m_strFileName;
    private Dictionary<string, string> configData = new Dictionary<string, string>();
    #endregion

    #region Public function
    public AssetConfig(string strFileName)
    {
        m_strFileName = strFileName;
    }

    public void readJsonFiles(string text)
    {
        SimpleJSON.JSONNode root = SimpleJSON.JSONNode.Parse(text);
        // Only top-level keys are stored, each value converted to its string form. The as-cast
        // gives null when the root is not a JSON object, and enumerating null throws.
        foreach (KeyValuePair<string, SimpleJSON.JSONNode> kvp in root as SimpleJSON.JSONClass)
        {
            // Dictionary.Add throws on a key that is already present, so calling load twice on one
            // instance fails at the first repeated key.
            configData.Add(kvp.Key, kvp.Value);
        }
    }

    public void load()
    {
        string folderPath = "Config/";
        string path = folderPath + m_strFileName;
        Debug.Log("path: " + path);
        // Resources.Load takes a path without a file extension. A missing asset returns null, and
        // load then returns before readVariable runs.
        TextAsset asset = Resources.Load(path) as TextAsset;
        if (null != asset)
        {
            string streamText = asset.text;
            readJsonFiles(streamText);
        }
        else
        {
            Debug.LogWarning("AssetConfig streamData.bytes == null");
            return;
        }

        readVariable();
    }

    protected virtual void readVariable()
    {
    }

    public string getString(string key, string dfValue)
    {
        string val = string.Empty;
        bool IsSuccess = configData.TryGetValue(key, out val);
        return IsSuccess? val : dfValue;
    }

    public int getInt(string key, int dfValue)
    {
        string val = string.Empty;
        int parsedValue = dfValue;
        bool IsSuccess = configData.TryGetValue(key, out val);
        if (IsSuccess)
        {
            // For example, "12" gives 12. "abc" fails TryParse, which writes 0 into the out value,
            // so the check returns dfValue instead of that 0.
            IsSuccess = int.TryParse(val, out parsedValue);
        }
        return IsSuccess ? parsedValue : dfValue;
    }

    public float getFloat(string key, float dfValue)
    {
        string val = string.Empty;
        float parsedValue = dfValue;
        bool IsSuccess = configData.TryGetValue(key, out val);
        if (IsSuccess)
        {
            IsSuccess = float.TryParse(val, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out parsedValue);
        }
        return IsSuccess ? parsedValue : dfValue;
    }
#endregion
}
