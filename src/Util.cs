/*
 * Small helpers shared by the scripts: UI objects from prefabs, text shaping, money and time
 * strings, collection copies, null-safe callbacks and the PlayerPrefs keys of seen items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Util
{
    private static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>A copy of the prefab under parent, keeping the prefab's local position and scale.</summary>
    public static GameObject createGameObjWithPrefab(GameObject prefab, Transform parent)
    {
        return GameObject.Instantiate(prefab, parent, false);
    }

    /// <summary>Drops the line breaks, written or escaped ("\n" as two characters), from a name.</summary>
    public static string trimNewLine(string text)
    {
        return text.Replace("\\n", string.Empty).Replace("\r", string.Empty).Replace("\n", string.Empty);
    }

    /// <summary>Turns the escaped line breaks ("\n" as two characters) of a server or language text into real ones.</summary>
    public static string toNewLine(string text)
    {
        return text.Replace("\\n", "\n");
    }

    /// <summary>One character a line, at most maxLength characters, for a narrow vertical label.</summary>
    public static string TextChangeVertical(string text, int maxLength)
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < text.Length && i < maxLength; i++)
        {
            if (i > 0)
            {
                sb.Append('\n');
            }
            sb.Append(text[i]);
        }
        return sb.ToString();
    }

    /// <summary>Thousands separated, decimals only where there are any: 12345 gives "12,345", 6.5 gives "6.5".</summary>
    public static string convertToMoneyString(double amount)
    {
        return amount.ToString("#,0.##");
    }

    public static T[] toArray<T>(this IEnumerable<T> source)
    {
        return source.ToArray();
    }

    public static List<T> toList<T>(IEnumerable<T> source)
    {
        return new List<T>(source);
    }

    public static void trigger(Action action)
    {
        if (null != action)
        {
            action();
        }
    }

    public static void trigger<T>(Action<T> action, T arg)
    {
        if (null != action)
        {
            action(arg);
        }
    }

    /// <summary>
    /// Whether the time falls on today's local date. Callers pass seconds or milliseconds since
    /// 1970; a value past 10^11 (a date in the year 5138 as seconds) is taken as milliseconds.
    /// </summary>
    public static bool equalDate(long time)
    {
        DateTime date = time > 100000000000L ? epoch.AddMilliseconds(time) : epoch.AddSeconds(time);
        DateTime today = epoch.AddMilliseconds(DataStore.nowTick);
        return date.ToLocalTime().Date == today.ToLocalTime().Date;
    }

    /// <summary>The time left until expireTime (seconds since 1970) by the server clock, as hh:mm:ss; 00:00:00 once past.</summary>
    public static string calculateRemainTime(long expireTime)
    {
        long remain = Math.Max(0, expireTime - DataStore.serverTime);
        return string.Format("{0:D2}:{1:D2}:{2:D2}", remain / 3600, remain / 60 % 60, remain % 60);
    }

    /// <summary>
    /// The address of a web page of the game with the player's session: an address without a host
    /// is taken on the game's web site, and the session goes in as the "session" query item.
    /// </summary>
    public static string normalizeUrlWithSession(string url, string sid)
    {
        if (!url.StartsWith("http"))
        {
            url = DataStore.webPage + (url.StartsWith("/") ? string.Empty : "/") + url;
        }
        return url + (url.Contains("?") ? "&" : "?") + "session=" + sid;
    }

    /// <summary>What the camera shows, read into a new texture; the caller destroys it.</summary>
    public static Texture2D getRTImage(Camera camera)
    {
        RenderTexture previous = RenderTexture.active;
        RenderTexture.active = camera.targetTexture;
        camera.Render();
        Texture2D image = new Texture2D(camera.pixelWidth, camera.pixelHeight, TextureFormat.RGB24, false);
        image.ReadPixels(new Rect(0, 0, camera.pixelWidth, camera.pixelHeight), 0, 0);
        image.Apply();
        RenderTexture.active = previous;
        return image;
    }

    // PlayerPrefs keys that mark an item as already seen.
    public static string purchaseProductPreferenceKey(string id)
    {
        return "purchaseProduct_" + id;
    }

    public static string exchangeProductPreferenceKey(string id)
    {
        return "exchangeProduct_" + id;
    }

    public static string getJumperActivityPreferenceKey(string id)
    {
        return "jumperActivity_" + id;
    }
}
