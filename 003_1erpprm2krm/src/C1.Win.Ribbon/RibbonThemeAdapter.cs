using System.Collections;
using System.Drawing;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// A theme given to the ribbon's ThemeChanged, read as the input controls read one: a dictionary of values by
    /// their path (for example "C1Ribbon365\Form\Miscellaneous\WatermarkImage").
    /// </summary>
    internal class RibbonThemeAdapter
    {
        private readonly IDictionary _values;

        internal RibbonThemeAdapter(object theme)
        {
            _values = theme as IDictionary;
        }

        /// <summary>Gets whether the theme has a value at the path.</summary>
        internal bool HasValue(string key) => _values != null && _values.Contains(key) && _values[key] != null;

        /// <summary>Gets the value at the path, or null.</summary>
        internal object GetValue(string key) => HasValue(key) ? _values[key] : null;

        /// <summary>Gets the image at the path, or null.</summary>
        internal Image GetImage(string key) => GetValue(key) as Image;
    }
}
