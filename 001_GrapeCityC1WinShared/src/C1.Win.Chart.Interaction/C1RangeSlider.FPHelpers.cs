/*
 * Applies a theme object to the bar and thumb styles, or restores fixed defaults when the theme is
 * null. Each setting is read from a ChartSettings built over the theme. The key is made from the
 * path constants in the main class file plus a state node and a property name. A missing color
 * yields Color.Empty, which most style getters turn into a system color. When the theme has no
 * selected-area color, one is derived from the bar color through IsLightColor and
 * ChangeColorBrightness.
 */
using C1.Win.Chart;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace C1.Win.Chart.Interaction
{
    partial class C1RangeSlider
    {
        #region Theme
        private static readonly object EVENT_VisualStyleChanged = new object();

        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void ThemeChanged(object theme)
        {
            if (theme == null)
            {
                ResetTheme();
                return;
            }

            ChartSettings vst = new ChartSettings(theme);

            // INFO: Bar style colours

            _rangeSliderStyle.BarStyle.BackColor = vst.GetColor($"{_barTheme}{_normalNode}BackColor", Color.Empty);
            _rangeSliderStyle.BarStyle.BorderColor = vst.GetColor($"{_barTheme}{_normalNode}BorderColor", Color.Empty);
            _rangeSliderStyle.BarStyle.SelectedAreaColor = vst.GetColor($"{_barTheme}{_hotNode}AreaColor", Color.Empty);
            // Example: a bar color of (240,240,240) counts as light, so each channel is scaled by
            // 0.8 to give (192,192,192). A dark (40,40,40) is moved toward white instead: 255 -
            // 215*0.8 = 83.
            if (_rangeSliderStyle.BarStyle.SelectedAreaColor.IsEmpty)
            {
                _rangeSliderStyle.BarStyle.SelectedAreaColor = IsLightColor(_rangeSliderStyle.BarStyle.BackColor) ? ChangeColorBrightness(_rangeSliderStyle.BarStyle.BackColor, -0.8f) : ChangeColorBrightness(_rangeSliderStyle.BarStyle.BackColor, 0.8f);
            }
            // A fully opaque selected-area color is made half transparent (alpha 128), so the bar
            // drawn under it stays visible.
            if (_rangeSliderStyle.BarStyle.SelectedAreaColor.A == 255)
            {
                _rangeSliderStyle.BarStyle.SelectedAreaColor = Color.FromArgb(128, _rangeSliderStyle.BarStyle.SelectedAreaColor);
            }

            _rangeSliderStyle.BarStyle.DisabledBackColor = vst.GetColor($"{_barTheme}{_disabledNode}BackColor", Color.Empty);
            _rangeSliderStyle.BarStyle.DisabledBorderColor = vst.GetColor($"{_barTheme}{_disabledNode}BorderColor", Color.Empty);

            // INFO: Thumb style colours
            _rangeSliderStyle.ThumbStyle.CornerRadius = vst.GetInt($"{_thumbTheme}CornerRadius", 0);
            _rangeSliderStyle.ThumbStyle.Padding = vst.GetThickness($"{_thumbTheme}Padding", Padding.Empty);

            _rangeSliderStyle.ThumbStyle.BackColor = vst.GetColor($"{_thumbTheme}{_normalNode}BackColor", Color.Empty);
            _rangeSliderStyle.ThumbStyle.BorderColor = vst.GetColor($"{_thumbTheme}{_normalNode}BorderColor", Color.Empty);

            _rangeSliderStyle.ThumbStyle.HotBackColor = vst.GetColor($"{_thumbTheme}{_hotNode}BackColor", Color.Empty);
            _rangeSliderStyle.ThumbStyle.HotBorderColor = vst.GetColor($"{_thumbTheme}{_hotNode}BorderColor", Color.Empty);

            _rangeSliderStyle.ThumbStyle.PressedBackColor = vst.GetColor($"{_thumbTheme}{_pressedNode}BackColor", Color.Empty);
            _rangeSliderStyle.ThumbStyle.PressedBorderColor = vst.GetColor($"{_thumbTheme}{_pressedNode}BorderColor", Color.Empty);

            _rangeSliderStyle.ThumbStyle.DisabledBackColor = vst.GetColor($"{_thumbTheme}{_disabledNode}BackColor", Color.Empty);
            _rangeSliderStyle.ThumbStyle.DisabledBorderColor = vst.GetColor($"{_thumbTheme}{_disabledNode}BorderColor", Color.Empty);
        }

        /// <summary>
        /// Weighs R, G and B into a perceived brightness and passes when that brightness is above
        /// half of 255. Example: (240,240,240) gives 1 - 240/255 ≈ 0.06, which is under 0.5, so the
        /// color counts as light.
        /// </summary>
        private bool IsLightColor(Color color)
        {
            return ((1 - (0.299 * color.R + 0.587 * color.G + 0.114 * color.B) / 255) < 0.5);
        }

        /// <summary>
        /// Sets theme-driven colors back to Color.Empty or fixed grays. Empty makes the style
        /// getters fall back to system colors.
        /// </summary>
        private void ResetTheme()
        {
            ResetBackColor();
            _rangeSliderStyle.ThumbStyle.CornerRadius = 0;
            _rangeSliderStyle.BarStyle.BackColor = Color.Empty;
            _rangeSliderStyle.BarStyle.BorderColor = Color.Empty;
            _rangeSliderStyle.BarStyle.DisabledBorderColor = Color.Empty;
            _rangeSliderStyle.BarStyle.SelectedAreaColor = SystemColors.ControlDark;

            _rangeSliderStyle.ThumbStyle.BackColor = Color.LightGray;
            _rangeSliderStyle.ThumbStyle.BorderColor = Color.Gray;

            _rangeSliderStyle.ThumbStyle.HotBackColor = Color.LightGray;
            _rangeSliderStyle.ThumbStyle.HotBorderColor = Color.Gray;

            _rangeSliderStyle.ThumbStyle.PressedBackColor = Color.LightGray;
            _rangeSliderStyle.ThumbStyle.PressedBorderColor = Color.Gray;

            _rangeSliderStyle.ThumbStyle.DisabledBackColor = Color.Empty;
            _rangeSliderStyle.ThumbStyle.DisabledBorderColor = Color.Empty;

            _rangeSliderStyle.ThumbStyle.Padding = System.Windows.Forms.Padding.Empty;
        }

        /// <summary>
        /// A negative factor darkens by multiplying each channel by the factor's magnitude. A
        /// positive factor lightens by keeping that fraction of each channel's distance from 255.
        /// Alpha is kept, and channel values are truncated to int.
        /// </summary>
        private Color ChangeColorBrightness(Color color, float percOfDefault)
        {
            float r = color.R;
            float g = color.G;
            float b = color.B;

            if (percOfDefault < 0)
            {
                float change = -1 * percOfDefault;
                r = r * change;
                g = g * change;
                b = b * change;
            }
            else
            {
                r = 255 - ((255 - r) * percOfDefault);
                g = 255 - ((255 - g) * percOfDefault);
                b = 255 - ((255 - b) * percOfDefault);
            }

            return Color.FromArgb(color.A, (int)r, (int)g, (int)b);
        }
        #endregion
    }
}
