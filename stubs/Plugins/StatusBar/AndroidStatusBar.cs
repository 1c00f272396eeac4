// Stands in for the AndroidStatusBar plug-in (Android's status bar): it holds the values it is given.
public static class AndroidStatusBar
{
    public enum States
    {
        Visible,
        VisibleOverContent,
        Hidden
    }

    public static bool dimmed { get; set; }

    public static States statusBarState { get; set; }
}
