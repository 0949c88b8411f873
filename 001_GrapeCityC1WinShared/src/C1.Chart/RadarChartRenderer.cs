using System;
using System.Collections.Generic;

namespace C1.Chart
{
    /// <summary>
    /// Lays out and draws a radar or polar chart (FlexRadar): x values become angles around
    /// the center, y values distances from it.
    /// </summary>
    public class RadarChartRenderer : ChartRenderer
    {
        IRadarChart _radar;
        _Point _center;
        double _radius;

        public RadarChartRenderer(IRadarChart chart)
            : base(chart)
        {
            _radar = chart;
        }

        /// <summary>
        /// Gets the center of the chart.
        /// </summary>
        public _Point Center
        {
            get { return _center; }
        }

        /// <summary>
        /// Gets the radius of the plot circle.
        /// </summary>
        public double Radius
        {
            get { return _radius; }
        }

        /// <summary>
        /// Gets whether the chart is polar: its x values are numbers spread over a full turn,
        /// rather than categories spread at equal angles.
        /// </summary>
        public bool Polar
        {
            get { return _dataInfo.GetDataTypeX() == DataType.Number; }
        }

        /// <summary>
        /// Lays out the chart, then fits the plot circle in the plot rectangle, leaving room for the x labels;
        /// the y-axis runs from the center (its minimum) to the circle (its maximum).
        /// </summary>
        public override void Layout(IRenderEngine engine, _Rect rect, _Size size)
        {
            base.Layout(engine, rect, size);
            var plot = PlotRect;
            var ax = _radar.AxisX;
            var ay = _radar.AxisY;
            var style = ax.GetStyle(null);
            if (style != null)
                engine.SetFont(style.Font);
            // Twice the height of a digit in the x-axis font is kept free around the circle for
            // the x labels.
            double margin = 2 * engine.MeasureString("0").Height;
            _center = new _Point(plot.Left + 0.5 * plot.Width, plot.Top + 0.5 * plot.Height);
            // The radius is clamped to 0 when the plot is smaller than the margins. Example: a 300
            // by 200 plot with 12-pixel text gives 100 - 24 = 76.
            _radius = Math.Max(0, 0.5 * Math.Min(plot.Width, plot.Height) - margin);
            var circle = new _Rect(_center.X - _radius, _center.Y - _radius, 2 * _radius, 2 * _radius);
            ax.Layout(new _Rect(circle.Left, circle.Bottom, circle.Width, ax.DesiredSize.Height), circle);
            // The y-axis plot area is the upper half of the circle, one radius high. Its minimum
            // maps to the center's Y and its maximum to the top of the circle, and Convert depends
            // on this.
            ay.Layout(new _Rect(_center.X, circle.Top, _radius, ay.DesiredSize.Height), new _Rect(circle.Left, circle.Top, circle.Width, _radius));
        }

        internal override void RenderAxes(IRenderEngine engine, IList<IAxis> axes)
        {
            for (int i = 0; i < axes.Count; i++)
            {
                axes[i].RenderPolar(engine, _radar);
            }
        }

        /// <summary>
        /// Converts a data point to a point on the chart.
        /// </summary>
        public override _Point Convert(_Point pt, IAxis ax, IAxis ay)
        {
            double a = ConvertAngle(pt.X);
            // The distance from the center is how far above the center the y value lands on that
            // half-circle axis.
            double r = _center.Y - ay.Convert(pt.Y);
            return new _Point(_center.X + r * Math.Cos(a), _center.Y + r * Math.Sin(a));
        }

        /// <summary>
        /// Converts an x value to an angle in radians, clockwise from the positive x direction
        /// (the first value is at the start angle, measured from the top).
        /// </summary>
        public double ConvertAngle(double x)
        {
            var ax = _radar.AxisX;
            double min = ax.GetMin(), max = ax.GetMax(), frac;
            if (Polar)
            {
                // A range of zero width puts every point at the start angle. The maximum lands a
                // full turn round, on the minimum.
                frac = max > min ? (x - min) / (max - min) : 0;
            }
            else
            {
                var items = _radar.GetXItems();
                // With no items, every whole number in the axis range counts as a category.
                // Example: min 0 and max 4 give 5 categories, and x = 2 gives a fraction of 0.4.
                int n = items != null && items.Count > 0 ? items.Count : (int)Math.Round(max - min) + 1;
                // Dividing by n rather than n - 1 leaves the last category one step short of the
                // first.
                frac = n > 0 ? (x - Math.Ceiling(min)) / n : 0;
            }
            double angle = 2 * Math.PI * frac;
            // Degrees become radians, then a quarter turn is taken off so a start angle of 0
            // points up. Y grows downwards, so a growing angle turns clockwise. Example: start 0
            // with fraction 0.25 lands on the right.
            return _radar.StartAngle * Math.PI / 180 - 0.5 * Math.PI + (_radar.Reversed ? -angle : angle);
        }
    }
}
