/*
 * Draws the labels of pie slices from the arc hit areas that PieChartRenderer recorded while
 * drawing the slices, so Render must run after the slices are drawn. GetDataLabelOffset measures
 * every label beforehand so the renderer can reserve room around the pie. Each label's text is the
 * chart's content template, formatted for the slice index.
 */
using System;

namespace C1.Chart
{
    /// <summary>
    /// Draws the data labels of the slices of a pie chart.
    /// </summary>
    internal class PieDataLabelRenderer
    {
        IPieChart _chart;
        PieChartRenderer _renderer;

        public PieDataLabelRenderer(IPieChart chart, PieChartRenderer renderer)
        {
            _chart = chart;
            _renderer = renderer;
        }

        /// <summary>
        /// Gets the room the labels need outside the pie: the size of the largest label.
        /// </summary>
        public double GetDataLabelOffset(IRenderEngine engine, _Rect rect)
        {
            var dl = _chart.DataLabel;
            engine.SetFont(((IStyleProvider)dl).GetStyle(null).Font);
            double max = 0;
            var values = _chart.GetValues();
            for (int i = 0; values != null && i < values.Length; i++)
            {
                // Only the size matters here, so an empty point is passed. The larger of width and
                // height is kept because a label can sit on any side of the pie.
                var sz = engine.MeasureString(GetText(i, new _Point()));
                max = Math.Max(max, Math.Max(sz.Width, sz.Height));
            }
            // A negative offset never reduces the reserved room.
            return max + Math.Max(0, dl.Offset);
        }

        /// <summary>
        /// Draws a label for each slice drawn by the renderer.
        /// </summary>
        public void Render(IRenderEngine engine)
        {
            var dl = _chart.DataLabel;
            var style = ((IStyleProvider)dl).GetStyle(null);
            var border = dl.Border ? ((IStyleProvider)dl).GetStyle("Border") : null;
            engine.SetFont(style.Font);
            foreach (var area in _renderer.HitAreas)
            {
                var arc = area as ArcArea;
                // Only arcs tagged with a slice index get a label.
                if (arc == null || !(arc.Tag is int))
                    continue;
                // Donut arcs supply their inner radius; full slices start at the centre.
                double inner = arc is DonutArea ? ((DonutArea)arc).InnerRadiusValue : 0;
                // Direction is the slice's middle angle in degrees, turned into a unit vector.
                double a = arc.Direction * Math.PI / 180, cos = Math.Cos(a), sin = Math.Sin(a);
                string text = GetText((int)arc.Tag, arc.Center);
                if (string.IsNullOrEmpty(text))
                    continue;
                var sz = engine.MeasureString(text);
                // Auto moves a label outside when the outer arc length (twice HalfSpan in radians,
                // times the radius) is shorter than the text. For example, a HalfSpan of 10° at
                // radius 100 gives about 34.9 px.
                bool outside = dl.Position == PieLabelPosition.Outside
                    || (dl.Position == PieLabelPosition.Auto && 2 * arc.HalfSpan * Math.PI / 180 * arc.ArcRadius < sz.Width);
                // Outside labels sit past the edge by the offset, plus half the text's extent
                // along the direction, plus 2. Center puts the label midway across the ring.
                // Inside puts it 60% of the way from the inner to the outer radius.
                double r = outside ? arc.ArcRadius + Math.Max(0, dl.Offset) + 0.5 * Math.Max(sz.Width * Math.Abs(cos), sz.Height * Math.Abs(sin)) + 2
                    : dl.Position == PieLabelPosition.Center ? 0.5 * (arc.ArcRadius + inner) : inner + 0.6 * (arc.ArcRadius - inner);
                double x = arc.Center.X + r * cos, y = arc.Center.Y + r * sin;
                if (outside && dl.ConnectingLine && dl.Offset > 0)
                {
                    engine.SetStroke(style.Stroke);
                    engine.SetStrokeThickness(1);
                    // The line spans only the offset gap, from the slice edge outward.
                    engine.DrawLine(arc.Center.X + arc.ArcRadius * cos, arc.Center.Y + arc.ArcRadius * sin,
                        arc.Center.X + (arc.ArcRadius + dl.Offset) * cos, arc.Center.Y + (arc.ArcRadius + dl.Offset) * sin);
                }
                if (border != null)
                {
                    engine.SetFill(border.Fill);
                    engine.SetStroke(border.Stroke);
                    engine.SetStrokeThickness(border.StrokeThickness);
                    engine.DrawRect(x - 0.5 * sz.Width - 2, y - 0.5 * sz.Height - 2, sz.Width + 4, sz.Height + 4);
                }
                engine.SetFill(style.Stroke ?? style.Fill);
                engine.DrawString(text, new _Point(x - 0.5 * sz.Width, y - 0.5 * sz.Height));
            }
        }

        string GetText(int index, _Point pt)
        {
            var hti = new HitTestInfo(_chart, pt);
            // No series is given; the index alone identifies the slice.
            hti.SetData(null, index);
            return new HitTestFormatter(hti).FormatTemplate(_chart.DataLabel.Content);
        }
    }
}
