/*
 * Builds the default theme of a numeric editor: the constructor creates its styles, gives them a
 * one-unit border and padding and a text, back and border colour for each state, and then makes
 * them the current theme.
 */
using System.Drawing;
using C1.Framework;
using C1.Win.Themes;

namespace C1.Win.Input.Styles
{
    /// <summary>
    /// The theme provider of a numeric editor: its <see cref="NumericEditStyles"/> with the text box look.
    /// </summary>
    internal class NumericEditStylesSource : BaseThemeProvider
    {
        public NumericEditStylesSource()
        {
            NumericEditStyles styles = new NumericEditStyles(this);
            styles.SetDefault(new Thickness(1), "Border");
            styles.SetDefault(new Thickness(1), "Padding");
            // Hover darkens the grey border of the default state, and the read-only and disabled
            // states use the control background instead of the window one.
            DefaultLooks.SetState(styles.Default, SystemColors.WindowText, SystemColors.Window, Color.FromArgb(122, 122, 122));
            DefaultLooks.SetState(styles.Hot, SystemColors.WindowText, SystemColors.Window, Color.FromArgb(23, 23, 23));
            DefaultLooks.SetState(styles.Focused, SystemColors.WindowText, SystemColors.Window, DefaultLooks.HotBorder);
            DefaultLooks.SetState(styles.Readonly, SystemColors.WindowText, SystemColors.Control, Color.FromArgb(122, 122, 122));
            DefaultLooks.SetState(styles.Disabled, SystemColors.GrayText, SystemColors.Control, DefaultLooks.DisabledBorder);
            CurrentTheme = styles;
        }
    }
}
