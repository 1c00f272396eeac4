/*
 * Modes a share dialog can use; AUTOMATIC is the zero default.
 */
namespace Facebook.Unity
{
    public enum ShareDialogMode
    {
        AUTOMATIC, NATIVE, WEB, FEED
    }
}
