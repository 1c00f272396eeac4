/// <summary>
/// Callbacks a web view raises on load start, finish, failure, close and call.
/// </summary>
public interface IWebViewCallback
{
    void onLoadStart(string url);

    void onLoadFinish(string url);

    void onLoadFail(string url);

    void webViewClose(string msg);

    void webViewCall(string msg);
}
