/*
 * Logs each web view load event and dispatches messages from the page. "cmdWebClose" routes to
 * webViewClose, which calls DestroyObject on depositURL.Instance, and every other message is
 * ignored.
 */
using UnityEngine;

class WebViewCallbackTest : IWebViewCallback {
    public void onLoadStart(string url) {
        Debug.Log("call onLoadStart : " + url);
    }

    public void onLoadFinish(string url) {
        Debug.Log("call onLoadFinish : " + url);
    }

    public void onLoadFail(string url) {
        Debug.Log("call onLoadFail : " + url);
    }

    public void webViewClose(string msg) {
        Debug.Log("do webViewClose");
		depositURL.Instance.DestroyObject ();
    }

    public void webViewCall(string msg) {
        Debug.Log("call webViewCall : " + msg);
        switch (msg) {
            case "cmdWebClose":
                // 關閉,
                webViewClose(msg);
                break;
			default:
				break;
        }
    }
}
