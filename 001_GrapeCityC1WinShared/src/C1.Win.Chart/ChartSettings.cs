/*
 * Reads typed values from a theme object used as a dictionary keyed by path. Each getter returns
 * the caller's default when the theme is not a dictionary, the key is absent, or the value cannot
 * be read as the wanted type, so callers can pass their current values as defaults.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.Chart
{
    /// <summary>
    /// Reads chart settings from a theme: a dictionary of values keyed by path
    /// (e.g. "C1RangeSlider\Thumb\CornerRadius").
    /// </summary>
    internal class ChartSettings
    {
        IDictionary _values;

        public ChartSettings(object theme)
        {
            // A theme that is not an IDictionary leaves _values null, so every lookup yields the
            // default.
            _values = theme as IDictionary;
        }

        object Get(string key)
        {
            return _values != null && _values.Contains(key) ? _values[key] : null;
        }

        public Color GetColor(string key, Color defaultValue)
        {
            object v = Get(key);
            if (v is Color)
                return (Color)v;
            // An int is taken as a packed ARGB value.
            if (v is int)
                return Color.FromArgb((int)v);
            if (v is string)
            {
                // A string that FromHtml rejects throws here, is swallowed, and falls through to
                // the default.
                try
                {
                    return ColorTranslator.FromHtml((string)v);
                }
                catch (Exception)
                {
                }
            }
            return defaultValue;
        }

        public int GetInt(string key, int defaultValue)
        {
            object v = Get(key);
            int i;
            if (v is int)
                return (int)v;
            // Other values, such as the string "4", are parsed from their text.
            if (v != null && int.TryParse(v.ToString(), out i))
                return i;
            return defaultValue;
        }

        public Padding GetThickness(string key, Padding defaultValue)
        {
            object v = Get(key);
            if (v is Padding)
                return (Padding)v;
            // One int gives the same thickness on all four sides, so 3 becomes Padding(3).
            if (v is int)
                return new Padding((int)v);
            return defaultValue;
        }
    }
}
