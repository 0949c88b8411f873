namespace C1.Win.Ribbon
{
    /// <summary>
    /// Specifies which sizes a ribbon item may take when its group shrinks.
    /// </summary>
    public enum SupportedGroupSizing
    {
        /// <summary>The item takes whatever size the group sizing gives it.</summary>
        Any = 0,
        /// <summary>The item always shows its large image.</summary>
        LargeImageOnly = 1,
        /// <summary>The item never shows its large image.</summary>
        ExceptLargeImageOnly = 2,
    }
}
