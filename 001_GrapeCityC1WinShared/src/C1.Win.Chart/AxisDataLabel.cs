using System;
using System.Collections.Generic;
using System.ComponentModel;
using C1.Chart;
using C1.Win.Chart.Localization;

namespace C1.Win.Chart
{
    /// <summary>
    /// Specifies at which values an axis shows its labels.
    /// </summary>
    public enum DataLabelVisibility
    {
        /// <summary>
        /// Labels at every major unit of the axis.
        /// </summary>
        All,
        /// <summary>
        /// Labels only at the X values of the series data points (on the axis that shows X).
        /// </summary>
        Series
    }

    /// <summary>
    /// Represents the labels of an <see cref="Axis"/>.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class AxisDataLabel
    {
        readonly Axis _axis;
        DataLabelVisibility _labelsVisibility;
        bool _trimWhiteSpaces = true;

        internal AxisDataLabel(Axis axis)
        {
            _axis = axis;
        }

        /// <summary>
        /// Gets or sets at which values the axis shows labels.
        /// </summary>
        [DefaultValue(DataLabelVisibility.All)]
        [C1Description("AxisDataLabel.LabelsVisibility", "Gets or sets at which values the axis shows labels.")]
        public DataLabelVisibility LabelsVisibility
        {
            get { return _labelsVisibility; }
            set
            {
                if (_labelsVisibility != value)
                {
                    _labelsVisibility = value;
                    Redraw();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the leading and trailing blanks of the series labels are removed.
        /// </summary>
        [DefaultValue(true)]
        [C1Description("AxisDataLabel.TrimWhiteSpaces", "Gets or sets whether the blanks around the labels are removed.")]
        public bool TrimWhiteSpaces
        {
            get { return _trimWhiteSpaces; }
            set
            {
                if (_trimWhiteSpaces != value)
                {
                    _trimWhiteSpaces = value;
                    Redraw();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the axis labels are visible (the axis <see cref="Axis.Labels"/>).
        /// </summary>
        [DefaultValue(true)]
        [C1Description("AxisDataLabel.Visible", "Gets or sets whether the axis labels are visible.")]
        public bool Visible
        {
            get { return _axis.Labels; }
            set { _axis.Labels = value; }
        }

        void Redraw()
        {
            (_axis.Chart as FlexChart)?.Redraw();
        }

        // the labels at the values of the series data points, or null
        internal Dictionary<double, string> GetLabels()
        {
            var chart = _axis.Chart as FlexChart;
            if (_labelsVisibility != DataLabelVisibility.Series || chart == null)
                return null;
            // only the axis that shows the X values (AxisY in a bar chart) has series labels
            if ((_axis.AxisType == AxisType.X) == chart.IsRotated)
                return null;
            var xitems = chart.GetXItems();
            var labels = new Dictionary<double, string>();
            foreach (ISeries s in chart.Series)
            {
                var axis = _axis.AxisType == AxisType.X ? s.AxisX ?? chart.AxisX : s.AxisY ?? chart.AxisY;
                if (axis != _axis)
                    continue;
                var vals = s.GetValues(1);
                int n = vals != null ? vals.Length : xitems != null ? xitems.Count : s.GetValues(0)?.Length ?? 0;
                for (int i = 0; i < n; i++)
                {
                    double v = vals != null ? vals[i] : i;
                    if (double.IsNaN(v) || labels.ContainsKey(v))
                        continue;
                    string text = vals == null && xitems != null && i < xitems.Count ? Convert.ToString(xitems[i]) : ((IAxis)_axis).FormatValue(v);
                    labels.Add(v, _trimWhiteSpaces && text != null ? text.Trim() : text);
                }
            }
            return labels.Count > 0 ? labels : null;
        }
    }
}
