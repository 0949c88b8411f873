/*
 * Describes what a chart hit test found at a point: the chart, the point, the element, the series,
 * the point index and the distance. Item, X, Y and their formatted strings are computed on first
 * read from the series values or the pie values, and a non-null result is then cached. SetData or
 * SetDataPoint fills the series and index, so they must run before those getters are read. A value
 * cached earlier is not refreshed when they run later. For multi-pie charts, SetData splits a flat
 * point index into a group index and an index within that group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using C1.Win.Chart.Localization;

namespace C1.Chart
{
    /// <summary>
    /// Provides information about a chart element at a given location.
    /// </summary>
    public class HitTestInfo
    {
        #region ** fields

        IChartBase _chart;
        _Point _pt;
        ISeries _series;
        int _pointIndex;
        double _dist;
        object _item;
        object _x;
        /// <summary>
        /// Cached formatted x text. It stays null until a non-null value is found.
        /// </summary>
        string __xfmt;
        object _y;
        string __yfmt;

        ChartElement _chartElement = ChartElement.None;

        DataPoint _dataPoint;

        //multiple-pie
        int _igr;

        #endregion

        #region ** ctor

        internal HitTestInfo(IChartBase chart, _Point point, ChartElement element = ChartElement.None)
        {
            _chart = chart;
            _pt = point;
            _chartElement = element;
            // An index of -1 means no data point. Item, X and Y return null while it is negative,
            // and Distance stays NaN until it is set.
            _pointIndex = -1;
            _dist = double.NaN;
        }

        #endregion

        #region ** api

        internal IChartBase Chart
        {
            get { return _chart; }
        }

        internal _Point Point
        {
            get { return _pt; }
        }

        /// <summary>
        /// Gets the chart series at the specified coordinates.
        /// </summary>
        [C1Description("HitTestInfo.Series", "Gets the chart series at the specified coordinates.")]
        public ISeries Series
        {
            get { return _series; }
        }
        /// <summary>
        /// Gets the data point index at the specified coordinates.
        /// </summary>
        [C1Description("HitTestInfo.PointIndex", "Gets the data point index at the specified coordinates.")]
        public int PointIndex
        {
            get { return _pointIndex; }
        }

        /// <summary>
        /// Gets the chart element at the specified coordinates.
        /// </summary>
        [C1Description("HitTestInfo.ChartElement", "Gets the chart element at the specified coordinates.")]
        public ChartElement ChartElement
        {
            get { return _chartElement; }
            internal set { _chartElement = value; }
        }

        /// <summary>
        /// Gets the distance from the closest data point.
        /// </summary>
        [C1Description("HitTestInfo.Distance", "Gets the distance from the closest data point.")]
        public double Distance
        {
            get { return _dist; }
            internal set { _dist = value; }
        }

        /// <summary>
        /// Gets the data object that corresponds to the closest data point.
        /// </summary>
        [C1Description("HitTestInfo.Item", "Gets the data object that corresponds to the closest data point.")]
        public object Item
        {
            get
            {
                // Only a non-null item is cached, so a null result is looked up again on every
                // read. A series takes priority over a pie chart.
                if (_item == null)
                {
                    if (PointIndex >= 0)
                    {
                        if (Series != null)
                            _item = Series.GetItem(PointIndex);
                        else if (_chart is IPieChart)
                            _item = ((IPieChart)_chart).GetItem(PointIndex);
                    }
                }
                return _item;
            }
            internal set { _item = value; }
        }

        /// <summary>
        /// Gets the x-value of the closest data point.
        /// </summary>
        [C1Description("HitTestInfo.X", "Gets the x-value of the closest data point.")]
        public object X
        {
            get
            {
                // In _getValue, index 1 selects x-values and index 0 selects y-values.
                if (_x == null)
                    _x = _getValue(1, false);
                return _x;
            }
        }

        /// <summary>
        /// Gets the y-value of the closest data point.
        /// </summary>
        [C1Description("HitTestInfo.Y", "Gets the y-value of the closest data point.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object Y
        {
            get
            {
                if (_y == null)
                    _y = _getValue(0, false);
                return _y;
            }
            [EditorBrowsable(EditorBrowsableState.Never)]
            set
            {
                _y = value;
            }
        }

        /// <summary>
        /// Formats the values corresponding to the closest data point index using the format specified.
        /// </summary>
        /// <param name="s">
        /// </param>
        /// <returns>
        /// Formatted value
        /// </returns>
        public string Format(string s)
        {
            HitTestFormatter h = new HitTestFormatter(this);
            return h.FormatTemplate(s);
        }

        public IAxis Axis { get; internal set; }

        internal object _xfmt
        {
            get
            {
                // The formatted value goes through the axis formatter, and ToString turns it into
                // text. A null result is not cached and is computed again on the next read.
                if (__xfmt == null)
                {
                    object fx = _getValue(1, true);
                    if (fx != null)
                        __xfmt = fx.ToString();
                }
                return __xfmt;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object _yfmt
        {
            get
            {
                if (__yfmt == null)
                {
                    object fy = _getValue(0, true);
                    if (fy != null)
                        __yfmt = fy.ToString();
                }
                return __yfmt;
            }
            set
            {
                // A value that is not a string becomes null, so the next get recomputes the
                // formatted text.
                __yfmt = value as string;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public DataPoint DataPoint
        {
            get { return _dataPoint; }
        }

        #endregion

        #region ** internal
        internal void SetData(ISeries series, int pi = -1)
        {
            _series = series;
            //pie multiple, group
            IMultiPieChart mp = _chart.AsMultiPie();
            // The group size comes from the length of group 0's values. With 4 values per group, a
            // flat index of 9 gives GroupIndex 2 and point index 1. The split happens only when
            // there are at least two groups.
            if (mp != null && mp.NGroups > 1)
            {
                double[] vx = mp.GetValues(0);  //only xvalues supported
                if (vx != null)
                {
                    int n = vx.Length;
                    if (n > 0)
                    {
                        GroupIndex = pi / n;
                        pi = pi % n;
                    }
                }
            }

            _pointIndex = pi;
        }

        /// <summary>
        /// Takes the point index from the DataPoint. The series is replaced only on an IChart with
        /// an in-range series index; otherwise the previous series is kept.
        /// </summary>
        internal void SetDataPoint(DataPoint dataPoint)
        {
            _dataPoint = dataPoint;
            if (dataPoint != null)
            {
                _pointIndex = dataPoint.PointIndex;

                IChart chart = _chart as IChart;
                if (chart != null)
                {
                    int si = dataPoint.SeriesIndex;
                    if (si >= 0 && si < chart.Series.Count)
                        _series = chart.Series[si];
                }
            }
        }

        /// <summary>
        /// Pie charts are checked first and return the raw double even when a formatted value is
        /// requested. Multi-pie charts read the values of GroupIndex. Other charts read the series
        /// values at PointIndex. Dates become DateTime only when unformatted. When formatted is
        /// set, the double goes through an axis formatter instead.
        /// </summary>
        private object _getValue(int index, bool formatted)
        {
            IPieChart pc = _chart as IPieChart;
            if (pc != null)
            {
                IMultiPieChart mp = _chart.AsMultiPie();
                if (mp != null)
                {
                    object tag = null;
                    double[] v = mp.GetValues(GroupIndex);
                    if (v != null && PointIndex >= 0 && PointIndex < v.Length)
                        tag = v[PointIndex];
                    return tag;
                }

                double[] vx = pc.GetValues();
                if (vx != null && PointIndex >= 0 && PointIndex < vx.Length)
                    return vx[PointIndex];

                return null;
            }

            IChart chart = _chart as IChart;
            object value = null;
            double? v2 = null;
            if (chart != null)
            {
                int pi = PointIndex;
                bool isRotated = chart.IsRotated();
                if (Series != null && pi >= 0)
                {
                    double[] vs = Series.GetValues(index);
                    DataType dtype = Series.GetDataType(index);
                    if (vs != null && PointIndex < vs.Length)
                    {
                        v2 = vs[PointIndex];
                        // When a formatted value is requested, a date stays a double here and the
                        // axis formats it below.
                        if (dtype == DataType.Date && !formatted)
                            value = DataUtils.FromOADate(v2.Value);
                        else if (Series is IBoxWhiskerData && double.IsNaN(v2.Value))
                            v2 = null;
                        else
                            value = v2;
                    }
                    else if (index == 1) // empty charts' X values
                    {
                        List<object> labels = chart.GetXItems();
                        // Box-whisker series map 9 point indices to each x label, so PointIndex 20
                        // selects label 2.
                        int bindex = (Series is IBoxWhiskerData) ? PointIndex / 9 : PointIndex;
                        if (labels != null && bindex < labels.Count)
                            value = labels[bindex];
                    }
                }
                // The label fallback leaves v2 empty, so labels are returned as they are, without
                // axis formatting.
                if (v2.HasValue && formatted)
                {
                    // On a rotated chart, y-values lie along AxisX and x-values along AxisY, so
                    // the axes are swapped.
                    if (isRotated)
                    {
                        if (index == 0)
                            value = chart.AxisX.FormatValue(v2.Value);
                        else if (index == 1)
                            value = chart.AxisY.FormatValue(v2.Value);
                    }
                    else
                    {
                        if (index == 0)
                            value = chart.AxisY.FormatValue(v2.Value);
                        else if (index == 1)
                            value = chart.AxisX.FormatValue(v2.Value);
                    }
                }
            }
            return value;
        }
        #endregion

        #region ** multiple-pie
        /// <summary>
        /// Stays 0 unless SetData splits a multi-pie index.
        /// </summary>
        public int GroupIndex { get { return _igr; } internal set { _igr = value; } }

        #endregion
    }
}
