/*
 * Builds the default theme styles of the button, check box, radio button and label controls. Each
 * provider constructor creates its styles object with itself as owner, fills in default values
 * through the DefaultLooks helpers, and only then assigns the styles to CurrentTheme. DefaultLooks
 * holds the shared state colours, and all its look methods end in SetState, which writes the
 * ForeColor, BackColor and BorderColor defaults of one state. The check box and radio button
 * providers share SetCheckLook, so both get the same glyph and toggle-button colours.
 */
using System.Drawing;
using C1.Framework;
using C1.Win.Themes;

namespace C1.Win.Input.Styles
{
    /// <summary>
    /// The theme provider of a <see cref="C1Button"/>: its <see cref="ButtonStyles"/> with the default look.
    /// </summary>
    internal class ButtonControlOptions : BaseThemeProvider
    {
        public ButtonControlOptions()
        {
            ButtonStyles styles = new ButtonStyles(this);
            styles.SetDefault(new Thickness(1), "Border");
            // The plain button look takes every colour from the shared DefaultLooks fields.
            DefaultLooks.SetButtonLook(styles.Default, styles.Hot, styles.Pressed, styles.HotPressed, styles.Disabled);
            // Accent uses white text and its own backs, but its hot and pressed borders still come
            // from HotBorder and PressedBorder. For example, Accent Hot gets back (0, 102, 204)
            // and border (0, 120, 215).
            DefaultLooks.SetButtonLook(styles.Accent, Color.White, Color.FromArgb(0, 120, 215), Color.FromArgb(0, 84, 153), Color.FromArgb(0, 102, 204), Color.FromArgb(0, 84, 153));
            // Subtle has a transparent back and border by default, so only hover and press show a
            // fill.
            DefaultLooks.SetButtonLook(styles.Subtle, SystemColors.ControlText, Color.Transparent, Color.Transparent, Color.FromArgb(229, 241, 251), Color.FromArgb(204, 228, 247));
            CurrentTheme = styles;
        }
    }

    /// <summary>
    /// The default colours of the input controls (the look of the standard Windows controls).
    /// </summary>
    internal static class DefaultLooks
    {
        /// <summary>
        /// Each state has a back and border pair. The hot-pressed state reuses the pressed pair, so
        /// no separate field is needed for it.
        /// </summary>
        public static readonly Color Back = Color.FromArgb(225, 225, 225), Border = Color.FromArgb(173, 173, 173);
        public static readonly Color HotBack = Color.FromArgb(229, 241, 251), HotBorder = Color.FromArgb(0, 120, 215);
        public static readonly Color PressedBack = Color.FromArgb(204, 228, 247), PressedBorder = Color.FromArgb(0, 84, 153);
        public static readonly Color DisabledBack = Color.FromArgb(204, 204, 204), DisabledBorder = Color.FromArgb(191, 191, 191);

        /// <summary>
        /// Fills the five state objects of one style group. Every state except disabled uses
        /// ControlText, and disabled uses GrayText.
        /// </summary>
        public static void SetButtonLook(StateElementStyle normal, StateElementStyle hot, StateElementStyle pressed, StateElementStyle hotPressed, StateElementStyle disabled)
        {
            SetState(normal, SystemColors.ControlText, Back, Border);
            SetState(hot, SystemColors.ControlText, HotBack, HotBorder);
            SetState(pressed, SystemColors.ControlText, PressedBack, PressedBorder);
            SetState(hotPressed, SystemColors.ControlText, PressedBack, PressedBorder);
            SetState(disabled, SystemColors.GrayText, DisabledBack, DisabledBorder);
        }

        /// <summary>
        /// Only the default state takes the border argument. The hot, pressed and hot-pressed
        /// states keep the shared borders, and the disabled state ignores all five colour
        /// arguments.
        /// </summary>
        public static void SetButtonLook(ButtonStyle style, Color fore, Color back, Color border, Color hotBack, Color pressedBack)
        {
            SetState(style.Default, fore, back, border);
            SetState(style.Hot, fore, hotBack, HotBorder);
            SetState(style.Pressed, fore, pressedBack, PressedBorder);
            SetState(style.HotPressed, fore, pressedBack, PressedBorder);
            SetState(style.Disabled, SystemColors.GrayText, DisabledBack, DisabledBorder);
        }

