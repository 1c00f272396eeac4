// Stands in for the StatusBar plug-in (the phone's status and navigation bars): it holds the states it is given.
public static class StatusBar
{
    public enum States
    {
        Visible,
        VisibleOverContent,
        Hidden
    }

    public static States statusBarState { get; set; }

    public static States navigationBarState { get; set; }
}
