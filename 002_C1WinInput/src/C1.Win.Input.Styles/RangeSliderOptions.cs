using System.Drawing;
using C1.Framework;
using C1.Win.Themes;

namespace C1.Win.Input.Styles
{
    /// <summary>
    /// The look of a range slider thumb.
    /// </summary>
    public enum ThumbType
    {
        /// <summary>A rectangle filled with the thumb colours.</summary>
        Rectangle,
        /// <summary>A round thumb with a mark in its centre.</summary>
        Circle
    }

    /// <summary>
    /// The theme provider of a <see cref="C1RangeSlider"/>: its <see cref="RangeSliderStyles"/> with the default look.
    /// </summary>
    internal class RangeSliderOptions : BaseThemeProvider
    {
        public RangeSliderOptions()
        {
            RangeSliderStyles styles = new RangeSliderStyles(this);
            styles.Bar.SetDefault(4.0, "Thickness");
            DefaultLooks.SetState(styles.Bar.Default, SystemColors.ControlText, DefaultLooks.Back, DefaultLooks.Border);
            DefaultLooks.SetState(styles.Bar.Selected, SystemColors.ControlText, DefaultLooks.HotBorder, DefaultLooks.HotBorder);
            DefaultLooks.SetState(styles.Bar.Disabled, SystemColors.GrayText, DefaultLooks.DisabledBack, DefaultLooks.DisabledBorder);
            RangeSliderThumbStyle thumb = styles.Thumb;
            thumb.SetDefault(11, "Width");
            thumb.SetDefault(new Thickness(1), "Border");
            DefaultLooks.SetState(thumb.Default, Color.White, DefaultLooks.HotBorder, DefaultLooks.HotBorder);
            DefaultLooks.SetState(thumb.Hot, Color.White, Color.FromArgb(0, 102, 204), Color.FromArgb(0, 102, 204));
            DefaultLooks.SetState(thumb.Pressed, Color.White, DefaultLooks.PressedBorder, DefaultLooks.PressedBorder);
            DefaultLooks.SetState(thumb.HotPressed, Color.White, DefaultLooks.PressedBorder, DefaultLooks.PressedBorder);
            DefaultLooks.SetState(thumb.Disabled, Color.White, DefaultLooks.DisabledBorder, DefaultLooks.DisabledBorder);
            CurrentTheme = styles;
        }
    }
}
