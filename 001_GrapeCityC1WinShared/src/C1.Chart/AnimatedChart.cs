using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace C1.Chart
{
    /// <summary>
    /// Base of the charts whose data can be animated (FlexChartBase derives from it).
    /// This build does not run animations: data is drawn at once, in its final state.
    /// </summary>
    public abstract class AnimatedChart : Control
    {
        /// <summary>
        /// Progress of the running animation, from 0 to 1.
        /// </summary>
        internal double _amount = 1;

        /// <summary>
        /// Whether an animation is running.
        /// </summary>
        internal bool _animating;

        internal bool IsAnimated
        {
            get { return false; }
        }

        internal bool IsRunning
        {
            get { return _animating; }
        }

        /// <summary>
        /// Whether series that are hidden must still be drawn (while they fade out).
        /// </summary>
        internal bool NeedDataVisibilityCheck
        {
            get { return _animating; }
        }

        /// <summary>
        /// Gets the values as drawn at the current step of the animation (they grow from zero).
        /// </summary>
        internal double[] TransformValues(double[] values, AxisType axisType, ISeries series)
        {
            if (!_animating || values == null || axisType != AxisType.Y)
                return values;
            return values.Select(v => v * _amount).ToArray();
        }

        /// <summary>
        /// Gets the series of the chart as a flat list.
        /// </summary>
        internal IList<ISeries> FlattenSeries()
        {
            var chart = this as IChart;
            return chart == null ? new List<ISeries>() : chart.Series.ToList();
        }

        /// <summary>
        /// Gets the series to draw.
        /// </summary>
        internal IList<ISeries> GetActualSeries()
        {
            return FlattenSeries();
        }

        internal bool ContainsVisibleSeries(ISeries series)
        {
            return FlattenSeries().Contains(series) && series.Visibility != SeriesVisibility.Hidden;
        }
    }

    /// <summary>
    /// A pie chart whose slices come from a series: it orders the values and places the slices itself.
    /// </summary>
    internal interface SeriesSource
    {
        /// <summary>
        /// Gets the values in the order the slices are drawn.
        /// </summary>
        double[] ReverseIfNeeded(double[] values);

        /// <summary>
        /// Adjusts the geometry of a slice before it is drawn.
        /// </summary>
        void AdjustSlice(PieSliceGeometry slice);
    }
}
