/*
 * The texts of the chosen language. The data of a language is a flat JSON object of key to text,
 * Resources Config/Language_<Preferences.language>; a key that the data does not hold gives the
 * caller's default text, which is the simplified Chinese one.
 */
using System.Threading.Tasks;
using UnityEngine;

public class LanguageService
{
    private static LanguageService instance = null;
    public static LanguageService Instance
    {
        get
        {
            if (null == instance)
            {
                instance = new LanguageService();
                instance.setupLanguageData().forget();
            }
            return instance;
        }
    }

    private AssetConfig languageData = new AssetConfig(string.Empty);

    public Font defaultFont { get; private set; }

    public Task setupLanguageData()
    {
        AssetConfig data = new AssetConfig("Language_" + Preferences.language);
        data.load();
        languageData = data;
        defaultFont = Resources.GetBuiltinResource<Font>("Arial.ttf");
        return Task.FromResult(true);
    }

    public string getFromFile(string key, string defaultText)
    {
        return languageData.getString(key, defaultText);
    }
}
