/*
 * Finds each brace placeholder in a template with a regular expression and replaces it with a
 * value looked up by GetValue. Lookup order is values set through the indexer, then the built-in
 * keys, then a dotted property path on the hit data item. A value that resolves to null prints as
 * empty text.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace C1.Chart
{
    /// <summary>
    /// Fills a template such as "{seriesName}: {y:n2}" with the values of a hit test result.
    /// Keys: x, y, seriesName, pointIndex, value, name, extra values set through the indexer,
    /// else a property of the data item.
    /// </summary>
    internal class HitTestFormatter
    {
        /// <summary>
        /// Group 1 is the key and group 2 is the optional format after the first colon, so "{y:n2}"
        /// gives key "y" and format "n2".
        /// </summary>
        static readonly Regex _keys = new Regex(@"\{([^{}:]+)(?::([^{}]*))?\}");
        HitTestInfo _hti;
        Dictionary<string, object> _values = new Dictionary<string, object>();

        public HitTestFormatter(HitTestInfo hti)
        {
            _hti = hti;
        }

        public object this[string key]
        {
            get { return _values.ContainsKey(key) ? _values[key] : null; }
            // Setting a key, even to null, hides the built-in key of the same name, because
            // GetValue checks these values first.
            set { _values[key] = value; }
        }

        public string FormatTemplate(string template)
        {
            if (string.IsNullOrEmpty(template))
                return template;
            return _keys.Replace(template, m =>
            {
                string key = m.Groups[1].Value.Trim();
                string fmt = m.Groups[2].Success ? m.Groups[2].Value : null;
                // With a format, the raw number is passed so the format can apply. Without one,
                // the preformatted text is used when it is set.
                object value = GetValue(key, fmt != null);
                if (value == null)
                    return string.Empty;
                return fmt != null ? string.Format("{0:" + fmt + "}", value) : value.ToString();
            });
        }

        object GetValue(string key, bool raw)
        {
            object value;
            if (_values.TryGetValue(key, out value))
                return value;
            switch (key)
            {
                case "x":
                    return raw ? _hti.X : _hti._xfmt ?? _hti.X;
                case "y":
                case "value":
                    return raw ? _hti.Y : _hti._yfmt ?? _hti.Y;
                case "seriesName":
                    return _hti.Series != null ? _hti.Series.Name : null;
                case "pointIndex":
                    return _hti.PointIndex;
                case "name":
                    var pie = _hti.Chart as IPieChart;
                    var names = pie != null ? pie.GetNames() : null;
                    if (names != null && _hti.PointIndex >= 0 && _hti.PointIndex < names.Length)
                        return names[_hti.PointIndex];
                    // When the chart is not a pie, or the point index lies outside the names, the
                    // raw X value is used.
                    return _hti.X;
            }
            return DataUtils.GetValue(_hti.Item, key);
        }
    }
}
