/*
 * Builds the default text box theme at construction and makes it the current theme. The theme sets
 * a one-pixel border and padding and red for marking empty input. It then gives the text,
 * background and border colours for each state and the look of the buttons.
 */
using System.Drawing;
using C1.Framework;
using C1.Win.Input.Styles;
using C1.Win.Themes;

namespace C1.Win.Input
{
    /// <summary>
    /// The theme provider of <see cref="C1TextBox"/> and <see cref="C1MaskedTextBox"/>: their
    /// <see cref="TextBoxStyles"/> with the look of the standard Windows text box.
    /// </summary>
    internal class MaskedTextBoxRenderer : BaseThemeProvider
    {
        public MaskedTextBoxRenderer()
        {
            TextBoxStyles styles = new TextBoxStyles(this);
            // Each property is named by a string, so renaming a style property means changing
            // these strings too.
            styles.SetDefault(new Thickness(1), "Border");
            styles.SetDefault(new Thickness(1), "Padding");
            styles.SetDefault(Color.Red, "MarkEmptyColor");
            // The arguments are text, background and border colour; the resting border is mid-grey
            // and the hot border is darker.
            DefaultLooks.SetState(styles.Default, SystemColors.WindowText, SystemColors.Window, Color.FromArgb(122, 122, 122));
            DefaultLooks.SetState(styles.Hot, SystemColors.WindowText, SystemColors.Window, Color.FromArgb(23, 23, 23));
            DefaultLooks.SetState(styles.Focused, SystemColors.WindowText, SystemColors.Window, DefaultLooks.HotBorder);
            // Read-only keeps the normal text but takes the Control background; disabled also
            // greys the text.
            DefaultLooks.SetState(styles.Readonly, SystemColors.WindowText, SystemColors.Control, Color.FromArgb(122, 122, 122));
            DefaultLooks.SetState(styles.Disabled, SystemColors.GrayText, SystemColors.Control, DefaultLooks.DisabledBorder);
            // The button states are passed in the order default, hot, pressed, hot-pressed,
            // disabled.
            DefaultLooks.SetButtonLook(styles.Button.Default, styles.Button.Hot, styles.Button.Pressed, styles.Button.HotPressed, styles.Button.Disabled);
            // This is assigned last, after every default and state has been filled in.
            CurrentTheme = styles;
        }
    }
}
