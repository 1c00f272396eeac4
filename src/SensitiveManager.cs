/*
 * Keeps a list of blocked words and checks or masks text against it, surviving scene loads. Awake
 * loads the list from sensitive_string.txt in temporaryCachePath when that file exists, otherwise
 * from the default asset.
 */
using System.IO;
using UnityEngine;
using System.Text;
using System.Collections.Generic;

public class SensitiveManager : MonoBehaviour
{
	private List<string> sensitiveString;

	public TextAsset defaultSensitiveFile;

	private static SensitiveManager instance;
	public static SensitiveManager Instance { get { return instance; } }
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		instance = this;
		tmpLoadData();
	}

	/// <summary>
	/// Splits on '\n' and trims each entry, which also drops a trailing '\r'. Blank entries and
	/// duplicates are skipped.
	/// </summary>
	public void readJsonFiles(string text)
	{
		sensitiveString = new List<string>();
		sensitiveString.Clear();
		string[] textArray = text.Split('\n');
		if (textArray.Length > 0) {
			for (int i = 0; i < textArray.Length; i++) {
				if (textArray[i].Trim().Length > 0 && !sensitiveString.Contains(textArray[i].Trim())) {
					sensitiveString.Add(textArray[i].Trim());
				}
			}
		}
	}

	public void tmpLoadData()
	{
		string path = Application.temporaryCachePath + "/sensitive_string.txt";
		if (File.Exists(path)) {
			Debug.Log("sensitive data loaded");
			byte[] bytes = File.ReadAllBytes(path);
			string textByUTF8 = Encoding.UTF8.GetString(bytes);
			readJsonFiles(textByUTF8);
		} else {
			readJsonFiles(defaultSensitiveFile.text);
		}
	}

	/// <summary>
	/// True as soon as any listed word appears as a substring.
	/// </summary>
	public bool checkInvalidWord(string word)
	{
		bool isInvalidWord = false;
		for (int i = 0; i < sensitiveString.Count; i++) {
			if (word.Contains(sensitiveString[i])) { 
				isInvalidWord = true;
				break;
			}
		}
		return isInvalidWord;
	}

	/// <summary>
	/// Each listed word becomes "**" whatever its length, applied in list order, so an earlier
	/// replacement can keep a later overlapping word from matching.
	/// </summary>
	public string replaceInvalidWord(string word)
	{
		for (int i = 0; i < sensitiveString.Count; i++) {
			if (word.Contains(sensitiveString[i])) { 
				word = word.Replace(sensitiveString[i], "**");
			}
		}
		return word;
	}
}
