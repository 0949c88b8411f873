using System;
using System.Linq;
using C1.Chart;

namespace C1.Win.Chart.Render
{
    /// <summary>
    /// Draws the zero lines of the axes of a <see cref="FlexChart"/> across its plot area.
    /// </summary>
    public static class ZeroLineRenderer
    {
        /// <summary>
        /// Draws a line at the value zero of each axis whose <see cref="Axis.ZeroLine"/> is set, in the axis style.
        /// </summary>
        public static void Render(FlexChart chart, IRenderEngine engine)
        {
            var ichart = (IChart)chart;
            var rc = ichart.GetPlotRect();
            foreach (var axis in ichart.GetAxes().OfType<Axis>())
            {
                // Skips axes with ZeroLine off and axes whose current range excludes zero. A range
                // that ends exactly at 0 still gets the line.
                if (!axis.ZeroLine || axis.ActualMin > 0 || axis.ActualMax < 0)
                    continue;
                var st = ((IStyleProvider)axis).GetStyle(null);
                engine.SetStroke(st.Stroke);
                // Thickness is at least 1, so a style with zero thickness still produces a visible
                // line.
                engine.SetStrokeThickness(Math.Max(1, st.StrokeThickness));
                engine.SetStrokePattern(st.StrokePattern);
                double v = axis.Convert(0);
                // A Y axis gives a vertical pixel position, hence a horizontal line across the
                // plot. Every other axis type gets a vertical line.
                if (axis.AxisType == AxisType.Y)
                    engine.DrawLine(rc.Left, v, rc.Right, v);
                else
                    engine.DrawLine(v, rc.Top, v, rc.Bottom);
            }
        }
    }
}
