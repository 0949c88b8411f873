namespace C1.Win.Accessibility
{
    /// <summary>
    /// Constants of the UI Automation core API.
    /// </summary>
    internal static class UiaCoreProviderApi
    {
        /// <summary>The object id a window is asked for its UI Automation provider with (lParam of WM_GETOBJECT).</summary>
        public const int UiaRootObjectId = -25;
    }

    /// <summary>
    /// Windows message constants.
    /// </summary>
    internal static class WinConstants
    {
        public const int WM_GETOBJECT = 0x003D;
    }
}
