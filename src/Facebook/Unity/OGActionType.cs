namespace Facebook.Unity
{
    /// <summary>
    /// Open Graph action type
    /// </summary>
    public enum OGActionType
    {
        /// <summary>
        /// Social Publisher Actions
        /// </summary>
        SEND, ASKFOR, TURN
    }
}
