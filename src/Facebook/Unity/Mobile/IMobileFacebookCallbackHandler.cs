/*
 * Adds mobile-only completion callbacks for app invite, deferred app link and token refresh, each
 * taking a message string.
 */
using Facebook.Unity;
namespace Facebook.Unity.Mobile
{
    internal interface IMobileFacebookCallbackHandler : IFacebookCallbackHandler
    {
        void OnAppInviteComplete(string message);

        void OnFetchDeferredAppLinkComplete(string message);

        void OnRefreshCurrentAccessTokenComplete(string message);
    }
}
