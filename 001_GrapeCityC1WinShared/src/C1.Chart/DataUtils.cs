using System;
using System.ComponentModel;
using System.Globalization;

namespace C1.Chart
{
    internal static class DataUtils
    {
        /// <summary>
        /// A value is valid when it is a finite number.
        /// </summary>
        public static bool IsValid(double value)
        {
            return !double.IsNaN(value) && !double.IsInfinity(value);
        }

        public static bool IsValid(double v1, double v2)
        {
            return IsValid(v1) && IsValid(v2);
        }

        public static DateTime FromOADate(double value)
        {
            return DateTime.FromOADate(value);
        }

        public static double ToOADate(DateTime value)
        {
            return value.ToOADate();
        }

        /// <summary>
        /// Converts a data value (number, date, numeric string) to double; NaN when it is not a number.
        /// </summary>
        public static double ToDouble(object value)
        {
            if (value == null || value is DBNull)
                return double.NaN;
            if (value is double)
                return (double)value;
            if (value is DateTime)
                return ((DateTime)value).ToOADate();
            if (value is DateTimeOffset)
                return ((DateTimeOffset)value).DateTime.ToOADate();
            if (value is TimeSpan)
                return ((TimeSpan)value).TotalDays;
            if (value is string)
            {
                double d;
                return double.TryParse((string)value, NumberStyles.Any, CultureInfo.CurrentCulture, out d) ? d : double.NaN;
            }
            if (value is IConvertible)
            {
                try
                {
                    return Convert.ToDouble(value, CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                    return double.NaN;
                }
            }
            return double.NaN;
        }

        /// <summary>
        /// Gets the value of a property path (names separated by dots) on an item.
        /// </summary>
        public static object GetValue(object item, string path)
        {
            if (item == null || string.IsNullOrEmpty(path))
                return null;
            foreach (var name in path.Split('.'))
            {
                if (item == null)
                    return null;
                var pd = TypeDescriptor.GetProperties(item).Find(name.Trim(), true);
                if (pd == null)
                    return null;
                item = pd.GetValue(item);
            }
            return item;
        }

        /// <summary>
        /// Splits a comma-separated list of bindings.
        /// </summary>
        public static string[] SplitBindings(string bindings)
        {
            if (string.IsNullOrEmpty(bindings))
                return new string[0];
            var parts = bindings.Split(',');
            for (int i = 0; i < parts.Length; i++)
                parts[i] = parts[i].Trim();
            return parts;
        }

        /// <summary>
        /// Gets the rectangle of the data of a series (x from Left to Right, y from Top to Bottom);
        /// points without x values are at 0..n-1. Empty when the series has no valid point.
        /// </summary>
        public static _Rect GetDataRect(ISeries series)
        {
            double[] ys = series.GetValues(0);
            double[] xs = series.GetValues(1);
            double minX = double.NaN, maxX = double.NaN, minY = double.NaN, maxY = double.NaN;
            for (int i = 0; ys != null && i < ys.Length; i++)
            {
                double x = xs != null && i < xs.Length ? xs[i] : i, y = ys[i];
                if (!IsValid(x, y))
                    continue;
                if (!(x >= minX)) minX = x;
                if (!(x <= maxX)) maxX = x;
                if (!(y >= minY)) minY = y;
                if (!(y <= maxY)) maxY = y;
            }
            if (double.IsNaN(minX))
                return _Rect.Empty;
            var rect = new _Rect(minX, minY, maxX - minX, maxY - minY);
            var custom = series.GetDataRect(rect);
            return custom.HasValue ? custom.Value : rect;
        }
    }
}