        /// <summary>
        /// Gives both the glyph look (Normal) and the toggle-button look (Button) their defaults.
        /// </summary>
        public static void SetCheckLook(CheckBoxBaseStyles styles)
        {
            styles.SetDefault(new Thickness(0), "Padding");
            styles.Button.SetDefault(new Thickness(1), "Border");
            SetButtonLook(styles.Button.Default, styles.Button.Hot, styles.Button.Pressed, styles.Button.HotPressed, styles.Button.Disabled);
            styles.Normal.Text.Default.SetDefault(SystemColors.ControlText, "ForeColor");
            styles.Normal.Text.Disabled.SetDefault(SystemColors.GrayText, "ForeColor");
            // A checked glyph is drawn in white on a blue fill whose border matches its back. An
            // unchecked glyph uses the window background and a dark border.
            CheckBoxGlyphItemStyle on = styles.Normal.Glyph.Checked, off = styles.Normal.Glyph.Unchecked;
            SetState(on.Default, Color.White, HotBorder, HotBorder);
            SetState(on.Hot, Color.White, Color.FromArgb(0, 102, 204), Color.FromArgb(0, 102, 204));
            SetState(on.Pressed, Color.White, PressedBorder, PressedBorder);
            SetState(on.HotPressed, Color.White, PressedBorder, PressedBorder);
            SetState(on.Disabled, Color.White, DisabledBorder, DisabledBorder);
            SetState(off.Default, SystemColors.ControlText, SystemColors.Window, Color.FromArgb(51, 51, 51));
            SetState(off.Hot, SystemColors.ControlText, SystemColors.Window, HotBorder);
            SetState(off.Pressed, SystemColors.ControlText, PressedBack, PressedBorder);
            SetState(off.HotPressed, SystemColors.ControlText, PressedBack, PressedBorder);
            SetState(off.Disabled, SystemColors.GrayText, SystemColors.Window, DisabledBorder);
        }

        /// <summary>
        /// Colours are stored as defaults under string property names.
        /// </summary>
        public static void SetState(StateElementBaseStyle state, Color fore, Color back, Color border)
        {
            state.SetDefault(fore, "ForeColor");
            state.SetDefault(back, "BackColor");
            state.SetDefault(border, "BorderColor");
        }
    }
}

namespace C1.Win.Input.Styles
{
    /// <summary>
    /// The theme provider of a <see cref="C1CheckBox"/>.
    /// </summary>
    internal class CheckBoxControlOptions : BaseThemeProvider
    {
        public CheckBoxControlOptions()
        {
            // The check box styles get the same look as the radio button styles built by
            // ButtonBaseOptions.
            CheckBoxStyles styles = new CheckBoxStyles(this);
            DefaultLooks.SetCheckLook(styles);
            CurrentTheme = styles;
        }
    }

    /// <summary>
    /// The theme provider of a <see cref="C1RadioButton"/>.
    /// </summary>
    internal class ButtonBaseOptions : BaseThemeProvider
    {
        public ButtonBaseOptions()
        {
            // Builds radio button styles with the shared check look.
            RadioButtonStyles styles = new RadioButtonStyles(this);
            DefaultLooks.SetCheckLook(styles);
            CurrentTheme = styles;
        }
    }
}

namespace C1.Win.Input
{
    using C1.Win.Input.Styles;

    /// <summary>
    /// The theme provider of a <see cref="C1Label"/>.
    /// </summary>
    internal class LabelRenderer : BaseThemeProvider
    {
        public LabelRenderer()
        {
            LabelStyles styles = new LabelStyles(this);
            // A label has no padding and sets only text colours, with GrayText when disabled.
            styles.SetDefault(new Thickness(0), "Padding");
            styles.Default.SetDefault(SystemColors.ControlText, "ForeColor");
            styles.Disabled.SetDefault(SystemColors.GrayText, "ForeColor");
            CurrentTheme = styles;
        }
    }
}
