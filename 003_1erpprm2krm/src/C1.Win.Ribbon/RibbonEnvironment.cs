namespace C1.Win.Ribbon
{
    /// <summary>
    /// Settings of the ribbon controls that hold for the whole application.
    /// </summary>
    internal static class RibbonEnvironment
    {
        /// <summary>
        /// Gets or sets whether a status bar shows its tooltips in a window of its own (while none of its popups is
        /// open) instead of the tooltip its form shares; off by default.
        /// </summary>
        internal static bool StandaloneTooltips { get; set; }
    }
}
