using System.Drawing;
using C1.Framework;
using C1.Win.Themes;

namespace C1.Win.Input.Styles
{
    /// <summary>
    /// Whether the selected item of a drop-down list is highlighted.
    /// </summary>
    public enum SelectionView
    {
        /// <summary>The selected item is highlighted.</summary>
        Default,
        /// <summary>No highlight.</summary>
        None
    }

    /// <summary>
    /// The theme provider of a combo box: its <see cref="ComboBoxStyles"/> with the text box look.
    /// </summary>
    internal class ComboBoxStylesSource : BaseThemeProvider
    {
        public ComboBoxStylesSource()
        {
            ComboBoxStyles styles = DropDownEditorSettings.SetLook(new ComboBoxStyles(this));
            styles.DropDown.BackColor = SystemColors.Window;
            styles.DropDown.BorderColor = DefaultLooks.Border;
            styles.Item.Hot.BackColor = DefaultLooks.HotBack;
            CurrentTheme = styles;
        }
    }
}

namespace C1.Win.Input
{
    using C1.Win.Input.Styles;

    /// <summary>
    /// The theme provider of a drop-down control: its <see cref="DropDownControlStyles"/> with the text box look.
    /// </summary>
    internal class DropDownEditorSettings : BaseThemeProvider
    {
        public DropDownEditorSettings()
        {
            CurrentTheme = SetLook(new DropDownControlStyles(this));
        }

        internal static T SetLook<T>(T styles) where T : TextBoxStyles
        {
            styles.SetDefault(new Thickness(1), "Border");
            styles.SetDefault(new Thickness(1), "Padding");
            DefaultLooks.SetState(styles.Default, SystemColors.WindowText, SystemColors.Window, Color.FromArgb(122, 122, 122));
            DefaultLooks.SetState(styles.Hot, SystemColors.WindowText, SystemColors.Window, Color.FromArgb(23, 23, 23));
            DefaultLooks.SetState(styles.Focused, SystemColors.WindowText, SystemColors.Window, DefaultLooks.HotBorder);
            DefaultLooks.SetState(styles.Readonly, SystemColors.WindowText, SystemColors.Control, Color.FromArgb(122, 122, 122));
            DefaultLooks.SetState(styles.Disabled, SystemColors.GrayText, SystemColors.Control, DefaultLooks.DisabledBorder);
            return styles;
        }
    }
}
