namespace C1.Framework
{
    /// <summary>
    /// Says whether an icon is drawn as a monochrome shape in the foreground colour of its style.
    /// </summary>
    /// <remarks>
    /// Set on an icon element: <see cref="True"/> draws every icon monochrome unless the icon itself says
    /// <see cref="False"/>; <see cref="Partial"/> draws monochrome only the icons that also say Partial, where the
    /// theme asks for it (dark themes).
    /// </remarks>
    public enum ShowAsMonochrome
    {
        /// <summary>The icon keeps its colours.</summary>
        False,
        /// <summary>The icon is drawn monochrome.</summary>
        True,
        /// <summary>The icon is drawn monochrome where the theme asks for it.</summary>
        Partial
    }
}
