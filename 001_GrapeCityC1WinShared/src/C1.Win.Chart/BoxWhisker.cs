using C1.Chart;
using C1.Win.Chart.Localization;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Reflection;

namespace C1.Win.Chart
{
    /// <summary>
    /// Represents a box-whisker series for the FlexChart control.
    /// It is often used for comparing two or more occurrences of particular quantity.
    /// For each quantity, the box-whisker plot shows the median,
    /// and the upper and lower quartiles as a box, and the minimum
    /// and maximum values as whiskers.
    /// </summary>
    /// <example>
    /// You can change the <see cref="ShowInnerPoints" /> and <see cref="ShowOutliers" /> properties to show
    /// or hide the inner points and outliers:
    /// <code>
    ///  // Hide inner points and outliers.
    ///  series.ShowInnerPoints = false;
    ///  series.ShowOutliers = false;
    /// </code>
    /// You can also change the gap between boxes using the <see cref="GapWidth" /> property:
    /// <code>
    ///  // Increase the gap between boxes.
    ///  series.GapWidth = 0.3;
    /// </code>
    /// </example>
    public class BoxWhisker : Series, IBoxWhiskerData, ISeries, IStyleProvider
    {
        /// <summary>
        /// Backing field of GapWidth.
        /// </summary>
        double _columnWidth = 0.1;
        double _groupWidth = 0.8;
        bool _showMeanMarks = true;
        bool _showOutliers = true;
        bool _showMeanLine;
        bool _showInnerPoints;
        QuartileCalculation _quartileCalculation = QuartileCalculation.ExclusiveMedian;

        BoxPlotSeriesBuilder _data;
        double[] _values;

