using System;
using System.Globalization;
using C1.Win.Ribbon;

namespace C1.Win.Chart.Ribbon
{
    /// <summary>
    /// A ribbon text box that edits a double; an empty box applies NaN.
    /// </summary>
    internal class DoubleEditor : RibbonTextBox
    {
        Action<double> _changed;
        bool _setting;

        public DoubleEditor(string label, Action<double> changed)
        {
            Label = label;
            _changed = changed;
            TextChanged += (s, e) =>
            {
                double val;
                if (_setting)
                    return;
                if (string.IsNullOrWhiteSpace(Text))
                    _changed(double.NaN);
                else if (double.TryParse(Text, NumberStyles.Float, CultureInfo.CurrentCulture, out val))
                    _changed(val);
            };
        }

        /// <summary>
        /// Shows the value without applying it.
        /// </summary>
        public void SetValue(double value)
        {
            _setting = true;
            Text = value.ToString("G6", CultureInfo.CurrentCulture);
            _setting = false;
        }
    }
}
