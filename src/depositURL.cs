/*
 * Shows deposit pages in an in-app web view over a full-screen background image, reached through a
 * singleton that is created when first needed. Awake builds the web view and sends page messages
 * to CallFromJS, errors to webViewClose and load completion to onLoadFinish, which injects a
 * bridge so pages can send commands. A page opens from a URL or from the HTML returned by a form
 * post. A cmdWebClose message, an error, or the back key with no history calls DestroyObject,
 * which hides the background and destroys the component; OnDestroy then removes the web view and
 * clears the singleton.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// 存款URL捕捉器
/// </summary>
public class depositURL : MonoBehaviour
{
    WebViewObject webViewObject;
    public static GameObject webViewBg;

    private static depositURL instance = null;

    /// <summary>
    /// Creates a new GameObject carrying this component on first access, or again after OnDestroy
    /// has cleared instance; Awake then runs and builds the web view.
    /// </summary>
    public static depositURL Instance
    {
        get
        {
            if (null == instance)
            {
                GameObject obj = new GameObject("depositURL");
                instance = obj.AddComponent<depositURL>();
            }

            return instance;
        }
    }

    void Awake()
    {
        webViewObject = (new GameObject("__webViewObject")).AddComponent<WebViewObject>();
        webViewObject.Init(
                (msg) =>
                {
                    CallFromJS(msg);
                },
                false,
                string.Empty,
                (msg) =>
                {
                    Debug.Log("webview err: " + msg);
                    webViewClose(msg);
                },
                onLoadFinish,
                true);
    }

    /// <summary>
    /// Clearing instance lets the next Instance access build a fresh object and web view.
    /// </summary>
    void OnDestroy()
    {
        Destroy(webViewObject.gameObject);
        instance = null;
    }

    /// <summary>
    /// 輸入URL顯示WebView介面
    /// 參考範例
    /// include java script
    /// </summary>
    /// <param name="Url">
    /// string url =
    /// "http://deposit.example/?" +
    /// "gamekey=1&amp;gametype=22566&amp;username=player001&amp;logtype=2<br />" +
    ///    "&amp;end_time=2016-09-16 11:11:00&amp;residue_limit_amount=2000.00";
    /// </param>
    public void OpenURL(string Url)
    {
        //開啟webView介面
        webViewBg = GameObject.Find("WebViewBg");
        // Needs a scene object named WebViewBg with an Image; SetAsLastSibling then draws it above
        // its siblings.
        webViewBg.GetComponent<Image>().enabled = true;
        webViewBg.transform.SetAsLastSibling();

        if (webViewObject != null)
        {
            webViewObject.LoadURL(Url);
            webViewObject.SetMargins(0, 0, 0, 0);
            webViewObject.SetVisibility(true);
        }
    }

    /// <summary>
    /// 顯示 FORM 畫面
    /// </summary>
    /// <param name="url"></param>
    /// <param name="form"></param>
    public void FormPost(string url, WWWForm form)
    {
        // Runs as a coroutine on this component, so destroying the component before the request
        // ends stops the upload.
        StartCoroutine(Upload(url, form));
    }

    /// <summary>
    /// 資料表單
    /// </summary>
    /// <param name="url"></param>
    /// <param name="form"></param>
    /// <returns></returns>
    IEnumerator Upload(string url, WWWForm form)
    {
        var www = UnityEngine.Networking.UnityWebRequest.Post(url, form);
        yield return www.Send();

        // On failure the error is only logged and no web view opens; on success the response body
        // is shown as HTML.
        if (www.isNetworkError || www.isHttpError)
        {   
            Debug.Log(www.error);
        }
        else
        {
            Debug.Log("Form upload complete!");
            OpenHTML(www.downloadHandler.text);
        }
    }

    /// <summary>
    /// 開啟HTML
    /// </summary>
    /// <param name="html"></param>
    public void OpenHTML(string html)
    {
        //開啟webView介面
        webViewBg = GameObject.Find("WebViewBg");
        webViewBg.GetComponent<Image>().enabled = true;
        webViewBg.transform.SetAsLastSibling();

        if (webViewObject != null)
        {
            webViewObject.LoadHTML(html, null);
            webViewObject.SetMargins(0, 0, 0, 0);
            webViewObject.SetVisibility(true);
        }
    }

    /// <summary>
    /// 呼叫JS用，關閉webView
    /// </summary>
    public void CallFromJS(string message)
    {
        Debug.Log("call from js: " + message);

        if (message == "cmdWebClose")
        {
            webViewClose(message);
        }
    }

    /// <summary>
    /// 關閉WebView
    /// </summary>
    public void DestroyObject()
    {
        if(webViewBg != null)
        {
            webViewBg.GetComponent<Image>().enabled = false;
        }
        Destroy(this.gameObject);
    }
    /// <summary>
    /// 鍵盤事件
    /// </summary>
    void Update()
    {
        // On Android the back key arrives as Escape: it steps back through the page history and
        // closes the view only when there is no history left.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (webViewObject.CanGoBack())
            {
                webViewObject.GoBack();
            }
            else
            {
                DestroyObject();
            }
        }
    }

    /// <summary>
    /// 呼叫開始時,WebView回傳URL
    /// </summary>
    /// <param name="url">呼叫的URL</param>
    public void onLoadStart(string url)
    {
        Debug.Log("call onLoadStart : " + url);
    }

    /// <summary>
    /// 呼叫結束時,WebView回傳URL
    /// </summary>
    /// <param name="url">呼叫的URL</param>
    public void onLoadFinish(string url)
    {
        Debug.Log("call onLoadFinish : " + url);

        // Defines window.Unity.call for the loaded page: it posts through the WebKit unityControl
        // handler when that exists, otherwise it navigates to a unity: URL, which is how page
        // messages reach the Init callback and CallFromJS.
        webViewObject.EvaluateJS(@"
            if (window && window.webkit && window.webkit.messageHandlers && window.webkit.messageHandlers.unityControl) {
                window.Unity = {
                    call: function(msg) {
                        window.webkit.messageHandlers.unityControl.postMessage(msg);
                    }
                }
            } else {
                window.Unity = {
                    call: function(msg) {
                        window.location = 'unity:' + msg;
                    }
                }
            }
        ");
    }

    /// <summary>
    /// WebView錯誤呼叫。例如:網址不存在
    /// </summary>
    /// <param name="url">不存在的網址</param>
    public void onLoadFail(string url)
    {
        Debug.Log("call onLoadFail : " + url);
        DestroyObject();
    }

    /// <summary>
    /// JS呼叫關閉WebView
    /// </summary>
    /// <param name="msg"></param>
    public void webViewClose(string msg)
    {
        Debug.Log("do webViewClose");
        DestroyObject();
    }


    /// <summary>
    /// WebView開啟後
    /// JS可以呼叫Unity的介面
    /// </summary>
    /// <param name="msg"></param>
    public void webViewCall(string msg)
    {
        Debug.Log("call webViewCall : " + msg);
        // Same close check as CallFromJS; only the exact string cmdWebClose closes the view.
        if (msg == "cmdWebClose") 
        {
            webViewClose(msg);
        }
    }
}
