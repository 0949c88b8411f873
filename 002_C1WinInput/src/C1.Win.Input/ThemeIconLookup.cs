using System.Collections;

namespace C1.Win.Input
{
    /// <summary>
    /// Reads the icons of a theme given to a control's ThemeChanged: a theme is a dictionary of values by their path
    /// (for example "C1Input\C1CheckBox\CheckedIcon").
    /// </summary>
    internal class ThemeIconLookup
    {
        private readonly IDictionary _values;

        public ThemeIconLookup(object theme)
        {
            _values = theme as IDictionary;
        }

        /// <summary>Gets whether the theme has a value at the path.</summary>
        public bool HasValue(string key) => _values != null && _values.Contains(key) && _values[key] != null;

        /// <summary>Gets the icon at the path, or null.</summary>
        public object GetC1Icon(string key) => HasValue(key) ? _values[key] as C1.Framework.C1Icon : null;
    }
}
