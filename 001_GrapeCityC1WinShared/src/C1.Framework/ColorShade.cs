using System;
using System.Drawing;

namespace C1.Framework
{
    /// <summary>
    /// A colour as hue, saturation and lightness, to make lighter or darker shades of it (as a colour palette does).
    /// </summary>
    public struct ColorShade
    {
        private readonly float _hue, _saturation, _lightness;
        private readonly int _alpha;

        /// <summary>Creates the shade of a colour.</summary>
        public ColorShade(Color color)
        {
            _hue = color.GetHue();
            _saturation = color.GetSaturation();
            _lightness = color.GetBrightness();
            _alpha = color.A;
        }

        private ColorShade(float hue, float saturation, float lightness, int alpha)
        {
            _hue = hue;
            _saturation = saturation;
            _lightness = lightness;
            _alpha = alpha;
        }

        /// <summary>Gets the lightness level from 0 (black) to 255 (white), by which a palette sorts its colours.</summary>
        public int Hue => (int)Math.Round(_lightness * 255);

        /// <summary>Returns the shade <paramref name="percent"/> % of the way to white (positive) or to black (negative).</summary>
        public ColorShade ChangeLightness(int percent)
        {
            float k = Math.Max(-100, Math.Min(100, percent)) / 100f;
            float l = k >= 0 ? _lightness + (1 - _lightness) * k : _lightness * (1 + k);
            return new ColorShade(_hue, _saturation, l, _alpha);
        }

        /// <summary>Gets the colour of the shade.</summary>
        public Color ToColor()
        {
            float c = (1 - Math.Abs(2 * _lightness - 1)) * _saturation, h = _hue / 60f;
            float x = c * (1 - Math.Abs(h % 2 - 1)), m = _lightness - c / 2;
            float r = 0, g = 0, b = 0;
            switch ((int)h % 6)
            {
                case 0: r = c; g = x; break;
                case 1: r = x; g = c; break;
                case 2: g = c; b = x; break;
                case 3: g = x; b = c; break;
                case 4: r = x; b = c; break;
                default: r = c; b = x; break;
            }
            return Color.FromArgb(_alpha, To255(r + m), To255(g + m), To255(b + m));
        }

        private static int To255(float v) => Math.Max(0, Math.Min(255, (int)Math.Round(v * 255)));
    }
}
