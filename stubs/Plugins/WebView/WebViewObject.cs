// Stands in for the in-app browser plug-in (WebViewObject): it records the page it was given and shows nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    /// <summary>The page last given, by LoadURL (or LoadHTML's base URL).</summary>
    public string url { get; private set; }

    /// <summary>The markup last given to LoadHTML.</summary>
    public string html { get; private set; }

    public bool visibility { get; private set; }

    readonly List<string> history = new List<string>();

    public void Init(Action<string> cb, bool transparent, string ua, Action<string> err, Action<string> ld, bool enableWKWebView)
    {
    }

    public void LoadURL(string url)
    {
        this.url = url;
        history.Add(url);
        Debug.Log("WebView: " + url);
    }

    public void LoadHTML(string html, string baseUrl)
    {
        this.html = html;
        url = baseUrl;
        history.Add(baseUrl);
        Debug.Log("WebView: " + baseUrl + " (HTML, " + html.Length + " chars)");
    }

    public void SetMargins(int left, int top, int right, int bottom)
    {
    }

    public void SetVisibility(bool v)
    {
        visibility = v;
    }

    public bool CanGoBack()
    {
        return history.Count > 1;
    }

    public void GoBack()
    {
        if (history.Count < 2) return;
        history.RemoveAt(history.Count - 1);
        url = history[history.Count - 1];
        Debug.Log("WebView: " + url);
    }

    public void EvaluateJS(string js)
    {
    }
}