        /// <summary>
        /// Gets or sets a value that determines whether to show the mean line
        /// for the Box-whisker series.
        /// </summary>
        /// <remarks>
        /// Set the <see cref="ShowMeanLine" /> property to true to show the mean line
        /// for the Box-whisker series.
        /// </remarks>
        /// <example>
        /// <code>
        ///  // Show the mean line.
        ///  series.ShowMeanLine = true;
        /// </code>
        /// </example>
        [C1Description("BoxWhisker.ShowMeanLine", "Gets or sets a value that determines whether to show the mean line for the Box-whisker series.")]
        public bool ShowMeanLine
        {
            get
            {
                return _showMeanLine;
            }

            set
            {
                if (value != _showMeanLine)
                {
                    _showMeanLine = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that specifies the quartile calculation 
        /// for the Box-whisker series.
        /// </summary>
        /// <remarks>
        /// The default value for <see cref="QuartileCalculation" /> property is Exclusive median.
        /// </remarks>
        /// <example>
        /// <para>
        /// To apply <see cref="QuartileCalculation" /> property in FlexChart, set a value to the <see cref="QuartileCalculation" /> property of the Box-whisker series.
        /// </para>
        /// <code>series.QuartileCalculation = QuartileCalculation.FirstQuartile;</code>
        /// <code>series.QuartileCalculation = QuartileCalculation.ThirdQuartile;</code>
        /// <code>series.QuartileCalculation = QuartileCalculation.Midpoint;</code>
        /// <code>series.QuartileCalculation = QuartileCalculation.ExclusiveMedian;</code>
        /// <code>series.QuartileCalculation = QuartileCalculation.InclusiveMedian;</code>
        /// </example>
        [C1Description("BoxWhisker.QuartileCalculation", "Gets or sets a value that specifies the quartile calculation for the Box-whisker series.")]
        public QuartileCalculation QuartileCalculation
        {
            get
            {
                return _quartileCalculation;
            }

            set
            {
                if (value != _quartileCalculation)
                {
                    _quartileCalculation = value;
                    // The cached builder is dropped so the next Data access rebuilds it with the
                    // new setting. Toggles that only call Invalidate keep the cached builder.
                    _data = null; // reset the cached data
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that determines whether to show the outliers
        /// for the Box-whisker series.
        /// </summary>
        /// <remarks>
        /// Set the <see cref="ShowOutliers" /> property to false to hide
        /// the outliers for the Box-whisker series.
        /// </remarks>
        /// <example>
        /// <code>
        ///  // Hide the outliers.
        ///  series.ShowOutliers = false;
        /// </code>
        /// </example>
        [C1Description("BoxWhisker.ShowOutliers", "Gets or sets a value that determines whether to show the outliers for the Box-whisker series.")]
        public bool ShowOutliers
        {
            get
            {
                return _showOutliers;
            }

            set
            {
                if (value != _showOutliers)
                {
                    _showOutliers = value;
                    _data = null;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that determines the gap width as a percentage
        /// for the Box-Whisker series.
        /// </summary>
        /// <remarks>
        /// <para>Set the <see cref="GapWidth" /> property in the range 0.0 and 1.0 to 
        /// manually set the gap between boxes of the Box-whisker series. </para>
        /// <para>The gap size is a percentage of the box width, the 
        /// default value is 0.1 (10% of the box width).</para>
        /// </remarks>
        /// <example>
        /// <code>series.GapWidth = 0.3;</code>
        /// </example>
        [C1Description("BoxWhisker.GapWidth", "Gets or sets a value that determines the gap width as a percentage for the Box-Whisker series.")]
        public double GapWidth
        {
            get
            {
                return _columnWidth;
            }

            set
            {
                if (value != _columnWidth)
                {
                    _columnWidth = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that determines the group width as a percentage
        /// for the Box-Whisker series.
        /// </summary>
        /// <remarks>
        /// <para>Set the <see cref="GroupWidth" /> property in the range 0.0 and 1.0 to 
        /// manually set the width of the whole group of boxes of the Box-whisker series. 
        /// The group width is a percentage of categories interval.</para>
        /// </remarks>
        /// <example>
        /// <code>
        /// // Sets the width of the group.
        /// series.GroupWidth = 0.8;
        /// </code>
        /// </example>
        [C1Description("BoxWhisker.GroupWidth", "Gets or sets a value that determines the group width as a percentage for the Box-Whisker series.")]
        public double GroupWidth
        {
            get
            {
                return _groupWidth;
            }

            set
            {
                if (_groupWidth != value)
                {
                    _groupWidth = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that determines whether to show the mean marker
        /// for the Box-whisker series.
        /// </summary>
        /// <remarks>
        /// Set the <see cref="ShowMeanMarks" /> property to true to show
        /// the mean marker for the Box-whisker series.
        /// </remarks>
        /// <example>
        /// <code>
        /// // Show the mean marker.
        /// series.ShowMeanMarks = true;
        /// </code>
        /// </example>
        [C1Description("BoxWhisker.ShowMeanMarks", "Gets or sets a value that determines whether to show the mean marker for the Box-whisker series.")]
        public bool ShowMeanMarks
        {
            get
            {
                return _showMeanMarks;
            }

            set
            {
                if (_showMeanMarks != value)
                {
                    _showMeanMarks = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that determines whether to show the inner points
        /// for the Box-whisker series.
        /// </summary>
        /// <remarks>
        /// Set the <see cref="ShowInnerPoints" /> property to true to show
        /// inner points for the Box-whisker series.
        /// </remarks>
        /// <example>
        /// <code>
        /// // Show the inner points.
        /// series.ShowInnerPoints = true;
        /// </code>
        /// </example>
        [C1Description("BoxWhisker.ShowInnerPoints", "Gets or sets a value that determines whether to show the inner points for the Box-whisker series.")]
        public bool ShowInnerPoints
        {
            get { return _showInnerPoints; }
            set
            {
                if (_showInnerPoints != value)
                {
                    _showInnerPoints = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// The box builder is cached until a setting resets it or the bound value array changes.
        /// The check calls base.GetValues rather than the override below, which itself reads Data
        /// and would recurse.
        /// </summary>
        private BoxPlotSeriesBuilder Data
        {
            get
            {
                // the chart reads the bound values again at each paint: the boxes follow them
                var values = base.GetValues(0);
                // This compares array references, not contents, so any new array returned by the
                // base rebuilds the builder.
                if (_data == null || values != _values)
                {
                    _values = values;
                    _data = new BoxPlotSeriesBuilder(this, GetDataPoints());
                }
                return _data;
            }
        }

        /// <summary>
        /// Pairs each item's X value with its Y value as a double. Returns null when there are no
        /// items or no X binding. Returns an empty list when the source is neither IEnumerable nor
        /// IListSource.
        /// </summary>
        internal List<Tuple<object, double>> GetDataPoints()
        {
            List<Tuple<object, double>> data = null;
            var items = ActualItemsSource;
            var xPath = ActualBindingX;
            var yPath = ActualBinding;
            if (items != null && !string.IsNullOrEmpty(xPath))
            {
                var enumerable = items as IEnumerable;
                data = new List<Tuple<object, double>>();
                if (enumerable == null && items is IListSource)
                {
                    enumerable = (items as IListSource).GetList();
                }
                if (enumerable != null)
                {
                    foreach (var item in enumerable)
                    {
                        object x = null;
                        Double y;
                        if (item is System.Data.DataRowView view)
                        {
                            try
                            {
                                // The DataRowView indexer throws for an unknown column; a missing
                                // X becomes null and a missing Y becomes NaN.
                                x = view[xPath];
                            }
                            catch { x = null; }
                            object yobj = null;
                            try
                            {
                                yobj = view[yPath];
                            }
                            catch { yobj = null; }
                            if (yobj != null)
                            {
                                y = DataUtils.ToDouble(yobj);
                            }
                            else
                            {
                                y = Double.NaN;
                            }
                        }
                        else
                        {
                            // Properties are looked up by reflection for every item, so items of
                            // mixed types are each read by their own property.
                            var piSource = item.GetType().GetProperty(xPath);
                            if (piSource != null)
                            {
                                x = piSource.GetValue(item, null);
                            }
                            var piProd = item.GetType().GetProperty(yPath);
                            if (piProd != null)
                            {
                                var yobj = piProd.GetValue(item, null);
                                if (yobj != null)
                                {
                                    y = DataUtils.ToDouble(yobj);
                                }
                                else
                                {
                                    y = Double.NaN;
                                }
                            }
                            else
                            {
                                y = Double.NaN;
                            }
                        }
                        data.Add(new Tuple<object, double>(x, y));
                    }
                }
            }
            return data;
        }

        List<object> IBoxWhiskerData.UpdateXItems(List<object> xItems)
        {
            return Data.GetDistinctCategories(xItems);
        }

        int IBoxWhiskerData.CalculateDistinctGroupCount()
        {
            return Data.GetSeriesCount();
        }

        List<BoxPlotSeries> IBoxWhiskerData.CalculateBoxes()
        {
            return Data.GetSeries();
        }

        /// <summary>
        /// Dimension 0 returns the values produced by the box builder, not the raw bound Y values.
        /// </summary>
        public override double[] GetValues(int dim)
        {
            if (dim == 0)
            {
                return Data.GetAllValues();
            }
            return base.GetValues(dim);
        }

        /// <summary>
        /// Indexes the computed box series, not the items of the data source.
        /// </summary>
        object ISeries.GetItem(int index)
        {
            return Data.GetSeriesAt(index);
        }
    }
}
