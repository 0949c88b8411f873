using System.Drawing;
using C1.Framework;
using C1.Win.Themes;

namespace C1.Win.Input.Styles
{
    /// <summary>
    /// The theme provider of a split button: its <see cref="SplitButtonStyles"/> with the look of a button and of a menu.
    /// </summary>
    internal class SplitButtonElement : BaseThemeProvider
    {
        public SplitButtonElement()
        {
            SplitButtonStyles styles = new SplitButtonStyles(this);
            styles.SetDefault(new Thickness(1), "Border");
            DefaultLooks.SetButtonLook(styles.Default, styles.Hot, styles.Pressed, styles.HotPressed, styles.Disabled);
            styles.DropDown.BackColor = SystemColors.Window;
            styles.DropDown.BorderColor = DefaultLooks.Border;
            styles.Item.Default.ForeColor = SystemColors.ControlText;
            styles.Item.Hot.BackColor = DefaultLooks.HotBack;
            styles.Item.Disabled.ForeColor = SystemColors.GrayText;
            CurrentTheme = styles;
        }
    }
}
