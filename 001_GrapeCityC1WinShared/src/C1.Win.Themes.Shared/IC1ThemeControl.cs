namespace C1.Win.Themes.Shared
{
    /// <summary>
    /// A control that takes its look from a theme.
    /// </summary>
    public interface IC1ThemeControl
    {
        /// <summary>
        /// Applies the theme to the control; null resets the control's own look.
        /// </summary>
        void ThemeChanged(object theme);
    }
}
